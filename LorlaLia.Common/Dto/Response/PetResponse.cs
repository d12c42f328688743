/*
 * A registered pet with its photos and alerts, nested in OwnerResponse.Pets; PetAlertPageViewModel
 * reads one back from Settings.Pet to use its Id and ImageUrl.
 */
using System;
using System.Collections.Generic;

namespace LorlaLia.Dto.Response
{
    public class PetResponse
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public string PetType { get; set; }

        public string PetGender { get; set; }

        public string Breed { get; set; }

        public DateTime Born { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The PetStatus value.
        /// </summary>
        public int StatusId { get; set; }

        public List<PetImageResponse> Images { get; set; }

        public List<PetAlertResponse> Alerts { get; set; }
    }
}

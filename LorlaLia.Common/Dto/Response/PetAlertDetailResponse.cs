/*
 * Full detail of one alert, returned by GetPetAlertDetailAsync and kept as JSON in
 * Settings.PetAlertDetail for the detail page. One shape serves both sources, so the pet fields
 * and the owner contact fields sit side by side, and the OwnerShow flag says whether the phone
 * number is to be offered.
 */
using System;
using System.Collections.Generic;

namespace LorlaLia.Dto.Response
{
    public class PetAlertDetailResponse
    {
        public int Id { get; set; }

        /// <summary>
        /// A Guid here, while the list and pin responses carry Code as a string that
        /// PetAlertItemViewModel parses.
        /// </summary>
        public Guid Code { get; set; }

        /// <summary>
        /// The PetAlertSource value: 1 an owner's pet, 2 another animal.
        /// </summary>
        public int Source { get; set; }

        public string ImageUrl { get; set; }

        public List<PetImageResponse> PetImages { get; set; }

        public string Name { get; set; }

        public string PetType { get; set; }

        public string PetGender { get; set; }

        public string PetAlertType { get; set; }

        public string Breed { get; set; }

        /// <summary>
        /// Nullable, unlike PetResponse.Born; BornToString holds its text form.
        /// </summary>
        public DateTime? Born { get; set; }

        public string BornToString { get; set; }

        public string Comment { get; set; }

        public string AditionalComment { get; set; }

        public string ReferenceAddress { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool CanBeReported { get; set; }

        public DateTime CreatedOnLocal { get; set; }

        public string CreatedOnToString { get; set; }

        public int OwnerId { get; set; }

        public string OwnerName { get; set; }

        public string OwnerEmail { get; set; }

        public string OwnerImageUrl { get; set; }

        public string OwnerPhoneNumber { get; set; }

        public bool OwnerShowPhoneNumber { get; set; }
    }
}

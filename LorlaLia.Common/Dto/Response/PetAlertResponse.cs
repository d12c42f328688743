/*
 * One alert of a registered pet, listed in PetResponse.Alerts and wrapped by
 * PetAlertItemViewModel, whose IsActive reads StatusId as a PetAlertStatus and whose detail call
 * parses Code as a Guid.
 */
using System;

namespace LorlaLia.Dto.Response
{
    public class PetAlertResponse
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string IconUrl { get; set; }

        public string ImageUrl { get; set; }

        public string Name { get; set; }

        public string AlertType { get; set; }

        public string Status { get; set; }

        public int StatusId { get; set; }

        public DateTime CreatedOn { get; set; }

        public string CreatedOnToString { get; set; }
    }
}

/*
 * One map pin of an active alert, as SharedHelper caches it in Settings.MapPinAlerts; Code parsed
 * as a Guid, together with Source, forms the PetAlertDetailRequest that fetches the alert's
 * details.
 */
using System;

namespace LorlaLia.Dto.Response
{
    public class MapPinPetAlertResponse
    {
        public string Code { get; set; }

        public int Source { get; set; }

        public string IconUrl { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public string District { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTime CreatedOn { get; set; }

        public string CreatedOnToString { get; set; }
    }
}

/*
 * Key of one alert: its Code plus the PetAlertSource it belongs to.
 */
using System;

namespace LorlaLia.Dto.Request
{
    public class PetAlertDetailRequest
    {
        public Guid Code { get; set; }

        public int Source { get; set; }
    }
}

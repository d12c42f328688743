/*
 * A map pin that also carries an alert's Code, Source and icon address.
 */
using Xamarin.Forms.Maps;

namespace LorlaLia.Prism.Extended
{
    public class CustomPin : Pin
    {
        public string Code { get; set; }

        public int Source { get; set; }

        public string IconUrl { get; set; }
    }
}

using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace LorlaLia.Prism.Extended
{
    /// <summary>
    /// Map whose pins carry the alert they show.
    /// </summary>
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins { get; set; }
    }
}

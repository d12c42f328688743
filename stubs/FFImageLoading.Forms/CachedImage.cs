// Stand-in for FFImageLoading.Forms' CachedImage: an Image with the attributes the XAML sets.
// There is no image cache or download here; the host shows the source as text.
using FFImageLoading.Work;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }

        public int RetryCount { get; set; }

        public int RetryDelay { get; set; }

        public int CacheDuration { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}

namespace FFImageLoading.Work
{
    /// <summary>
    /// A transformation applied to a loaded image.
    /// </summary>
    public interface ITransformation
    {
    }
}

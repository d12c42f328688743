// Stand-in for FFImageLoading.Transformations: the transformations the XAML names. Nothing is
// drawn here, so each only names itself.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "Circle";
    }

    public class CornersTransformation : ITransformation
    {
        public string Key => "Corners";
    }

    public class RoundedTransformation : ITransformation
    {
        public double Radius { get; set; }

        public string Key => "Rounded";
    }
}

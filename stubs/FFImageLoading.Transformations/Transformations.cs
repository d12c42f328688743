// Stand-in for FFImageLoading.Transformations: the transformations the XAML names. Nothing is
// drawn here, so they do nothing.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }

    public class CornersTransformation : ITransformation
    {
    }

    public class RoundedTransformation : ITransformation
    {
    }
}

// Stand-in for FFImageLoading.Transformations.CircleTransformation: marks an image to be cropped to a circle.
// Nothing draws pixels here, so it only marks.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }
}

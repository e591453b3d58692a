// Stand-in for FFImageLoading.Forms (CachedImage, ImageSourceConverter), FFImageLoading.Work.ITransformation
// and the FFImageLoading namespace. CachedImage is a plain Xamarin.Forms Image that also carries the
// placeholders, the downsampling flag and the transformations set on it.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading
{
    // Stand-in: TordaVia only imports this namespace.
    internal static class NamespacePlaceholder
    {
    }
}

namespace FFImageLoading.Work
{
    // A change made to an image's pixels; here only carried, never drawn.
    public interface ITransformation
    {
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        public ImageSource ErrorPlaceholder
        {
            get { return (ImageSource)GetValue(ErrorPlaceholderProperty); }
            set { SetValue(ErrorPlaceholderProperty, value); }
        }

        public bool DownsampleToViewSize { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }

    /// <summary>
    /// Turns a file name or URL into an ImageSource, as Xamarin.Forms' own converter does.
    /// </summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}

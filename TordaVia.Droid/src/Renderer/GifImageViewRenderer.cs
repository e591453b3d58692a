/*
 * Replaces the renderer for every Xamarin.Forms Image with one that hosts a GifImageView. When the
 * element is first attached, the native view is created and stored in gif. Each later Source
 * change loads the image bytes from a URI over HTTP, from a stream source or from a file, passes
 * them to the view and restarts its animation. Failures in downloading, reading a file or updating
 * the view are caught silently, and a null result skips the update, so the previous image stays on
 * screen.
 */
using System;
using System.ComponentModel;
using System.IO;
using Android.Content;
using Android.Graphics;
using TordaVia.Droid.Renderer;
using Felipecsl.GifImageViewLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

using System.Threading.Tasks;
using System.Net.Http;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Image), typeof(GifImageViewRenderer))]
namespace TordaVia.Droid.Renderer
{
    public class GifImageViewRenderer : ViewRenderer<Image, GifImageView>
    {
        GifImageView gif;
        bool loaded;

        /// <summary>
        /// Set by the constructor and used to create the native view.
        /// </summary>
        Context context;

        public static void Init()
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);

            // The native view is created only on the first attach; when an element is replaced or
            // removed, the existing view is left as it is.
            if (e.OldElement != null || this.Element == null)
            {
                return;
            }

            gif = new GifImageView(context);
            SetNativeControl(gif);
           
        }

        /// <summary>
        /// Takes ownership of the stream and disposes it. It returns null for a null stream, a
        /// zero-length stream or a read that returns no bytes.
        /// </summary>
        static async Task<byte[]> GetBytesFromStreamAsync(Stream stream)
        {
            using (stream)
            {
                // Return null if we couldn't get a stream
                if (stream == null || stream.Length == 0)
                    return null;

                // Using stream.Length requires a stream that can report its length.
                byte[] bytes = new byte[stream.Length];
                int read = await stream.ReadAsync(bytes, 0, (int)stream.Length);
                if (read > 0)
                    return bytes;
            }

            return null;
        }

        public GifImageViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// This method is async void, so the code after each await runs later and exceptions that
        /// are not caught here are not returned to the caller.
        /// </summary>
        protected override async void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only changes to Source trigger loading; other properties go through the base handler
            // alone.
            if (e.PropertyName == Image.SourceProperty.PropertyName)
            {
                byte[] b = null;

                var source = Element.Source;

                if (source is UriImageSource)
                {
                    try
                    {
                        using (HttpClient client = new HttpClient())
                        {
                            // A new HttpClient is created for each download and disposed
                            // afterwards. Any failure is caught, and b stays null.
                            b = await client.GetByteArrayAsync(((UriImageSource)source).Uri);
                        }
                    }
                    catch (Exception)
                    { }
                }
                else if (source is StreamImageSource)
                {
                    // A default CancellationToken can never be cancelled, so the stream request
                    // always runs to completion.
                    Stream stream = await ((StreamImageSource)source).Stream(new System.Threading.CancellationToken());
                    b = await GetBytesFromStreamAsync(stream);
                }
                else if (source is FileImageSource)
                {
                    try
                    {
                        // A missing or unreadable file throws from File.OpenRead; the exception is
                        // caught and b stays null.
                        b = await GetBytesFromStreamAsync(File.OpenRead(((FileImageSource)source).File));
                    }
                    catch (Exception)
                    { }
                }

                // b is null when the source is of another type or when loading failed; the view
                // then keeps its current image.
                if (b == null) return;
                
                try
                {

                    // The animation is stopped before new bytes are set and restarted afterwards.
                    gif.StopAnimation();
                    gif.SetBytes(b);
                    gif.StartAnimation();
                }
                catch (Exception)
                { }
            }
        }
    }
}

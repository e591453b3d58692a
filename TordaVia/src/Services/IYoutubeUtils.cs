/*
 * Declares YouTube helpers: an installed check, playing a video id, and saving bytes to the
 * gallery.
 */
using System.Threading.Tasks;

namespace TordaVia.Services
{
    public interface IYoutubeUtils
    {
        bool IsYoutubeInstalled();
        void Watch(string vid_id, bool fullscreen = false);
        Task<string> AddMediaToGallery(byte[] file, string filename);
    }
}

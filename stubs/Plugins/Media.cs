// Stand-in for Plugin.Media (CrossMedia in Plugin.Media; MediaFile, the option classes and PhotoSize in
// Plugin.Media.Abstractions). The device's camera and gallery hold one photo: the file named by the
// environment variable DEVICE_PHOTO. Taking or picking copies it into the app's own storage, as the phone does,
// and hands back that copy; without DEVICE_PHOTO the user cancels and the answer is null.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Small,
        Medium
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Name { get; set; }

        public bool AllowCropping { get; set; }

        public bool SaveToAlbum { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public void Dispose()
        {
        }
    }

    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        private class DeviceMedia : IMedia
        {
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            {
                return Task.FromResult(CopyPhoto("Pictures", options?.Name));
            }

            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            {
                return Task.FromResult(CopyPhoto("cache", null));
            }

            private static MediaFile CopyPhoto(string folder, string name)
            {
                var photo = Environment.GetEnvironmentVariable("DEVICE_PHOTO");
                if (string.IsNullOrEmpty(photo) || !File.Exists(photo))
                {
                    return null;
                }
                var dataDir = Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "tordavia-device");
                var dir = Path.Combine(dataDir, folder);
                Directory.CreateDirectory(dir);
                var target = Path.Combine(dir, name ?? $"IMG_{DateTime.Now:yyyyMMdd_HHmmssfff}{Path.GetExtension(photo)}");
                File.Copy(photo, target, true);
                return new MediaFile(target);
            }
        }
    }
}

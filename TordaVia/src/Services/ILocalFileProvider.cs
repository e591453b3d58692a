using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using System;
using Newtonsoft.Json;

namespace TordaVia.Services
{
    /// <summary>
    /// Platform file, sharing, printing and app-store helpers, each implemented natively per
    /// device.
    /// </summary>
    public interface ILocalFileProvider
    {
        /// <summary>
        /// Downloads the url to local storage under fileName and returns the resulting path.
        /// </summary>
        Task<string> SaveFileToDisk(string url,string fileName);
        bool ShareImage(string path, string message = "");
        bool ShareImageMulti(List<string> path, string message = "");
        /// <summary>
        /// Renders the given view to an image, saves it at path and also returns the image bytes.
        /// </summary>
        Task<byte[]> SaveImageFromView(string path, View v);
        string SetCachedFile(string path);
        /// <summary>
        /// Where a picture named fileName is kept in the phone's gallery folder.
        /// </summary>
        string SaveMediaTakenPath(string fileName);
        /// <summary>
        /// Tells the gallery about a new picture at path.
        /// </summary>
        void RefreshGallery(string path);
        string DeviceId();
        bool IsTelegramInstalled();
        void DeleteFile(string path);
        void Print(string path);
        string GenerateHashKey();
        void StartListenSMSOtp();
        void OpenPdf(string path);
        Task<string> IsGoogleServiceAvailable();
        void OpenAppStore();
        Task<string> GetInstallReferrer();
        /// <summary>
        /// With no arguments the update type is Force and both callbacks are null, so no result or
        /// availability is reported back.
        /// </summary>
        void CheckForUpdate(UpdateAppType type= UpdateAppType.Force,Action<UpdateAppResult> action=null,Action<UpdateAppStatus> onavailable = null);
    }
}

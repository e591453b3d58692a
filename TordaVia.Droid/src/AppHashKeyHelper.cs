using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Content.PM;

namespace TordaVia.Droid
{
    /// <summary>
    /// The app hash that the SMS Retriever API expects at the end of an OTP message, so that the
    /// message reaches this app.
    /// </summary>
    public class AppHashKeyHelper
    {
        const int NumHashedBytes = 9;
        const int NumBase64Chars = 11;

        /// <summary>
        /// SHA-256 of the package name, a space and the signing certificate as hex characters; the
        /// first 9 bytes in Base64, cut to 11 characters.
        /// </summary>
        public string GetAppHashKey(Context context)
        {
            var packageName = context.PackageName;
            var signatures = context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.Signatures).Signatures;
            var appInfo = packageName + " " + signatures[0].ToCharsString();
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(appInfo)).Take(NumHashedBytes).ToArray();
                return Convert.ToBase64String(hash).Substring(0, NumBase64Chars);
            }
        }
    }
}

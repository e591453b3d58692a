using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace TordaVia.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Records an error report with AppCenter Crashes and in the debug output.
        /// </summary>
        public static void SendErrReport(this Exception e)
        {
            if (e == null)
                return;
            Debug.WriteLine("ERROR REPORT: " + e);
            Crashes.TrackError(e);
        }

        /// <summary>
        /// Shows or hides an in-page popup together with its dim layer and title.
        /// </summary>
        public static void AnimatePopup(View popup, View dim, View title, bool show)
        {
            if (dim != null)
                dim.IsVisible = show;
            if (popup != null)
                popup.IsVisible = show;
            if (title != null)
                title.IsVisible = show;
        }

        /// <summary>
        /// Collapses each run of white space into one space; null or blank text gives "".
        /// </summary>
        public static string TrimSpacesBetweenString(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return "";
            return Regex.Replace(s, @"\s+", " ");
        }

        /// <summary>
        /// Wagon code to class name, e.g. "EKS" or "EKS-2" gives "Eksekutif".
        /// </summary>
        public static string TrainClassReadable(string wagonCode)
        {
            var code = (wagonCode ?? "").Split('-')[0].Trim().ToUpper();
            switch (code)
            {
                case "EKS":
                    return "Eksekutif";
                case "BIS":
                    return "Bisnis";
                case "EKO":
                    return "Ekonomi";
                default:
                    return wagonCode;
            }
        }
    }
}

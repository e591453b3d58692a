using System;

namespace TordaVia.Services
{
    /// <summary>
    /// What the store reports about an app update; DoUpdate installs a downloaded flexible update.
    /// </summary>
    public class UpdateAppStatus
    {
        public int Availability { get; set; }
        public int UpdateStatus { get; set; }
        public int VersionAvbl { get; set; }
        public Action DoUpdate { get; set; }
    }
}

// Part of the stand-in for the app's REST backend: the account's state (the member levels from data/account.json, the
// OTPs of a password reset or a phone change waiting for their code, wrong codes counted).
using System.Collections.Generic;

namespace GrassApi
{
    /// <summary>
    /// A member level, lowest first in data/account.json; its name is the role of a member of that level.
    /// </summary>
    public sealed class LevelRecord
    {
        public string Name { get; set; }
        public string Desc { get; set; }
        public decimal Price { get; set; }
    }

    public sealed class AccountSeed
    {
        public List<LevelRecord> Levels { get; set; } = new List<LevelRecord>();
    }

    public sealed partial class Store
    {
        public List<LevelRecord> Levels { get; private set; }

        /// <summary>
        /// A change waiting for its OTP: the new password or the new phone number, and the code sent.
        /// </summary>
        internal sealed class PendingChange
        {
            public string Value;
            public PendingOtp Otp;
        }

        /// <summary>
        /// By "password:USERID" or "phone:USERID".
        /// </summary>
        internal readonly Dictionary<string, PendingChange> PendingChanges = new Dictionary<string, PendingChange>();

        /// <summary>
        /// Wrong codes in a row, by the same keys; at MaxWrongOtp the change is refused for good (499).
        /// </summary>
        internal readonly Dictionary<string, int> WrongOtps = new Dictionary<string, int>();

        internal const int MaxWrongOtp = 3;
    }
}

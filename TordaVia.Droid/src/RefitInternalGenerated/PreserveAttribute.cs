/*
 * Declares a marker attribute that the Xamarin linker recognizes by name to keep marked code from
 * being stripped. AllMembers keeps every member of a marked type, and Conditional keeps the member
 * only when its type is kept.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TordaVia.Droid.RefitInternalGenerated
{
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : System.Attribute {
        
        //
        // Fields
        //
        public bool AllMembers;
        
        public bool Conditional;
    }
}

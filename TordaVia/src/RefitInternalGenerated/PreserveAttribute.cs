/*
 * Declares a marker attribute that can be placed on classes, constructors, delegates, enums,
 * events, fields, interfaces, methods, properties and structs; it only carries two public boolean
 * flags and is excluded from code coverage.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable
namespace TordaVia.RefitInternalGenerated
{
    [AttributeUsage (AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate |
                     AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field |
                     AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property |
                     AttributeTargets.Struct)]
    [ExcludeFromCodeCoverage]
    internal sealed class PreserveAttribute : System.Attribute
    {
        // Fields
        public bool AllMembers;
        
        public bool Conditional;
    }
}

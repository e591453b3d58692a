// Stands in for Android.Runtime of Mono.Android: the binding attributes and the type manager that generated
// binding code (Com, Java.Interop, Resource.Designer.cs) calls.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property
        | AttributeTargets.Constructor | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name, string signature, string connector)
        {
            Name = name;
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
    }

    public static class ResourceIdManager
    {
        /// <summary>The ids are compiled constants here; there is no library resource table to merge.</summary>
        public static void UpdateIdValues()
        {
        }
    }

    public static class TypeManager
    {
        static readonly Dictionary<string, Converter<string, Type>> _packages = new Dictionary<string, Converter<string, Type>>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (_packages)
            {
                for (int i = 0; i < packages.Length; i++)
                    _packages[packages[i]] = lookups[i];
            }
        }

        /// <summary>Finds "javaType:managedType" in the mappings and returns the managed name, or null.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            var prefix = javaType + ":";
            foreach (var m in mappings)
            {
                if (m.StartsWith(prefix, StringComparison.Ordinal))
                    return m.Substring(prefix.Length);
            }
            return null;
        }
    }
}

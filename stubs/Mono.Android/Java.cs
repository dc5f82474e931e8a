// Stand-in for Mono.Android's Java interop base types (Java.Lang, Android.Runtime): on the host
// there is no Java peer, so an object is a plain .NET object.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public sealed class String : Object
    {
        readonly string value;

        public String(string value) => this.value = value;

        public override string ToString() => value;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
    }

    public static class ResourceIdManager
    {
        // On a phone this renumbers library resource ids at start; the host's ids are the
        // compiled constants, so there is nothing to renumber.
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    // The Android framework's own resource ids (android.R).
    public sealed class Resource
    {
    }
}

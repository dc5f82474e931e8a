// Stand-in for Xamarin.Essentials Connectivity, DeviceInfo and AppInfo: the stand-in device is an
// Android phone on the Internet; the app's version is the version of the IlRifiutologo assembly.
using System;
using System.Linq;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name ?? string.Empty;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string Model => "Stand-in device";

        // The OS version of the machine the stand-in device runs on.
        public static string VersionString => Environment.OSVersion.Version.ToString();
    }

    public static class AppInfo
    {
        static Version AppVersion => AppDomain.CurrentDomain.GetAssemblies()
            .First(a => a.GetName().Name == "IlRifiutologo").GetName().Version;

        // versionName: major.minor.build of the app assembly.
        public static string VersionString => AppVersion.ToString(3);

        // versionCode: the revision of the app assembly's version.
        public static string BuildString => AppVersion.Revision.ToString();
    }
}

// Stand-in for Xamarin.Essentials Launcher, Browser and PhoneDialer: on a phone another app opens
// the address; here it is recorded in Launcher.Opened so the host's screen can show "opened: ...".
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        // Host hook: every address handed to another app, oldest first.
        public static List<string> Opened { get; } = new List<string>();

        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));

        public static Task OpenAsync(string uri)
        {
            Opened.Add(new Uri(uri).OriginalString);
            return Task.CompletedTask;
        }

        public static async Task<bool> TryOpenAsync(string uri)
        {
            if (!await CanOpenAsync(uri))
                return false;
            Opened.Add(uri);
            return true;
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => Launcher.OpenAsync(uri);
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Launcher.Opened.Add("tel:" + number);
        }
    }
}

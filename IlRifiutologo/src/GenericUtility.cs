/*
 * Helpers that open a URL or start a phone call, and do nothing for null or empty input.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IlRifiutologo
{
    public static class GenericUtility
    {
        public static async Task OpenUrl(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                return;
            }
            await App.GoToUrl(url);
        }

        public static void CallNumber(string phoneNumber)
        {
            if(string.IsNullOrEmpty(phoneNumber))
            {
                return;
            }

            // If the dialer cannot be opened, the failure is reported to the logger with the
            // current configuration data and does not reach the caller.
            try
            {
                PhoneDialer.Open(phoneNumber);
            }
            catch (Exception ex)
            {
                App.Logger?.Report(ex, Settings.Current.GetConfigData());
            }
        }
    }
}

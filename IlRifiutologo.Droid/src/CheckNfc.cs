/*
 * Reports whether the device has NFC hardware and whether NFC is turned on, by looking at the
 * default adapter of the system NfcManager, and opens the system NFC settings screen.
 */
using Android.App;
using Android.Content;
using Android.Nfc;

namespace IlRifiutologo.Droid
{
    /// <inheritdoc />
    public class CheckNfc : ICheckNfc
    {
        /// <inheritdoc />
        public bool IsAvailable()
        {
            // The cast gives null if the service lookup returns no NfcManager, and the
            // null-conditional operator below handles that case.
            var manager = Application.Context.GetSystemService(Context.NfcService) as NfcManager;
            // A device without NFC hardware has no default adapter, so a null adapter here means
            // NFC is not available.
            return manager?.DefaultAdapter != null;
        }

        /// <inheritdoc />
        public bool IsEnabled()
        {
            var manager = Application.Context.GetSystemService(Context.NfcService) as NfcManager;
            var adapter = manager?.DefaultAdapter;
            // Hardware that is present but switched off makes this return false.
            return adapter != null && adapter.IsEnabled;
        }

        /// <inheritdoc />
        public void OpenSettings()
        {
            var intent = new Intent(Android.Provider.Settings.ActionNfcSettings);
            // The NewTask flag is needed because the activity is started from the application
            // context and not from an activity.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}

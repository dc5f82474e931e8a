// Stand-in for Mono.Android's Android.Nfc, Android.Nfc.CardEmulators and Android.Provider: the
// stand-in phone has NFC, switched on; a reader's command APDUs reach a HostApduService through
// the host, which calls ProcessCommandApdu as the OS does.
using Android.App;
using Android.OS;

namespace Android.Nfc
{
    public class NfcAdapter : Java.Lang.Object
    {
        public bool IsEnabled => true;
    }

    public class NfcManager : Java.Lang.Object
    {
        public NfcAdapter DefaultAdapter { get; } = new NfcAdapter();
    }
}

namespace Android.Nfc.CardEmulators
{
    public enum DeactivationReason
    {
        LinkLoss = 0,
        Deselected = 1,
    }

    public abstract class HostApduService : Service
    {
        public abstract byte[] ProcessCommandApdu(byte[] commandApdu, Bundle extras);

        public abstract void OnDeactivated(DeactivationReason reason);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionAppOpenByDefaultSettings = "android.settings.APP_OPEN_BY_DEFAULT_SETTINGS";
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Nfc.CardEmulators;
using Android.OS;
using IlRifiutologo.Net;
using Xamarin.Essentials;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// Class that is used to handle Apdu commands.
    /// </summary>
    [Service(Exported = true, Enabled = true, Permission = "android.permission.BIND_NFC_SERVICE")]
    [IntentFilter(new[] { "android.nfc.cardemulation.action.HOST_APDU_SERVICE" }, Categories = new[] { "android.intent.category.DEFAULT" })]
    [MetaData("android.nfc.cardemulation.host_apdu_service", Resource = "@xml/aid_list")]
    public class CardService : HostApduService
    {
        /// <summary>
        /// The application ID.
        /// </summary>
        private const string ApplicationId = "F0484552410001";

        /// <summary>
        /// The certificate file to show command.
        /// </summary>
        private const string CertificateFileSelect = "4301";

        /// <summary>
        /// The binary read command.
        /// </summary>
        private const string BinaryRead = "00B0";

        /// <summary>
        /// The first offset.
        /// </summary>
        private const string FirstOffset = "00";

        /// <summary>
        /// The second offset.
        /// </summary>
        private const string SecondOffset = "40";

        /// <summary>
        /// The last offset.
        /// </summary>
        private const string LastOffset = "80";

        /// <summary>
        /// Array containing the ok command.
        /// </summary>
        private static readonly byte[] OkCommand = HexStringToByteArray("9000");

        /// <summary>
        /// Array containing the unknown command.
        /// </summary>
        private static readonly byte[] UnknownCommand = HexStringToByteArray("0000");

        /// <summary>
        /// Array containing the command that represents the file not found error.
        /// </summary>
        private static readonly byte[] FileNotFoundCommand = HexStringToByteArray("6A82");

        /// <summary>
        /// Array containing the partial transfer success command.
        /// </summary>
        private static readonly byte[] PartialTransferSuccessCommand = HexStringToByteArray("61");

        /// <summary>
        /// The unique identifier of the nfc session with the card.
        /// </summary>
        private static Guid _sessionId = Guid.Empty;

        /// <summary>
        /// Method that is used to initialize the service.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            // The logger is initialised with the service as context before any command is handled.
            Logger.GetInstance().Init(this);

            Log("Logger Initialized");
        }

        /// <summary>
        /// Method that logs the deactivation of the service.
        /// </summary>
        /// <param name="reason">The reason code to deactive the service.</param>
        public override void OnDeactivated(DeactivationReason reason)
        {
            Log($"OnDeactivated: {reason}");
        }

        /// <summary>
        /// Method that handles the communication and the offset for the APDU command to send the certificate.
        /// </summary>
        /// <param name="commandApdu">The APDU application ID.</param>
        /// <param name="extras">Additional parameters.</param>
        /// <returns>Returns an array of a certain length based on the user's request.</returns>
        public override byte[] ProcessCommandApdu(byte[] commandApdu, Bundle extras)
        {
            Log("ProcessCommandApdu");
            try
            {
                // Without both an app id and a default card there is nothing to send, so every
                // command gets UnknownCommand.
                if (string.IsNullOrEmpty(App.ApplicationId) || string.IsNullOrEmpty(Settings.Current.DefaultCardNumber))
                {
                    LogEventToLog("Nessuna carta registrata", "", 1);

                    return UnknownCommand;
                }

                // Commands are matched as hex text, ignoring case. A SELECT carries the AID at its
                // end, so the checks below match suffixes. The AID check runs first.
                var hexCommandApdu = CertificateManager.ByteArrayToHexString(commandApdu);
                Log("Received APDU: " + hexCommandApdu);

                if (hexCommandApdu.EndsWith(ApplicationId, StringComparison.OrdinalIgnoreCase))
                {
                    Log($"Received Aid: {ApplicationId}");
                    // Starts a new session id. It goes with every event logged until the last
                    // chunk resets it. The id is static, so all service instances share it.
                    _sessionId = Guid.NewGuid();

                    // Guid.Parse throws if App.ApplicationId is not a GUID, and the outer catch
                    // then answers UnknownCommand. ToByteArray gives 16 bytes, so the reply is 18
                    // bytes with 90 00.
                    var appIdArray = Guid.Parse(App.ApplicationId).ToByteArray();

                    Log("Sending id: " + App.ApplicationId);

                    LogEventToLog("Invio AppId", Settings.Current.DefaultCardNumber);

                    return ConcatArrays(appIdArray, OkCommand);
                }

                if (hexCommandApdu.EndsWith(CertificateFileSelect, StringComparison.OrdinalIgnoreCase))
                {
                    Log("Received Select File Command");

                    var expireDate = Settings.Current.CertificateExpireDate;
                    Log($"Expire Date: {expireDate:G}");

                    // An expiry exactly equal to the current local time still counts as valid.
                    if (expireDate >= DateTime.Now)
                    {
                        App.Logger?.TrackEvent("nfc", new Dictionary<string, string> { { "certificato_valido", $"data: {expireDate:G}" }, { "card_number", Settings.Current.DefaultCardNumber } });

                        LogEventToLog($"Certificato valido, scadenza: {expireDate:G}", Settings.Current.DefaultCardNumber);

                        return OkCommand;
                    }

                    LogEventToLog($"Certificato scaduto", Settings.Current.DefaultCardNumber, 1);

                    try
                    {
                        // ProcessCommandApdu has to return the reply bytes, so the renewal is
                        // waited on here and the reader waits with it.
                        var certData = Task.Run(async () => await TorbetroServices.GetNfcCertificate(App.ApplicationId, Settings.Current.DefaultCardNumber)).Result;

                        // A null result or an exception falls through to the file-not-found reply
                        // below.
                        if (certData != null)
                        {
                            CertificateManager.SaveCertificate(certData);

                            App.Logger?.TrackEvent("nfc_certificato_aggiornato", new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber } });

                            LogEventToLog($"Certificato rinnovato, scadenza: {Settings.Current.CertificateExpireDate:G}", Settings.Current.DefaultCardNumber);

                            return OkCommand;
                        }
                    }
                    catch (Exception exc)
                    {
                        App.Logger?.Report(exc);

                        App.Logger?.TrackEvent("nfc_errore", new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber }, { "error_message", AbstractLogger.FormatException(exc) } });

                        LogEventToLog("Errore: " + AbstractLogger.FormatException(exc), Settings.Current.DefaultCardNumber, 2);
                    }

                    App.Logger?.TrackEvent("nfc_certificato_non_valido", new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber } });

                    LogEventToLog($"Errore: impossibile generare un certificato", Settings.Current.DefaultCardNumber, 2);

                    Log("Certificate expired");

                    return FileNotFoundCommand;
                }

                if (hexCommandApdu.StartsWith(BinaryRead, StringComparison.OrdinalIgnoreCase))
                {
                    Log("Starting Binary Read");
                    // Characters 6 and 7 of the hex command are P2, after CLA, INS and P1. A
                    // command shorter than 8 characters throws here and is answered by the outer
                    // catch.
                    var offset = hexCommandApdu.Substring(6, 2);
                    Log("Offset:" + offset);

                    var cert = CertificateManager.GetCertificate();
                    var length = cert.Length;

                    // P2 values 00, 40 and 80 mean byte offsets 0, 64 and 128, one 64-byte chunk
                    // each. Any other offset leaves the switch and gets the error reply.
                    switch (offset)
                    {
                        case FirstOffset:
                            {
                                LogEventToLog("Inizio invio certificato", Settings.Current.DefaultCardNumber);

                                Log("Returning first chunk");
                                var chunk1 = cert.Take(64).ToArray();
                                Log("chunk1: " + CertificateManager.ByteArrayToHexString(chunk1));
                                return ConcatArrays(chunk1, PartialTransferSuccessCommand, new[] { (byte)(length - 64) });
                            }

                        case SecondOffset:
                            {
                                Log("Returning second chunk");
                                var chunk2 = cert.Skip(64).Take(64).ToArray();
                                Log("chunk2: " + CertificateManager.ByteArrayToHexString(chunk2));
                                return ConcatArrays(chunk2, PartialTransferSuccessCommand, new[] { (byte)(length - 128) });
                            }

                        case LastOffset:
                            {
                                Log("Returning last chunk");
                                // The last chunk is everything from byte 128 on. For example, a
                                // 160-byte certificate gives 32 bytes here.
                                var chunk3 = cert.Skip(128).ToArray();
                                Log("chunk3: " + CertificateManager.ByteArrayToHexString(chunk3));

                                App.Logger?.TrackEvent("nfc_certificato_inviato_al_lettore", new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber } });

                                LogEventToLog("Certificato inviato al lettore", Settings.Current.DefaultCardNumber);

                                // Clearing the session here means that later events are logged
                                // with an empty session id until the next AID select.
                                _sessionId = Guid.Empty;

                                return ConcatArrays(chunk3, OkCommand);
                            }
                    }
                }

                // Reached by every command that no branch above answered, including binary reads
                // at other offsets.
                App.Logger?.TrackEvent("nfc_errore".ToString(), new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber }, { "message", hexCommandApdu } });

                LogEventToLog("Errore durante l'invio del file", Settings.Current.DefaultCardNumber, 2);

                return UnknownCommand;
            }
            catch (Exception Exc)
            {
                // Any exception raised above is reported here and answered with UnknownCommand, so
                // it does not leave the method.
                App.Logger?.Report(Exc);

                Log(AbstractLogger.FormatException(Exc));

                App.Logger?.TrackEvent("nfc_errore", new Dictionary<string, string> { { "card_number", Settings.Current.DefaultCardNumber }, { "error_message", AbstractLogger.FormatException(Exc) }, });

                LogEventToLog("Errore: " + AbstractLogger.FormatException(Exc), Settings.Current.DefaultCardNumber, 2);

                return UnknownCommand;
            }
        }

        /// <summary>
        /// Methos that creates a log showing error or information.
        /// </summary>
        /// <param name="message">The message that needs to be displayed.</param>
        /// <param name="isError">Boolean to flag the logging as an error.</param>
        private void Log(string message, bool isError = false)
        {
            // Writes to logcat under App.AppTag, at error level when isError is set and at info
            // level otherwise.
            if (isError)
                Android.Util.Log.Error(App.AppTag, message);
            else
                Android.Util.Log.Info(App.AppTag, message);
        }

        // Uploads a card event tagged with the current session id. Callers do not await it, and
        // upload exceptions are swallowed so they never change the APDU reply.
        private async Task LogEventToLog(string message, string cardNumber, int severity = 0)
        {
            try
            {
                await TorbetroServices.LogCardEventAsync(message, DateTime.Now, cardNumber, _sessionId.ToString(), severity, App.ApplicationId, DeviceInfo.Platform.ToString(), AppInfo.VersionString, DeviceInfo.Model, DeviceInfo.VersionString);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Method that coverts an Hexadecimal String to a byte array.
        /// </summary>
        /// <param name="s">The Hexadecimal String.</param>
        /// <returns>Returns the corresponding byte array.</returns>
        private static byte[] HexStringToByteArray(string s)
        {
            // Each pair of hex digits becomes one byte. For example, "6A82" gives {0x6A, 0x82}. An
            // odd length throws.
            var numberChars = s.Length;
            if (numberChars % 2 == 1)
                throw new ArgumentException("Hex string must have even number of characters, string: " + s);

            var bytes = new byte[numberChars / 2];
            for (var i = 0; i < numberChars; i += 2)
            {
                try
                {
                    // The high digit is read as "X0" and the low digit as "0X", and the two are
                    // added: "6A" gives 0x60 + 0x0A = 0x6A. A pair that is not hex leaves its byte
                    // at 0.
                    var b1 = (ushort)Convert.ToInt32(s[i] + "0", 16);
                    var b2 = (ushort)Convert.ToInt32("0" + s[i + 1], 16);
                    bytes[i / 2] = (byte)(b1 + b2);
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            return bytes;
        }

        /// <summary>
        /// Method that concatenates an array of arrays of bytes.
        /// </summary>
        /// <param name="first">The first array which needs to be concatenated.</param>
        /// <param name="rest">An array of byte arrays that needs to be concatenated.</param>
        /// <returns>Returns the concatenated array.</returns>
        public static byte[] ConcatArrays(byte[] first, params byte[][] rest)
        {
            // The result is sized once from all the lengths and filled in argument order. For
            // example, 16 id bytes plus 90 00 gives 18 bytes.
            var offset = first.Length;
            var combined = new byte[offset + rest.Sum(x => x.Length)];

            first.CopyTo(combined, 0);
            foreach (var array in rest)
            {
                array.CopyTo(combined, offset);
                offset += array.Length;
            }

            return combined;
        }
    }
}

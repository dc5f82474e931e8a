using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using IlRifiutologo.Droid;
using IlRifiutologo.Net;
using Xunit;

namespace IlRifiutologo.Tests
{
    /// <summary>
    /// The Android part's jobs, started as the phone starts them: MainActivity with an intent,
    /// the NFC card service and the push messaging service.
    /// </summary>
    public class AndroidJobTests
    {
        // What a first start leaves chosen: Via Roma 1, Valmarena.
        static void ChooseArea()
        {
            // Marking the first run done lets the start go straight to the home page instead of
            // the tutorial.
            Settings.Current.IsFirstRun = false;
            Settings.Current.ComuneSelezionato = new Comune { Id = 1, Name = "Valmarena" };
            Settings.Current.IndirizzoSelezionato = new Address { Id = 101 };
            Settings.Current.NumeroCivicoSelezionato = new HouseNumber { Id = 1011 };
            // App.IsLoaded is static and outlives a test, so it is cleared before the next start.
            App.IsLoaded = false;
        }

        [Fact]
        public void ASmartBinReaderReadsTheRenewedCertificateOfTheDefaultCard()
        {
            using var harness = new AppHarness();
            harness.Open(new Intent(Intent.ActionMain));
            const string card = "88000000000017";
            Assert.True(System.Threading.Tasks.Task.Run(() => TorbetroServices.ActivateNfcVirtualCard(App.ApplicationId, card, "RSSMRA80A01L736U", null)).Result.Success);
            Settings.Current.DefaultCardNumber = card;
            var service = new CardService();
            service.OnCreate();
            byte[] Send(string hex) => service.ProcessCommandApdu(Convert.FromHexString(hex), null);

            // The first command answers with the 16 bytes of the application id's GUID followed by
            // the success status 90 00.
            Assert.Equal(Guid.Parse(App.ApplicationId).ToByteArray().Concat(new byte[] { 0x90, 0x00 }), Send("00A4040007F0484552410001"));
            // No certificate yet: the check renews it from the server.
            Assert.Equal(new byte[] { 0x90, 0x00 }, Send("00A40000024301"));
            // The certificate comes out in three reads; here it is 64 + 64 + 32 = 160 bytes.
            byte[] first = Send("00B0000040"), second = Send("00B0004040"), last = Send("00B0008040");

            // Status 61 xx after a read gives the bytes still left: 160 − 64 = 96 after the first,
            // then 96 − 64 = 32, and the last read ends with 90 00.
            Assert.Equal(new byte[] { 0x61, 96 }, first.Skip(64));
            Assert.Equal(new byte[] { 0x61, 32 }, second.Skip(64));
            Assert.Equal(new byte[] { 0x90, 0x00 }, last.Skip(32));
            byte[] read = first.Take(64).Concat(second.Take(64)).Concat(last.Take(32)).ToArray();
            Assert.Equal(CertificateManager.GetCertificate(), read);
            // Seven bytes in, the certificate holds the 14 ASCII digits of the card and the 16
            // GUID bytes: 30 bytes in all.
            Assert.Equal(Encoding.ASCII.GetBytes(card).Concat(Guid.Parse(App.ApplicationId).ToByteArray()), read.Skip(7).Take(30));
            Assert.True(Settings.Current.CertificateExpireDate > DateTime.Now);
        }

        [Fact]
        public void APushAboutAnAlertOpensTheAlertWhenItsNotificationIsTapped()
        {
            using var harness = new AppHarness();
            ChooseArea();
            // The app is not running when the message arrives.
            typeof(MainActivity).GetProperty(nameof(MainActivity.Current)).SetValue(null, null);
            // The message's data carries the title, the body and the alert id that the tap later
            // opens.
            new RifiutologoFirebaseMessagingService().OnMessageReceived(new RemoteMessage(new Dictionary<string, string> { ["Title"] = "Avviso", ["Body"] = "Raccolta posticipata", ["IdAlert"] = "A-101" }));

            Notification notification = NotificationManager.Posted.Last();
            Assert.Equal("Avviso", notification.Title);
            // The tap is replayed by starting MainActivity on the notification's own intent.
            harness.Open(notification.ContentIntent.Intent);

            Assert.IsType<DettaglioAlertPage>(harness.Screen.TopPage);
            Assert.Contains("Il 25 dicembre la raccolta dell'umido è posticipata al 26.", harness.Screen.Execute("show"));
        }

        [Fact]
        public void BackClosesAPageOpenedFromHomeAndOnlyHomeAsksToLeave()
        {
            using var harness = new AppHarness();
            ChooseArea();
            harness.Open(new Intent(Intent.ActionMain));
            harness.Do("tap Porta a porta");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);

            // Back from a page pushed from home pops it without the exit question.
            Assert.DoesNotContain("Vuoi uscire dal Rifiutologo?", harness.Do("back"));
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);

            harness.Do("tap menu", "tap CALENDARIO PORTA A PORTA");
            Assert.IsType<CalendarioPage>(harness.Screen.TopPage);
            Assert.DoesNotContain("Vuoi uscire dal Rifiutologo?", harness.Do("back"));
            Assert.IsType<DashboardPage>(harness.Screen.TopPage);
            // Only on the home page does back ask whether to leave.
            Assert.Contains("Vuoi uscire dal Rifiutologo?", harness.Do("back"));

            // The settings open over the app as a modal page.
            harness.Do("answer No", "tap menu", "tap IMPOSTAZIONI");
            Assert.IsType<ImpostazioniPage>(harness.Screen.TopPage);
            Assert.DoesNotContain("Vuoi uscire dal Rifiutologo?", harness.Do("back"));
            Assert.IsNotType<ImpostazioniPage>(harness.Screen.TopPage);
        }

        [Fact]
        public void ALinkToTheReportsOpensTheReportsTab()
        {
            using var harness = new AppHarness();
            ChooseArea();
            // The reports tab looks up the services at the phone's position.
            Xamarin.Essentials.Geolocation.Position = new Xamarin.Essentials.Location(45.4066, 11.8770);

            // A view intent with this link starts the app straight on the reports tab.
            harness.Open(new Intent(Intent.ActionView) { Data = Android.Net.Uri.Parse("rifiutologo://segnalazioni") });

            Assert.IsType<SegnalazioniPage>(harness.Screen.TopPage);
        }
    }
}

/*
 * Keeps a single certificate blob in the user's documents folder under a fixed file name. On save,
 * it reads an expiry timestamp from the blob's first seven bytes into the shared settings.
 */
using System;
using System.IO;
using System.Linq;

namespace IlRifiutologo
{
    public static class CertificateManager
    {
        public static byte[] GetCertificate()
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return File.ReadAllBytes(Path.Combine(documents, "certificate"));
        }

        public static void SaveCertificate(byte[] certificate)
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            File.WriteAllBytes(Path.Combine(documents, "certificate"), certificate);
            // The file is written before the date is parsed, so a certificate shorter than seven
            // bytes makes GetDate throw after it has already been saved.
            var certDate = GetDate(certificate.Take(7).ToArray());
            Settings.Current.CertificateExpireDate = certDate;
        }

        private static DateTime GetDate(byte[] array)
        {
            var hex = ByteArrayToHexString(array);
            // The first two bytes form the year, high byte first. For example, bytes 0x01 0x02
            // give hex "0102", which is 258. The next five single bytes give month, day, hour,
            // minute and second.
            int year = Convert.ToInt32("0x" + hex.Substring(0, 4), 16);
            int month = Convert.ToInt32("0x" + hex.Substring(4, 2), 16);
            int day = Convert.ToInt32("0x" + hex.Substring(6, 2), 16);
            int hour = Convert.ToInt32("0x" + hex.Substring(8, 2), 16);
            int min = Convert.ToInt32("0x" + hex.Substring(10, 2), 16);
            int sec = Convert.ToInt32("0x" + hex.Substring(12, 2), 16);
            return new DateTime(year, month, day, hour, min, sec);
        }

        public static string ByteArrayToHexString(byte[] bytes)
        {
            return string.Join("", bytes.Select(x => x.ToString("X2")));
        }
    }
}

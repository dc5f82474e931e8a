/*
 * Base logger that turns exceptions into text and sends everything through the single abstract
 * Report(string) sink. Page, event and user-property tracking are left to subclasses.
 * Report(Exception) passes a null dictionary to the two-argument overload, which formats the
 * exception, may append a user-data block, and then calls Report(string).
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public abstract class AbstractLogger : ILogger
    {
        public abstract void TrackPage(string pageName);

        public abstract void TrackEvent(string eventName, IDictionary<string, string> parameters);

        public abstract void Report(string message);

        public virtual void Report(Exception exception)
        {
            Report(exception, null);
        }

        public virtual void Report(Exception exception, IDictionary<string, string> extraData)
        {
            var exceptionMsg = FormatException(exception);

            // A null or empty dictionary leaves the formatted text unchanged. Otherwise each pair
            // becomes a line such as "- Comune : 12" under the header.
            if (extraData != null && extraData.Count > 0)
            {
                StringBuilder sb = new StringBuilder(exceptionMsg);
                sb.AppendLine();
                sb.AppendLine("******** User Data ********");
                sb.AppendLine();

                foreach (var item in extraData)
                {
                    sb.AppendLine ("- " + item.Key + " : " + item.Value);
                }

                exceptionMsg = sb.ToString();
            }

            Report(exceptionMsg);
        }

        /// <summary>
        /// Writes the type, message and stack trace, then recurses into InnerException, so a chain
        /// of three exceptions gives three blocks. An exception that was never thrown has a null
        /// StackTrace and gives an empty line there.
        /// </summary>
        public static string FormatException(Exception exception)
        {
            var text = new StringBuilder();
            text.AppendLine(string.Format("Type {0}", exception.GetType()));
            text.AppendLine("Message " + exception.Message);
            text.AppendLine(exception.StackTrace ?? "");
            if (exception.InnerException != null)
                text.AppendLine(FormatException(exception.InnerException));
            return text.ToString();
        }

        public abstract void SetUserProperty(string propertyName, string value);
    }
}

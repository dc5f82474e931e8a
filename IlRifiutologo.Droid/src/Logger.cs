using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace IlRifiutologo.Droid
{
    /// <summary>
    /// The app's logger on Android: pages, events, user properties and error reports go to logcat
    /// under App.AppTag.
    /// </summary>
    public class Logger : AbstractLogger
    {
        private static readonly Logger Instance = new Logger();

        public static Logger GetInstance() => Instance;

        /// <summary>
        /// Called by each component that logs before it logs; logcat needs no context.
        /// </summary>
        public void Init(Context context)
        {
        }

        public override void TrackPage(string pageName)
        {
            Android.Util.Log.Info(App.AppTag, $"page: {pageName}");
        }

        public override void TrackEvent(string eventName, IDictionary<string, string> parameters)
        {
            var values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => $"{p.Key}={p.Value}"));
            Android.Util.Log.Info(App.AppTag, $"event: {eventName} {values}");
        }

        public override void Report(string message)
        {
            Android.Util.Log.Error(App.AppTag, message);
        }

        public override void SetUserProperty(string propertyName, string value)
        {
            Android.Util.Log.Info(App.AppTag, $"user property: {propertyName}={value}");
        }
    }
}

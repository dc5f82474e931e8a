/*
 * Declares a logging contract: page and event tracking, error reporting through three Report
 * overloads, and setting named string user properties.
 */
using System;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public interface ILogger
    {
        void TrackPage(string pageName);

        void TrackEvent(string eventName, IDictionary<string, string> parameters);

        void Report(string message);

        void Report(Exception exception);

        /// <summary>
        /// This overload takes string key-value pairs alongside the exception.
        /// </summary>
        void Report(Exception exception, IDictionary<string, string> extraData);

        void SetUserProperty(string propertyName, string value);
    }
}

/*
 * Adds no data to Exception. The distinct type lets login failures be caught apart from other
 * exceptions, and the protected constructor supports deserialization.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class LoginException : Exception
    {
        public LoginException(string message) : base(message) { }
        public LoginException(string message, Exception inner) : base(message, inner) { }
        protected LoginException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}

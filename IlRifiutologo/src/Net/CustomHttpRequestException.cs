/*
 * An exception that records an HttpStatusCode next to the message and optional inner exception.
 * Callers can then react to the status of a failed request.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Net;
    using System.Runtime.Serialization;

    [Serializable]
    public class CustomHttpRequestException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }

        public CustomHttpRequestException(HttpStatusCode statusCode)
        {
            this.StatusCode = statusCode;
        }

        public CustomHttpRequestException(string message, HttpStatusCode statusCode) : base(message)
        {
            this.StatusCode = statusCode;
        }

        public CustomHttpRequestException(string message, Exception inner, HttpStatusCode statusCode) : base(message, inner)
        {
            this.StatusCode = statusCode;
        }

        /// <summary>
        /// Only the base Exception state is rebuilt here. StatusCode is neither stored nor read, so
        /// after deserialization it stays at its default, (HttpStatusCode)0.
        /// </summary>
        protected CustomHttpRequestException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}

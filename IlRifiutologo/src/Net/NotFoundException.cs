/*
 * Adds no data to Exception. The type alone lets a catch block single out not-found failures, and
 * the protected constructor handles deserialization.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message) { }
        public NotFoundException(string message, Exception inner) : base(message, inner) { }
        protected NotFoundException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}

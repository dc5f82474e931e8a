/*
 * An exception that carries a BarcodeErrorType value alongside the usual message and inner
 * exception. A catch block can therefore branch on the kind of barcode failure instead of parsing
 * text.
 */
namespace IlRifiutologo.Net
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class BarcodeErrorException : Exception
    {
        public BarcodeErrorType BarcodeErrorType { get; private set; }

        public BarcodeErrorException(BarcodeErrorType barcodeErrorType)
        {
            BarcodeErrorType = barcodeErrorType;
        }

        public BarcodeErrorException(string message, BarcodeErrorType barcodeErrorType) : base(message)
        {
            BarcodeErrorType = barcodeErrorType;
        }

        public BarcodeErrorException(string message, Exception inner, BarcodeErrorType barcodeErrorType) : base(message, inner)
        {
            BarcodeErrorType = barcodeErrorType;
        }

        /// <summary>
        /// This serialization constructor restores only the base Exception state. BarcodeErrorType
        /// is never saved or read, so it keeps its default value after deserialization.
        /// </summary>
        protected BarcodeErrorException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}

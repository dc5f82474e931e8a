/*
 * Holds recognized symbols, each with its text and a confidence score, and passes a list of them
 * as event arguments when symbols are detected.
 */
using System;
using System.Collections.Generic;

namespace IlRifiutologo
{
    public class SymbolScanResult
    {
        public string Text { get; set; }
        public float Confidence { get; set; }
    }

    public class OnSymbolDetectedEventArg : EventArgs
    {
        public OnSymbolDetectedEventArg(IList<SymbolScanResult> symbolScanResult)
        {
            SymbolScanResult = symbolScanResult;
        }

        public IList<SymbolScanResult> SymbolScanResult { get; }
    }
}

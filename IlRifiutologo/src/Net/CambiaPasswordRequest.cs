/*
 * Data carrier holding a code and a password, both strings defaulting to null.
 */
using System;

namespace IlRifiutologo.Net
{
    class CambiaPasswordRequest
    {
        public String Code { get; set; }
        public String Password { get; set; }
    }
}

/*
 * Carries a single Email string as its only field.
 */
using System;

namespace IlRifiutologo.Net
{
    class InviaCodicePasswordRequest
    {
        public String Email { get; set; }
    }
}

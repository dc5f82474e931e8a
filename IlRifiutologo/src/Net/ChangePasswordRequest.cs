/*
 * Data carrier holding the old and the new password strings.
 */
using System;

namespace IlRifiutologo.Net
{
    class ChangePasswordRequest
    {
        public String OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}

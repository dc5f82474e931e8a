using System;

namespace IlRifiutologo
{
    /// <summary>
    /// Implemented by pages that report when the user leaves them.
    /// </summary>
    public interface IClosingPage
    {
        /// <summary>
        /// This is the action that closes the page. You can use this delegate to launch
        /// an action that occurs after the user has closed the page.
        /// <para>
        /// NOTE: this delegate is used by Xamarin and it is triggered when you close
        /// the page BY PRESSING THE BACK BUTTON OF YOUR DEVICE. Therefore it does not
        /// apply if you pop the page calling the Navigation.PopAsync() method.
        /// </para>
        /// </summary>
        Action OnClose { get; set; }
    }
}

/*
 * Plain data types for the side menu: each section has a title and a list of entries, and each
 * entry carries a label, an optional icon and the command it runs.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Input;
using Xamarin.CustomControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace IlRifiutologo
{
    //Elementi del menu
    public class LeftMenuSection
    {
        public string Title { get; set; }
        public IList<OurCoolMenuItem> Items { get; set; } = new List<OurCoolMenuItem>();
    }
    public class OurCoolMenuItem
    {
        public string Text { get; set; }
        public string Icon { get; set; }
        /// <summary>
        /// False for a null or empty icon, so the view can hide the icon.
        /// </summary>
        public bool HasIcon => !String.IsNullOrEmpty(Icon);
        public ICommand Command { get; set; }
    }
}

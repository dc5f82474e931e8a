// Stand-in for Syncfusion.Xamarin.Buttons (Syncfusion.XForms.Buttons): SfCheckBox, here a Forms
// CheckBox, so it toggles (IsChecked, two-way bound) and raises StateChanged on each change.
// The colours and corner are only held: nothing is drawn.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
	public class StateChangedEventArgs : EventArgs
	{
		public bool? IsChecked { get; internal set; }
	}

	public class SfCheckBox : CheckBox
	{
		public SfCheckBox()
		{
			CheckedChanged += (s, e) => StateChanged?.Invoke(this, new StateChangedEventArgs { IsChecked = e.Value });
		}

		public Color CheckedColor { get; set; }
		public Color UncheckedColor { get; set; }
		public double CornerRadius { get; set; }

		public event EventHandler<StateChangedEventArgs> StateChanged;
	}
}

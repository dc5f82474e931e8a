// Stand-in for Rg.Plugins.Popup: pages shown as popups over the app. PopupNavigation keeps a real
// stack of them (the screen shows the top one over the page on top) and sends each its
// Appearing on push and Disappearing on pop. The animation is only held: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup
{
	public static class Popup
	{
		/// <summary>Android start-up call; the popup stack needs no platform part.</summary>
		public static void Init(Android.Content.Context context)
		{
		}
	}
}

namespace Rg.Plugins.Popup.Pages
{
	public class PopupPage : ContentPage
	{
		public bool HasSystemPadding { get; set; }

		public ScaleAnimation Animation { get; set; }
	}
}

namespace Rg.Plugins.Popup.Animations
{
	public enum MoveAnimationOptions
	{
		Center,
	}

	public class ScaleAnimation
	{
		public MoveAnimationOptions PositionIn { get; set; }
		public MoveAnimationOptions PositionOut { get; set; }
		public double ScaleIn { get; set; }
		public double ScaleOut { get; set; }
		public uint DurationIn { get; set; }
		public uint DurationOut { get; set; }
		public Easing EasingIn { get; set; }
		public Easing EasingOut { get; set; }
		public bool HasBackgroundAnimation { get; set; }
	}
}

namespace Rg.Plugins.Popup.Services
{
	public class PopupNavigation
	{
		public static PopupNavigation Instance { get; } = new PopupNavigation();

		private readonly List<PopupPage> _stack = new List<PopupPage>();

		/// <summary>The open popups, the top one last.</summary>
		public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

		public Task PushAsync(PopupPage page, bool animate = true)
		{
			// The popup lives under the application, so its styles and resources resolve.
			if (page.Parent == null)
				page.Parent = Application.Current;
			_stack.Add(page);
			((IPageController)page).SendAppearing();
			return Task.CompletedTask;
		}

		public Task PopAsync(bool animate = true)
		{
			if (_stack.Count == 0)
				throw new InvalidOperationException("No page in PopupStack");
			var page = _stack[_stack.Count - 1];
			_stack.RemoveAt(_stack.Count - 1);
			((IPageController)page).SendDisappearing();
			if (page.Parent == Application.Current)
				page.Parent = null;
			return Task.CompletedTask;
		}
	}
}

namespace Rg.Plugins.Popup.Extensions
{
	public static class NavigationExtensions
	{
		public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
		{
			return PopupNavigation.Instance.PushAsync(page, animate);
		}
	}
}

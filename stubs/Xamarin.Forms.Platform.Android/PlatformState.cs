// Stand-in of the page handling of the Android backend of Xamarin.Forms (Xamarin.Forms.Platform.Android):
// what is shown (popups over modal pages over the main page), platform-enabled pages, Appearing and
// Disappearing as that changes, alerts and action sheets kept until answered, and the back button.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>An alert or action sheet on screen, waiting for an answer.</summary>
	class Dialog
	{
		public AlertArguments Alert;
		public ActionSheetArguments Sheet;

		public IEnumerable<string> Buttons => Alert != null
			? new[] { Alert.Accept, Alert.Cancel }.Where(b => b != null)
			: Sheet.Buttons.Concat(new[] { Sheet.Destruction, Sheet.Cancel }).Where(b => b != null);
	}

	static class PlatformState
	{
		static readonly object s_subscriber = new object();
		static readonly List<Page> s_shown = new List<Page>();

		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>The app was closed (back at the root, or Quit).</summary>
		public static bool Closed { get; set; }

		public static void Reset()
		{
			lock (Dialogs)
				Dialogs.Clear();
			s_shown.Clear();
			Errors.Clear();
			Closed = false;
			Screen.BackButton = null;
			while (PopupNavigation.Instance.PopupStack.Count > 0)
				PopupNavigation.Instance.PopAsync();
			HttpWatch.Start();
		}

		public static void Subscribe()
		{
			MessagingCenter.Subscribe<Page, AlertArguments>(s_subscriber, Page.AlertSignalName, (page, args) => Add(new Dialog { Alert = args }));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(s_subscriber, Page.ActionSheetSignalName, (page, args) => Add(new Dialog { Sheet = args }));
		}

		static void Add(Dialog dialog)
		{
			lock (Dialogs)
				Dialogs.Add(dialog);
		}

		public static Dialog CurrentDialog
		{
			get { lock (Dialogs) return Dialogs.FirstOrDefault(); }
		}

		public static void Answer(Dialog dialog, string button)
		{
			lock (Dialogs)
				Dialogs.Remove(dialog);
			if (dialog.Alert != null)
				dialog.Alert.SetResult(button == dialog.Alert.Accept && button != null);
			else
				dialog.Sheet.SetResult(button);
		}

		public static void Quit() => Closed = true;

		/// <summary>The pages on screen: the chain of the top modal page (else the main page), then the popups.</summary>
		static List<Page> Visible()
		{
			var list = new List<Page>();
			Application app = Application.Current;
			if (Closed || app?.MainPage == null)
				return list;
			IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
			AddShown(modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage, list);
			list.AddRange(PopupNavigation.Instance.PopupStack);
			return list;
		}

		static void AddShown(Page page, List<Page> list)
		{
			if (page == null)
				return;
			list.Add(page);
			if (page is FlyoutPage flyout)
			{
				AddShown(flyout.Flyout, list);
				AddShown(flyout.Detail, list);
			}
			else if (page is IPageContainer<Page> container)
				AddShown(container.CurrentPage, list);
		}

		/// <summary>The page the user sees on top and the pages it sits in, outermost first.</summary>
		public static List<Page> TopChain()
		{
			var chain = new List<Page>();
			Application app = Application.Current;
			if (Closed || app?.MainPage == null)
				return chain;
			var popups = PopupNavigation.Instance.PopupStack;
			if (popups.Count > 0)
			{
				chain.Add(popups[popups.Count - 1]);
				return chain;
			}
			IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
			Page page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
			while (page != null)
			{
				chain.Add(page);
				page = page is FlyoutPage flyout ? (flyout.IsPresented ? flyout.Flyout : flyout.Detail)
					: (page as IPageContainer<Page>)?.CurrentPage;
			}
			return chain;
		}

		/// <summary>Sends Disappearing to the pages that left the screen and Appearing to those that came; true if any did.</summary>
		public static bool UpdateShown()
		{
			List<Page> now = Visible();
			List<Page> gone = s_shown.Where(p => !now.Contains(p)).Reverse().ToList();
			List<Page> come = now.Where(p => !s_shown.Contains(p)).ToList();
			foreach (Page page in gone)
			{
				s_shown.Remove(page);
				page.SendDisappearing();
			}
			foreach (Page page in come)
			{
				s_shown.Add(page);
				page.IsPlatformEnabled = true;
			}
			foreach (Page page in come)
				page.SendAppearing();
			return gone.Count + come.Count > 0;
		}

		/// <summary>The back button as the backend handles it: popup, modal page, then the main page; false if nothing took it.</summary>
		public static bool HandleBack()
		{
			Application app = Application.Current;
			if (app?.MainPage == null || Closed)
				return false;
			var popups = PopupNavigation.Instance.PopupStack;
			if (popups.Count > 0)
			{
				if (!popups[popups.Count - 1].SendBackButtonPressed())
					PopupNavigation.Instance.PopAsync();
				return true;
			}
			IReadOnlyList<Page> modals = app.NavigationProxy.ModalStack;
			if (modals.Count > 0)
			{
				if (!modals[modals.Count - 1].SendBackButtonPressed())
					app.MainPage.Navigation.PopModalAsync();
				return true;
			}
			return app.MainPage.SendBackButtonPressed();
		}

		public static void Report(Exception ex)
		{
			Errors.Add(ex);
			Console.Error.WriteLine("! " + ex);
		}
	}

	/// <summary>Counts the HTTP requests in flight, so the screen waits for the answers.</summary>
	sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		static int s_started;
		static int s_inFlight;

		public static int InFlight => Volatile.Read(ref s_inFlight);

		public static void Start()
		{
			if (Interlocked.Exchange(ref s_started, 1) == 0)
				DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
		}

		public void OnNext(DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener")
				listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
		}

		public void OnNext(KeyValuePair<string, object> e)
		{
			if (e.Key.EndsWith(".Start"))
				Interlocked.Increment(ref s_inFlight);
			else if (e.Key.EndsWith(".Stop"))
				Interlocked.Decrement(ref s_inFlight);
		}

		public void OnCompleted() { }

		public void OnError(Exception error) { }
	}
}

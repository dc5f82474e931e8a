// Stand-in of FormsAppCompatActivity from the Android backend of Xamarin.Forms (Xamarin.Forms.Platform.Android):
// the activity that hosts the Forms application: its MainPage goes on the screen, the activity's life
// cycle reaches the application (start, sleep, resume), links reach OnAppLinkRequestReceived, and the
// back button goes to the pages before it closes the activity.
using System;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : AppCompatActivity
	{
		Application _application;
		bool _started;

		protected FormsAppCompatActivity()
		{
		}

		public static int TabLayoutResource { get; set; }

		public static int ToolbarResource { get; set; }

		/// <summary>Makes the application current; its MainPage is what the screen shows from now on.</summary>
		protected void LoadApplication(Application application)
		{
			_application = application ?? throw new ArgumentNullException(nameof(application));
			Application.Current = application;
			Screen.BackButton = OnBackPressed;
			CheckForAppLink(Intent);
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (!_started)
				_application?.SendStart();
			else
				_application?.SendResume();
			_started = true;
		}

		protected override void OnPause()
		{
			_application?.SendSleep();
			base.OnPause();
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			CheckForAppLink(intent);
		}

		public override void OnBackPressed()
		{
			if (PlatformState.HandleBack())
				return;
			base.OnBackPressed();
			PlatformState.Closed = IsFinishing;
		}

		// A link the OS opened the app on (a VIEW intent with data) goes to the application.
		void CheckForAppLink(Intent intent)
		{
			if (intent?.Action == Intent.ActionView && intent.Data != null)
				_application?.SendOnAppLinkRequestReceived(new Uri(intent.Data.ToString()));
		}
	}
}

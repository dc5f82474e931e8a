// Stand-in of Xamarin.Forms.Forms from the Android backend of Xamarin.Forms (Xamarin.Forms.Platform.Android):
// Init sets the core's platform services (one main-thread queue for BeginInvokeOnMainThread, timers and
// await continuations, which the Screen pumps), the device info and the system resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		static bool s_subscribed;

		public static bool IsInitialized { get; private set; }

		/// <summary>The activity Forms was initialised with.</summary>
		public static global::Android.Content.Context Context { get; private set; }

		public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
		{
			Context = activity;
			// A later activity of the same process finds Forms set up already.
			if (!IsInitialized || MainLooper.Instance.Thread != Thread.CurrentThread)
				Init();
		}

		/// <summary>Makes the calling thread the main thread and sets up the core for it.</summary>
		public static void Init()
		{
			MainLooper.Instance = new MainLooper(Thread.CurrentThread);
			SynchronizationContext.SetSynchronizationContext(MainLooper.Instance);
			Device.PlatformServices = new AndroidPlatformServices();
			Device.Info = new AndroidDeviceInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			Device.SetFlowDirection(FlowDirection.LeftToRight);
			DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
			Platform.Android.PlatformState.Reset();
			if (!s_subscribed)
			{
				s_subscribed = true;
				Platform.Android.PlatformState.Subscribe();
			}
			IsInitialized = true;
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	/// <summary>The main thread's queue: posted actions, timers and await continuations run when the host pumps it.</summary>
	public sealed class MainLooper : SynchronizationContext
	{
		readonly Queue<Action> _queue = new Queue<Action>();
		int _operations;

		public MainLooper(Thread thread)
		{
			Thread = thread;
		}

		public static MainLooper Instance { get; internal set; }

		public Thread Thread { get; }

		/// <summary>async void methods started on the main thread and not finished yet.</summary>
		public int PendingOperations => Volatile.Read(ref _operations);

		public void Post(Action action)
		{
			lock (_queue)
			{
				_queue.Enqueue(action);
				Monitor.PulseAll(_queue);
			}
		}

		public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Thread.CurrentThread == Thread)
			{
				d(state);
				return;
			}
			using var done = new ManualResetEventSlim();
			Post(() => { try { d(state); } finally { done.Set(); } });
			done.Wait();
		}

		public override SynchronizationContext CreateCopy() => this;

		public override void OperationStarted() => Interlocked.Increment(ref _operations);

		public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

		/// <summary>Runs one queued action, waiting up to waitMs for one; false if none came.</summary>
		public bool RunOne(int waitMs)
		{
			Action action;
			lock (_queue)
			{
				if (_queue.Count == 0 && waitMs > 0)
					Monitor.Wait(_queue, waitMs);
				if (_queue.Count == 0)
					return false;
				action = _queue.Dequeue();
			}
			SynchronizationContext.SetSynchronizationContext(this);
			action();
			return true;
		}
	}

	class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient s_http = new HttpClient();

		public bool IsInvokeRequired => Thread.CurrentThread != MainLooper.Instance.Thread;

		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => MainLooper.Instance.Post(action);

		public Ticker CreateTicker() => new AndroidTicker();

		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

		public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

		public string GetMD5Hash(string input) => GetHash(input);

		// Android's text sizes in dp, as the Forms backend names them.
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) => Color.Default;

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => s_http.GetStreamAsync(uri, cancellationToken);

		public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage();

		// Device.OpenUri: recorded with the Essentials stand-in's opened links, which the host shows.
		public void OpenUriAction(Uri uri) => Xamarin.Essentials.Launcher.Opened.Add(uri.OriginalString);

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => MainLooper.Instance.Post(() =>
			{
				if (!callback())
					timer.Dispose();
				else
					timer.Change(interval, Timeout.InfiniteTimeSpan);
			}), null, interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication() => PlatformState.Quit();

		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
	}

	// Animations are off on this screen, as with the phone's "remove animations" setting: each finishes at once.
	class AndroidTicker : Ticker
	{
		public override bool SystemEnabled => false;

		protected override void EnableTimer() { }

		protected override void DisableTimer() { }
	}

	class AndroidDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(1080, 2400);

		public override Size ScaledScreenSize => new Size(360, 800);

		public override double ScalingFactor => 3;
	}

	class SystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}

	/// <summary>The app's isolated storage (the image cache of UriImageSource): a folder under the data folder.</summary>
	class FolderStorage : IIsolatedStorageFile
	{
		static string Full(string path) => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "IsolatedStorage", path);

		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTime(Full(path)));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
	}
}

// Stand-in for BarcodeScanner.XF (GoogleVisionBarCodeScanner): CameraView, the live camera that
// reads barcodes. The host shows the camera a code with CameraView.Show: every camera view on a
// page that is in the app raises OnDetected with it. The torch is only held.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace GoogleVisionBarCodeScanner
{
	public class BarcodeResult
	{
		public string DisplayValue { get; set; }
	}

	public class OnDetectedEventArg : EventArgs
	{
		public List<BarcodeResult> BarcodeResults { get; set; }
	}

	public class CameraView : View
	{
		private static readonly List<WeakReference<CameraView>> Views = new List<WeakReference<CameraView>>();

		public CameraView()
		{
			lock (Views)
				Views.Add(new WeakReference<CameraView>(this));
		}

		public bool DefaultTorchOn { get; set; }

		public event EventHandler<OnDetectedEventArg> OnDetected;

		/// <summary>
		/// Host side: the camera sees barcode value. Returns whether a camera view was there to
		/// read it.
		/// </summary>
		public static bool Show(string value)
		{
			List<CameraView> live;
			lock (Views)
			{
				Views.RemoveAll(r => !r.TryGetTarget(out _));
				live = Views.Select(r => r.TryGetTarget(out var v) ? v : null).Where(v => v != null && v.IsShowing()).ToList();
			}
			foreach (var view in live)
				view.OnDetected?.Invoke(view, new OnDetectedEventArg { BarcodeResults = new List<BarcodeResult> { new BarcodeResult { DisplayValue = value } } });
			return live.Count > 0;
		}

		/// <summary>On a page that is in the app: its chain of parents reaches the Application.</summary>
		private bool IsShowing()
		{
			Element element = this;
			while (element.Parent != null)
				element = element.Parent;
			return element is Application;
		}
	}
}

namespace GoogleVisionBarCodeScanner.Droid
{
	public static class RendererInitializer
	{
		/// <summary>Android start-up call; the camera needs no renderer here.</summary>
		public static void Init()
		{
		}
	}
}

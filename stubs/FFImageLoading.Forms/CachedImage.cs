// Stand-in for Xamarin.FFImageLoading.Forms (FFImageLoading.Forms): CachedImage, here a Forms
// Image, so it holds its Source and Aspect. Images are neither downloaded, cached nor drawn.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	public class CachedImage : Image
	{
		public bool DownsampleToViewSize { get; set; }
		public bool FadeAnimationEnabled { get; set; }
	}
}

namespace FFImageLoading.Forms.Platform
{
	public static class CachedImageRenderer
	{
		/// <summary>Android start-up call; images are not drawn, so there is no renderer to set up.</summary>
		public static void Init(bool? enableFastRenderer)
		{
		}
	}
}

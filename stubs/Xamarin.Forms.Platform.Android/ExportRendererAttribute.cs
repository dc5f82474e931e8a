// Stand-in of Xamarin.Forms.ExportRendererAttribute from the Android backend of Xamarin.Forms
// (Xamarin.Forms.Platform.Android): the app's [assembly: ExportRenderer(typeof(control), typeof(renderer))]
// registrations; the core's HandlerAttribute keeps the two types.
using System;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

using IlRifiutologo;
using IlRifiutologo.Droid;
using Xamarin.Forms;

// The Android implementations the shared code gets through DependencyService, and the renderers
// of the shared controls.
[assembly: Dependency(typeof(Logger))]
[assembly: Dependency(typeof(CheckNfc))]
[assembly: Dependency(typeof(AndroidSettings))]
[assembly: ExportRenderer(typeof(BorderlessButton), typeof(BorderlessButtonCustomRenderer))]
[assembly: ExportRenderer(typeof(HyperLinkLabel), typeof(HyperLinkLabelRenderer))]
[assembly: ExportRenderer(typeof(NotUnderlinedEntry), typeof(NotUnderlinedEntryRenderer))]
[assembly: ExportRenderer(typeof(RoundedBoxView), typeof(RoundedBoxViewRenderer))]

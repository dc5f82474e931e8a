// Stand-in for Xam.Plugin.HtmlLabel (LabelHtml.Forms.Plugin.Abstractions): HtmlLabel, a Label whose
// Text is HTML. The label shows that text without its tags: line breaks and paragraph ends become
// new lines, other tags are dropped and entities decoded. Links are not followed.
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
	public class HtmlLabel : Label
	{
		/// <summary>The HTML; the Label's own Text gets the plain text made from it.</summary>
		public static new readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(HtmlLabel), null,
			propertyChanged: (b, o, n) => ((Label)b).Text = n == null ? null : WebUtility.HtmlDecode(
				Regex.Replace(Regex.Replace((string)n, @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "")).Trim());

		public new string Text
		{
			get => (string)GetValue(TextProperty);
			set => SetValue(TextProperty, value);
		}

		public bool AndroidLegacyMode { get; set; }
		public Color LinkColor { get; set; }
	}
}

namespace LabelHtml.Forms.Plugin.Droid
{
	public static class HtmlLabelRenderer
	{
		/// <summary>Android start-up call; the label turns its HTML into text itself.</summary>
		public static void Initialize()
		{
		}
	}
}

// Stand-in for Plugin.NFC: the phone's NFC reader/writer. The stand-in phone has NFC, switched on,
// able to write tags. Listening and publishing are real states; a tag comes near the phone only
// when the host presents one (CrossNFC.PresentTag): while the app listens or publishes,
// OnTagDiscovered fires with it, PublishMessage writes the records onto it and fires
// OnMessagePublished, and the host gets back what the tag then holds.
using System;

namespace Plugin.NFC
{
	public enum NFCNdefTypeFormat
	{
		Empty,
		Mime,
	}

	public class NFCNdefRecord
	{
		public NFCNdefTypeFormat TypeFormat { get; set; }
		public string MimeType { get; set; }
		public byte[] Payload { get; set; }
	}

	public interface ITagInfo
	{
		/// <summary>The records to write; PublishMessage puts them on the tag.</summary>
		NFCNdefRecord[] Records { get; set; }
	}

	public delegate void NdefMessagePublishedEventHandler(ITagInfo tagInfo);
	public delegate void TagDiscoveredEventHandler(ITagInfo tagInfo, bool format);
	public delegate void OnNfcStatusChangedEventHandler(bool isEnabled);
	public delegate void TagListeningStatusChangedEventHandler(bool isListening);

	public static class CrossNFC
	{
		public static bool Legacy { get; set; } = true;

		public static bool IsSupported => true;

		public static NFCImplementation Current { get; } = new NFCImplementation();

		// The Android activity's hooks. Tags reach the stand-in through PresentTag, not through
		// intents, so they have nothing to do.
		public static void Init(Android.App.Activity activity)
		{
		}

		public static void OnResume()
		{
		}

		public static void OnNewIntent(Android.Content.Intent intent)
		{
		}

		/// <summary>
		/// Host side: a blank tag comes near the phone. Returns the records the app wrote onto it,
		/// or null when the app was neither listening nor publishing, or wrote nothing.
		/// </summary>
		public static NFCNdefRecord[] PresentTag()
		{
			var tag = new TagInfo();
			Current.Discover(tag);
			return tag.Written;
		}

		private class TagInfo : ITagInfo
		{
			public NFCNdefRecord[] Records { get; set; }
			public NFCNdefRecord[] Written { get; set; }
		}

		public class NFCImplementation
		{
			private bool _listening, _publishing, _format;

			public bool IsAvailable => true;
			public bool IsEnabled => true;
			public bool IsWritingTagSupported => true;

			public event NdefMessagePublishedEventHandler OnMessagePublished;
			public event TagDiscoveredEventHandler OnTagDiscovered;
#pragma warning disable CS0067 // NFC stays switched on: its status never changes
			public event OnNfcStatusChangedEventHandler OnNfcStatusChanged;
#pragma warning restore CS0067
			public event TagListeningStatusChangedEventHandler OnTagListeningStatusChanged;

			public void StartListening()
			{
				_listening = true;
				OnTagListeningStatusChanged?.Invoke(true);
			}

			public void StopListening()
			{
				_listening = false;
				OnTagListeningStatusChanged?.Invoke(false);
			}

			/// <summary>clearMessage is passed on as the format flag of the next tags discovered.</summary>
			public void StartPublishing(bool clearMessage = false)
			{
				_publishing = true;
				_format = clearMessage;
			}

			public void StopPublishing() => _publishing = false;

			public void PublishMessage(ITagInfo tagInfo, bool makeReadOnly = false)
			{
				if (!(tagInfo is TagInfo tag))
					throw new InvalidOperationException("No tag is near the phone.");
				tag.Written = tagInfo.Records;
				OnMessagePublished?.Invoke(tagInfo);
			}

			internal void Discover(ITagInfo tag)
			{
				if (_listening || _publishing)
					OnTagDiscovered?.Invoke(tag, _format);
			}
		}
	}
}

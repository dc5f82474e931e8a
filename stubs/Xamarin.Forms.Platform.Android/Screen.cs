// Stand-in of the phone's screen under the Android backend of Xamarin.Forms (Xamarin.Forms.Platform.Android):
// shows the page on top as text and acts on it as a user's finger would (show, tap, type, pick, switch,
// answer, back). The host (launcher, tests) drives it; each command pumps the main thread until the
// app's work has settled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Xamarin.Forms.Platform.Android
{
	public class Screen
	{
		// One rendered line: what it shows, the element behind it, the names a field goes by, the tap it takes.
		class Target
		{
			public string Text;
			public Element Element;
			public List<string> Names = new List<string>();
			public Action Tap;
		}

		static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> s_itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

		readonly List<Target> _targets = new List<Target>();
		readonly Dictionary<Element, Action> _rows = new Dictionary<Element, Action>();
		StringBuilder _text;
		string _lastLabel;
		int _errorsShown;
		// Pickers the page may open with Focus() (on Android, the picker's dialog), and the one open now.
		readonly HashSet<Picker> _focusable = new HashSet<Picker>();
		Picker _openPicker;

		/// <summary>The back button; the activity sets it to its own OnBackPressed.</summary>
		public static Action BackButton { get; set; }

		/// <summary>The page on top (a popup, else a modal page, else the current page of the main page).</summary>
		public Page TopPage => PlatformState.TopChain().LastOrDefault();

		/// <summary>Runs one command line and returns the screen after it.</summary>
		public string Execute(string line)
		{
			List<string> words = Split(line);
			if (words.Count == 0)
				return Render();
			string command = words[0].ToLowerInvariant();
			words.RemoveAt(0);
			Settle();
			Render();
			string message = null;
			// An alert on screen takes the touch until it is answered.
			if (PlatformState.CurrentDialog != null && (command == "tap" || command == "type" || command == "pick" || command == "switch"))
				return "answer the alert first\n" + Render();
			try
			{
				switch (command)
				{
					case "show": break;
					case "tap": message = Tap(string.Join(" ", words)); break;
					case "type": message = Field(words, 1, (t, v) => SetText(t.Element, v)); break;
					case "pick":
						message = Field(words, 1, (t, v) => Pick(t.Element, v));
						if (message == null)
							_openPicker = null;
						break;
					case "switch":
						if (words.Count < 2 || (words[^1] != "on" && words[^1] != "off"))
							return "usage: switch FIELD on|off";
						bool on = words[^1] == "on";
						words.RemoveAt(words.Count - 1);
						words.Add("x");
						message = Field(words, 1, (t, v) => SetChecked(t.Element, on));
						break;
					case "answer": message = Answer(string.Join(" ", words)); break;
					case "back":
						if (_openPicker != null)
							_openPicker = null;
						else if (BackButton != null)
							BackButton();
						else if (!PlatformState.HandleBack())
							PlatformState.Closed = true;
						break;
					default: return "unknown command: " + command;
				}
			}
			catch (Exception ex)
			{
				PlatformState.Report(ex);
			}
			Settle();
			string screen = Render();
			return message == null ? screen : message + "\n" + screen;
		}

		/// <summary>Pumps the main thread until the queue is idle, no request is in flight and the app's handlers are done (or wait on the user).</summary>
		public void Settle()
		{
			MainLooper looper = MainLooper.Instance;
			var clock = Stopwatch.StartNew();
			long last = 0;
			while (clock.ElapsedMilliseconds < 30000)
			{
				bool ran;
				try
				{
					ran = looper.RunOne(10) | PlatformState.UpdateShown();
				}
				catch (Exception ex)
				{
					PlatformState.Report(ex);
					ran = true;
				}
				if (ran || HttpWatch.InFlight > 0)
				{
					last = clock.ElapsedMilliseconds;
					continue;
				}
				int quiet = looper.PendingOperations <= 0 ? 100 : PlatformState.CurrentDialog != null ? 300 : 1500;
				if (clock.ElapsedMilliseconds - last >= quiet)
					break;
			}
		}

		/// <summary>The screen as text: errors, a dialog on screen, then the page on top.</summary>
		public string Render()
		{
			_targets.Clear();
			_rows.Clear();
			_text = new StringBuilder();
			_lastLabel = null;
			for (; _errorsShown < PlatformState.Errors.Count; _errorsShown++)
				Line("! error: " + PlatformState.Errors[_errorsShown].GetType().Name + ": " + PlatformState.Errors[_errorsShown].Message, null);
			if (PlatformState.Closed)
			{
				Line("(the app is closed)", null);
				return _text.ToString();
			}
			Dialog dialog = PlatformState.CurrentDialog;
			if (dialog != null)
			{
				string title = dialog.Alert != null ? dialog.Alert.Title : dialog.Sheet.Title;
				string body = dialog.Alert?.Message;
				Line(dialog.Alert != null ? "** alert **" : "** action sheet **", null);
				if (!string.IsNullOrEmpty(title))
					Line(title, null);
				if (!string.IsNullOrEmpty(body))
					Line(body, null);
				Line(string.Join(" ", dialog.Buttons.Select(b => "(" + b + ")")), null);
				Line("", null);
			}
			List<Page> chain = PlatformState.TopChain();
			if (chain.Count == 0)
				return _text.ToString();
			Page top = chain[^1];
			Hook(top);
			if (_openPicker != null && _openPicker.Parent != null)
			{
				Line("** picker **", null);
				Input(_openPicker, _openPicker.Title, Choice(_openPicker.SelectedIndex >= 0 ? _openPicker.Items[_openPicker.SelectedIndex] : null, _openPicker.Items));
				Line("", null);
			}
			string heading = chain.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t));
			Line("== " + top.GetType().Name + (heading != null ? ": " + heading : "") + " ==", null);
			var bar = new List<string>();
			foreach (Page page in chain)
			{
				if (page is FlyoutPage flyout && !flyout.IsPresented)
					bar.Add(AddTarget("menu", flyout, () => flyout.IsPresented = true));
				foreach (ToolbarItem item in page.ToolbarItems)
					bar.Add(AddTarget(item.Text ?? item.IconImageSource?.ToString(), item, () => ((IMenuItemController)item).Activate()));
			}
			if (bar.Count > 0)
				Line("toolbar: " + string.Join(" ", bar.Select(b => "[" + b + "]")), null);
			foreach (TabbedPage tabs in chain.OfType<TabbedPage>())
			{
				var names = tabs.Children.Select(tab => AddTarget(FirstText(tab.Title, AutomationProperties.GetName(tab), Source(tab.IconImageSource), tab.GetType().Name), tab, () => tabs.CurrentPage = tab)).ToList();
				Line("tabs: " + string.Join(" ", tabs.Children.Select((tab, i) => tab == tabs.CurrentPage ? "*" + names[i] + "*" : "[" + names[i] + "]")), null);
			}
			Show(top);
			return _text.ToString();
		}

		// ---- rendering ----

		// A picker that the page focuses opens, even when hidden, as Android opens its dialog.
		void Hook(Element element)
		{
			if (element is Picker picker && _focusable.Add(picker))
				picker.FocusChangeRequested += (sender, e) =>
				{
					e.Result = true;
					_openPicker = e.Focus ? picker : null;
				};
			foreach (Element child in element.LogicalChildren)
				Hook(child);
		}

		void Line(string text, Element element)
		{
			_text.Append(text).Append('\n');
		}

		string AddTarget(string text, Element element, Action tap)
		{
			_targets.Add(new Target { Text = text ?? "", Element = element, Tap = tap });
			return text;
		}

		void Show(object content)
		{
			if (content is string s)
				Text(s, null);
			else if (content is Element e)
				Show(e);
		}

		void Show(Element element)
		{
			if (element == null || (element is VisualElement ve && !ve.IsVisible))
				return;
			switch (element)
			{
				case ContentPage page: Show(page.Content); return;
				case Label label: ShowLabel(label); return;
				case Button button: Text("[" + FirstText(button.Text, AutomationProperties.GetName(button), Source(button.ImageSource)) + "]", button); return;
				case ImageButton imageButton: Text("[" + FirstText(AutomationProperties.GetName(imageButton), Source(imageButton.Source)) + "]", imageButton); return;
				// A password shows one asterisk per character, so a 6-character password shows as
				// "******".
				case Entry entry: Input(entry, entry.Placeholder, entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text); return;
				case Editor editor: Input(editor, editor.Placeholder, editor.Text); return;
				case SearchBar search: Input(search, search.Placeholder, search.Text); return;
				case Switch toggle: Input(toggle, null, toggle.IsToggled ? "(on)" : "(off)"); return;
				case CheckBox check: Input(check, null, check.IsChecked ? "[x]" : "[ ]"); return;
				case Picker picker: Input(picker, picker.Title, Choice(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null, picker.Items)); return;
				// The date always shows as dd/MM/yyyy, for example 05/03/2024, and
				// DatePicker.Format is ignored; the Android backend formats by Format, whose
				// default is "d". Pick accepts this form, d/M/yyyy or yyyy-MM-dd.
				case DatePicker date: Input(date, null, date.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)); return;
				// TimePicker.Format is ignored here and the time shows as hours and minutes from
				// 00 to 23, for example 14:05; the Android backend formats by Format, whose
				// default is "t".
				case TimePicker time: Input(time, null, time.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture)); return;
				case Image image: ShowImage(image, image.Source); return;
				case ActivityIndicator busy: if (busy.IsRunning) Line("(loading...)", busy); return;
				case WebView web: Line("<web " + Source(web.Source) + ">", web); return;
				case ListView list: ShowList(list); return;
				case CarouselView carousel: ShowCarousel(carousel); return;
				case ItemsView items: ShowItems(items); return;
				case BoxView _: return;
			}
			if (ShowCustom(element))
				return;
			IEnumerable<Element> children = element.LogicalChildren;
			if (element is Grid)
				children = children.OrderBy(c => Grid.GetRow(c)).ThenBy(c => Grid.GetColumn(c));
			foreach (Element child in children.ToList())
				Show(child);
		}

		void ShowLabel(Label label)
		{
			string text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
			// HTML text is flattened: a <br> or </p> becomes a line break, other tags are dropped
			// and entities are decoded, for example "<b>a&amp;b</b><br>c" gives "a&b", then "c".
			// The Android backend lays HTML out with its formatting.
			if (label.TextType == TextType.Html || label.GetType().Name.Contains("Html"))
				text = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(text ?? "", @"<br\s*/?>|</p>", "\n"), "<[^>]+>", ""));
			if (string.IsNullOrWhiteSpace(text))
				return;
			Text(text.Trim(), label);
			if (label.FormattedText != null)
				foreach (Span span in label.FormattedText.Spans.Where(s => s.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
					_targets.Add(new Target { Text = span.Text ?? "", Element = label, Tap = () => span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(label)) });
		}

		void ShowImage(View view, ImageSource source)
		{
			string name = FirstText(AutomationProperties.GetName(view), Source(source));
			if (name == null)
				return;
			Action tap = TapOf(view, false);
			string text = tap != null ? "[img " + name + "]" : "<img " + name + ">";
			Target target = Add(text, view, tap);
			target.Names.Add(name);
		}

		// Controls of other libraries: a picker-like one (DataSource/ItemsSource and SelectedItem), a map (Pins),
		// a check box (IsChecked), an image (Source), a button or text (Text, Command); else their children.
		bool ShowCustom(Element element)
		{
			Type type = element.GetType();
			if (element is Layout || type.Namespace == "Xamarin.Forms")
				return false;
			object source = Get(element, "DataSource") ?? Get(element, "ItemsSource");
			PropertyInfo checkedProperty = type.GetProperty("IsChecked");
			string text = Get(element, "Text") as string;
			if (source is IEnumerable items && !(source is string) && type.GetProperty("SelectedItem") != null)
			{
				string display = Get(element, "DisplayMemberPath") as string;
				List<string> names = items.Cast<object>().Select(i => Display(i, display)).ToList();
				object selected = Get(element, "SelectedItem");
				Input(element, FirstText(Get(element, "Watermark") as string, Get(element, "Placeholder") as string), Choice(selected == null ? text : Display(selected, display), names));
				return true;
			}
			if (Get(element, "Pins") is IEnumerable pins)
			{
				// A map: its pins, each a tap on the map at the pin's position; a pin that can raise its
				// selection (the app's CustomPin, whose map renderer the first commit lacks) raises it instead.
				Line("<map>", element);
				MethodInfo click = type.GetMethod("SendMapClicked");
				foreach (object pin in pins.Cast<object>().ToList())
				{
					string address = Get(pin, "Address") as string;
					MethodInfo select = pin.GetType().GetMethod("RaiseSelectedPinEvent");
					Add("pin " + Get(pin, "Label") + (string.IsNullOrEmpty(address) ? "" : " - " + address), element,
						select != null ? () => select.Invoke(pin, null) : click == null ? null : () => click.Invoke(element, new[] { Get(pin, "Position") }));
				}
				return true;
			}
			if (checkedProperty != null)
			{
				bool on = Equals(checkedProperty.GetValue(element), true);
				Input(element, null, (on ? "[x]" : "[ ]") + (string.IsNullOrEmpty(text) ? "" : " " + text));
				return true;
			}
			if (Get(element, "Source") is ImageSource imageSource && element is View view)
			{
				ShowImage(view, imageSource);
				return true;
			}
			if (text != null && !(element is Layout) && (type.GetProperty("Content") == null))
			{
				if (!string.IsNullOrWhiteSpace(text))
					Text(Get(element, "Command") is ICommand ? "[" + text + "]" : text, element);
				return true;
			}
			return false;
		}

		void ShowList(ListView list)
		{
			Show(list.Header);
			var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			if (list.IsGroupingEnabled)
			{
				for (int g = 0; g < templated.Count; g++)
				{
					var group = templated.GetGroup(g);
					ShowCell(group.HeaderContent, null);
					for (int i = 0; i < group.Count; i++)
					{
						int gi = g, ii = i;
						Cell cell = group[i];
						ShowCell(cell, () => list.NotifyRowTapped(gi, ii, cell));
					}
				}
			}
			else
			{
				// Every row is rendered, not only the rows that fit on a real screen. So a row far
				// down a long list can be tapped without scrolling.
				for (int i = 0; i < templated.Count; i++)
				{
					int index = i;
					Cell cell = templated[i];
					ShowCell(cell, () => list.NotifyRowTapped(index, cell));
				}
			}
			Show(list.Footer);
		}

		void ShowCell(Cell cell, Action tap)
		{
			if (cell == null)
				return;
			if (tap != null)
				_rows[cell] = tap;
			switch (cell)
			{
				case ViewCell viewCell: Show(viewCell.View); break;
				case TextCell textCell: Text(textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " - " + textCell.Detail), cell); break;
				case SwitchCell switchCell: Input(switchCell, switchCell.Text, switchCell.On ? "(on)" : "(off)"); break;
				case EntryCell entryCell: Input(entryCell, FirstText(entryCell.Label, entryCell.Placeholder), entryCell.Text); break;
			}
		}

		void ShowCarousel(CarouselView carousel)
		{
			List<object> items = carousel.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
			if (carousel.Position < 0 || carousel.Position >= items.Count)
				return;
			object item = items[carousel.Position];
			if (!Equals(carousel.CurrentItem, item))
				carousel.CurrentItem = item;
			Line("(" + (carousel.Position + 1) + "/" + items.Count + ")", carousel);
			Show(ItemView(carousel, item));
		}

		void ShowItems(ItemsView items)
		{
			var structured = items as StructuredItemsView;
			Show(structured?.Header);
			List<object> list = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
			if (list.Count == 0)
				Show(items.EmptyView);
			// Each item gets a view and a line, with no virtualisation; a selectable view tapped
			// sets SelectedItem to its item.
			foreach (object item in list)
			{
				View view = ItemView(items, item);
				if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
					_rows[view] = () => selectable.SelectedItem = item;
				Show(view);
			}
			Show(structured?.Footer);
		}

		// The view of one item, made once from the item template as the platform's adapter does.
		static View ItemView(ItemsView items, object item)
		{
			// Views are cached per ItemsView for as long as it lives and are keyed by the item, so
			// items that compare equal share one view. A DataTemplateSelector is asked only the
			// first time an item is seen, and views are never recycled for other items, unlike the
			// Android adapter.
			Dictionary<object, View> views = s_itemViews.GetOrCreateValue(items);
			if (views.TryGetValue(item, out View view))
				return view;
			DataTemplate template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
			object content = template?.CreateContent();
			view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
			view.BindingContext = item;
			view.Parent = items;
			views[item] = view;
			return view;
		}

		void Text(string text, Element element)
		{
			Action tap = element == null ? null : TapOf(element, false);
			Add(tap != null && !text.StartsWith("[") ? "[" + text + "]" : text, element, tap);
			_lastLabel = text.Trim('[', ']');
		}

		Target Add(string text, Element element, Action tap)
		{
			bool row = element != null && RowOf(element) != null;
			Line((row ? "- " : "") + text, element);
			var target = new Target { Text = text.Trim('[', ']', '<', '>'), Element = element, Tap = tap ?? (element == null ? null : TapOf(element, true)) };
			_targets.Add(target);
			return target;
		}

		void Input(Element element, string placeholder, string value)
		{
			Target target = Add((placeholder ?? "") + (placeholder != null ? ": " : "") + (value ?? "") + (element is InputView || element is EntryCell ? "_" : ""), element, null);
			foreach (string n in new[] { placeholder, AutomationProperties.GetName(element), element.StyleId, _lastLabel, element.GetType().Name })
				if (!string.IsNullOrEmpty(n))
					target.Names.Add(n);
			if (element is Picker picker)
				target.Names.Add(picker.Title ?? "");
		}

		static string Choice(string selected, IEnumerable<string> items)
		{
			List<string> all = items.ToList();
			// Only the first 30 choices are listed, then "...", for example "a | b | ... | ..."
			// for 40 items. The Android picker dialog lists them all.
			string list = string.Join(" | ", all.Take(30)) + (all.Count > 30 ? " | ..." : "");
			return (selected ?? "-") + " (" + list + ")";
		}

		// ---- acting ----

		Action RowOf(Element element)
		{
			for (Element e = element; e != null && !(e is Page); e = e.Parent)
				if (_rows.TryGetValue(e, out Action tap))
					return tap;
			return null;
		}

		// What a finger on this element does: the nearest button, tap gesture or command above it, else its list row.
		Action TapOf(Element element, bool rows)
		{
			for (Element e = element; e != null && !(e is Page); e = e.Parent)
			{
				if (e is VisualElement ve && !ve.IsEnabled)
					return null;
				switch (e)
				{
					case Button button: return () => button.SendClicked();
					case ImageButton imageButton: return () => imageButton.SendClicked();
				}
				if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
					return () => view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(view));
				if (e.GetType().Namespace != "Xamarin.Forms" && Get(e, "Command") is ICommand command)
				{
					object parameter = Get(e, "CommandParameter");
					return () => { if (command.CanExecute(parameter)) command.Execute(parameter); };
				}
				if (rows && _rows.TryGetValue(e, out Action tap))
					return tap;
			}
			return null;
		}

		string Tap(string text)
		{
			Target target = Find(_targets.Where(t => t.Tap != null), text);
			if (target == null)
				return Find(_targets, text) != null ? "not tappable: " + text : "not on screen: " + text;
			target.Tap();
			return null;
		}

		static Target Find(IEnumerable<Target> targets, string text)
		{
			List<Target> all = targets.ToList();
			return all.FirstOrDefault(t => string.Equals(t.Text.Trim(), text, StringComparison.OrdinalIgnoreCase))
				?? all.FirstOrDefault(t => t.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
		}

		// FIELD is the longest run of leading words that names a field; the rest is the value.
		string Field(List<string> words, int minValueWords, Action<Target, string> act)
		{
			List<Target> fields = _targets.Where(t => t.Names.Count > 0).ToList();
			for (int pass = 0; pass < 2; pass++)
				for (int k = words.Count - minValueWords; k >= 1; k--)
				{
					string name = string.Join(" ", words.Take(k));
					Target target = fields.FirstOrDefault(t => t.Names.Any(n => pass == 0
						? string.Equals(n.Trim(), name, StringComparison.OrdinalIgnoreCase)
						: n.Contains(name, StringComparison.OrdinalIgnoreCase)));
					if (target != null)
					{
						act(target, string.Join(" ", words.Skip(k)));
						return null;
					}
				}
			return "no such field: " + string.Join(" ", words);
		}

		static void SetText(Element element, string value)
		{
			switch (element)
			{
				case InputView input: input.Text = value; break;
				case EntryCell cell: cell.Text = value; break;
				default: element.GetType().GetProperty("Text")?.SetValue(element, value); break;
			}
		}

		static void Pick(Element element, string value)
		{
			switch (element)
			{
				case Picker picker:
					int index = picker.Items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
					if (index < 0)
						index = picker.Items.ToList().FindIndex(i => i.Contains(value, StringComparison.OrdinalIgnoreCase));
					if (index < 0)
						throw new ArgumentException("no item " + value);
					picker.SelectedIndex = index;
					break;
				case DatePicker date:
					date.Date = DateTime.ParseExact(value, new[] { "dd/MM/yyyy", "d/M/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
					break;
				case TimePicker time:
					time.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
					break;
				default:
					var items = ((Get(element, "DataSource") ?? Get(element, "ItemsSource")) as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
					string display = Get(element, "DisplayMemberPath") as string;
					object item = items.FirstOrDefault(i => string.Equals(Display(i, display), value, StringComparison.OrdinalIgnoreCase))
						?? items.FirstOrDefault(i => Display(i, display).Contains(value, StringComparison.OrdinalIgnoreCase));
					if (item == null)
						throw new ArgumentException("no item " + value);
					element.GetType().GetProperty("SelectedItem").SetValue(element, item);
					break;
			}
		}

		static void SetChecked(Element element, bool on)
		{
			switch (element)
			{
				case Switch toggle: toggle.IsToggled = on; break;
				case CheckBox check: check.IsChecked = on; break;
				case SwitchCell cell: cell.On = on; break;
				default: element.GetType().GetProperty("IsChecked").SetValue(element, on); break;
			}
		}

		string Answer(string button)
		{
			Dialog dialog = PlatformState.CurrentDialog;
			if (dialog == null)
				return "no alert on screen";
			string chosen = dialog.Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
			if (chosen == null)
				return "no button " + button + " in the alert";
			PlatformState.Answer(dialog, chosen);
			return null;
		}

		// ---- helpers ----

		static List<string> Split(string line)
		{
			var words = new List<string>();
			foreach (Match m in Regex.Matches(line ?? "", "\"([^\"]*)\"|(\\S+)"))
				words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
			return words;
		}

		static object Get(object target, string property)
		{
			try
			{
				return target.GetType().GetProperty(property)?.GetValue(target);
			}
			catch (AmbiguousMatchException)
			{
				return target.GetType().GetProperties().First(p => p.Name == property).GetValue(target);
			}
		}

		static string Display(object item, string member)
		{
			object value = string.IsNullOrEmpty(member) ? item : Get(item, member);
			return value?.ToString() ?? "";
		}

		static string Source(object source)
		{
			switch (source)
			{
				case null: return null;
				case FileImageSource file: return file.File;
				case UriImageSource uri: return uri.Uri?.ToString();
				case FontImageSource font: return font.Glyph;
				case UrlWebViewSource url: return url.Url;
				case HtmlWebViewSource html: return "html";
				default: return source.GetType().Name;
			}
		}

		static string FirstText(params string[] texts) => texts.FirstOrDefault(t => !string.IsNullOrWhiteSpace(t));
	}
}

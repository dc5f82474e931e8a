/*
 * Builds the row views for the list templates of DettaglioStazioneEcologicaPage. Each nested
 * template has a LoadDataTemplate that creates a fresh view tree, and that tree's bindings pick up
 * data from the row's binding context. GiorniApertura rows become a seven-day grid, GiorniChiusura
 * rows become two labels side by side, a Comune item becomes white text inside two nested frames,
 * and product rows come from ProdottoScontatoItemTemplate. The opening-hours template binds by
 * property-name strings built from a day-name table. The closure template attaches typed bindings
 * that read and write through static accessor pairs and watch the source object for changes.
 */
namespace IlRifiutologo {
    using System;
    using System.IO;
    using System.Windows;
    using System.Resources;
    using System.Diagnostics.CodeAnalysis;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class DettaglioStazioneEcologicaPage : Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// One row of the opening-hours list (a GiorniApertura): the period, then a grid of the
        /// seven days with each day's hours.
        /// </summary>
        private sealed partial class AperturaItemTemplate {
            internal object[] parentValues;
            internal DettaglioStazioneEcologicaPage root;

            /// <summary>
            /// Index i maps to grid column i*2 and to NOMI_GIORNI[i]. Both tables must hold seven
            /// entries in the same Monday-first order, or headers and hours drift apart. The loops
            /// below index 0 to 6 and would throw on a shorter table.
            /// </summary>
            static readonly string[] SIGLE_GIORNI = { "LUN", "MAR", "MER", "GIO", "VEN", "SAB", "DOM" };
            /// <summary>
            /// Each entry is a property name on the row's data. The hours label binds to it
            /// directly (for example "Lunedi"), and the header colour binds to it with "Color"
            /// appended ("LunediColor").
            /// </summary>
            static readonly string[] NOMI_GIORNI = { "Lunedi", "Martedi", "Mercoledi", "Giovedi", "Venerdi", "Sabato", "Domenica" };

            /// <summary>
            /// Builds a new tree on every call: a StackLayout holding the description label and,
            /// below it, a framed grid. The bindings here carry only paths, so they resolve against
            /// whatever binding context the row gets later; until then the labels show no bound
            /// text.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Text colour for the description and hours labels; the day headers take their
                // colour from the data instead.
                var coloreTesto = Color.FromHex("#3B4D5E");
                // Colour of the six BoxView dividers between day columns.
                var coloreSeparatore = Color.FromHex("#889DB1");

                var contenitore = new StackLayout();

                var lblDescrizione = new Label
                {
                    FontSize = 16,
                    TextColor = coloreTesto
                };
                // A path binding resolved by name at run time, so renaming DescrizioneApertura on
                // the data class breaks it without a build error.
                lblDescrizione.SetBinding(Label.TextProperty, "DescrizioneApertura");
                contenitore.Children.Add(lblDescrizione);

                // ColumnSpacing adds 2 units between every pair of columns, so each thin divider
                // also gets a gap on either side.
                var griglia = new Grid { ColumnSpacing = 2 };
                // Thirteen columns alternate content and divider. Even indexes 0, 2, …, 12 are
                // Star and share the width equally among the seven days. Odd indexes 1, 3, …, 11
                // are fixed at one unit for the six dividers. So day i sits in column 2i and the
                // divider after it in column 2i+1.
                for (int c = 0; c < 13; c++)
                    griglia.ColumnDefinitions.Add(new ColumnDefinition { Width = (c % 2 == 0) ? GridLength.Star : new GridLength(1) });
                // Row 0 is a fixed 30-unit header strip; row 1 takes the remaining height for the
                // hours text.
                griglia.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
                griglia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // Intestazioni dei giorni e separatori
                for (int i = 0; i < 7; i++)
                {
                    // Centred both as a view within its star column and as text within the label.
                    var lblGiorno = new Label
                    {
                        FontAttributes = FontAttributes.Bold,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        Text = SIGLE_GIORNI[i]
                    };
                    // Only the colour is bound; the text is the fixed abbreviation. For i = 4 the
                    // path is "VenerdiColor", read from the row's data.
                    lblGiorno.SetBinding(Label.TextColorProperty, NOMI_GIORNI[i] + "Color");
                    Grid.SetRow(lblGiorno, 0);
                    // For example, i = 6 ("DOM") lands in column 12, the last star column.
                    Grid.SetColumn(lblGiorno, i * 2);
                    griglia.Children.Add(lblGiorno);

                    // Six dividers for seven days: there is none after the last day, so no column
                    // past 12 is ever needed.
                    if (i < 6)
                    {
                        // The BoxView fills its one-unit column, drawing the divider as a solid
                        // bar.
                        var separatore = new BoxView { Color = coloreSeparatore };
                        // Spanning both rows makes the divider run from the header strip down
                        // through the hours text.
                        Grid.SetRowSpan(separatore, 2);
                        Grid.SetColumn(separatore, i * 2 + 1);
                        griglia.Children.Add(separatore);
                    }
                }

                // Orari dei giorni
                for (int i = 0; i < 7; i++)
                {
                    var lblOrari = new Label
                    {
                        FontSize = 12,
                        HorizontalOptions = LayoutOptions.Center,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = coloreTesto
                    };
                    // Binds to the bare day name, so day i's hours come from the property of that
                    // name, e.g. "Domenica" for i = 6.
                    lblOrari.SetBinding(Label.TextProperty, NOMI_GIORNI[i]);
                    Grid.SetRow(lblOrari, 1);
                    Grid.SetColumn(lblOrari, i * 2);
                    griglia.Children.Add(lblOrari);
                }

                // Thickness(3, 6) puts 3 units left and right and 6 above and below the grid; the
                // transparent border and zero shadow leave only the rounded grey fill.
                var cornice = new Frame
                {
                    Padding = new Thickness(3, 6),
                    BackgroundColor = Color.FromHex("#F1F3F4"),
                    BorderColor = Color.Transparent,
                    CornerRadius = 5,
                    HasShadow = false,
                    Content = griglia
                };
                // Added after the description label, so the framed grid sits below it in the
                // vertical stack.
                contenitore.Children.Add(cornice);

                return contenitore;
            }

            /// <summary>
            /// Getter pattern shared by every Get... accessor below. For a live source it returns
            /// the property's value paired with true. For null it returns the default tuple, whose
            /// flag is false, so "no source" stays distinct from a property that is itself null.
            /// </summary>
            private static (string, bool) GetDescrizioneApertura(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.DescrizioneApertura, true);
            }

            /// <summary>
            /// Setter pattern shared by every Set... accessor below: it writes the value to the
            /// source and does nothing when the source is null.
            /// </summary>
            private static void SetDescrizioneApertura(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.DescrizioneApertura = s;
            }

            /// <summary>
            /// Source pattern shared by every Get...Source accessor. It hands back the data object
            /// itself, the object a typed binding would watch for change notifications on the
            /// paired property name.
            /// </summary>
            private static object GetDescrizioneAperturaSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            /// <summary>
            /// The colour accessors have no setters, so header colours can only flow from data to
            /// view.
            /// </summary>
            private static (global::Xamarin.Forms.Color, bool) GetLunediColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.LunediColor, true);
            }

            private static object GetLunediColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (global::Xamarin.Forms.Color, bool) GetMartediColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.MartediColor, true);
            }

            private static object GetMartediColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (global::Xamarin.Forms.Color, bool) GetMercolediColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.MercolediColor, true);
            }

            private static object GetMercolediColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (global::Xamarin.Forms.Color, bool) GetGiovediColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.GiovediColor, true);
            }

            private static object GetGiovediColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (global::Xamarin.Forms.Color, bool) GetVenerdiColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.VenerdiColor, true);
            }

            private static object GetVenerdiColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (global::Xamarin.Forms.Color, bool) GetSabatoColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.SabatoColor, true);
            }

            private static object GetSabatoColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            /// <summary>
            /// The last colour accessor, matching the "DomenicaColor" path built for i = 6 in the
            /// header loop.
            /// </summary>
            private static (global::Xamarin.Forms.Color, bool) GetDomenicaColor(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((global::Xamarin.Forms.Color, bool));
                else return (e.DomenicaColor, true);
            }

            private static object GetDomenicaColorSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            /// <summary>
            /// Unlike the colour accessors, each day-text getter below has a setter, so these
            /// strings can also be written back to the data.
            /// </summary>
            private static (string, bool) GetLunedi(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Lunedi, true);
            }

            /// <summary>
            /// Writes the Monday text back; a null source leaves nothing changed.
            /// </summary>
            private static void SetLunedi(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Lunedi = s;
            }

            private static object GetLunediSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (string, bool) GetMartedi(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Martedi, true);
            }

            private static void SetMartedi(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Martedi = s;
            }

            private static object GetMartediSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (string, bool) GetMercoledi(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Mercoledi, true);
            }

            private static void SetMercoledi(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Mercoledi = s;
            }

            private static object GetMercolediSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (string, bool) GetGiovedi(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Giovedi, true);
            }

            private static void SetGiovedi(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Giovedi = s;
            }

            private static object GetGiovediSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (string, bool) GetVenerdi(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Venerdi, true);
            }

            private static void SetVenerdi(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Venerdi = s;
            }

            private static object GetVenerdiSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            private static (string, bool) GetSabato(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Sabato, true);
            }

            private static void SetSabato(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Sabato = s;
            }

            private static object GetSabatoSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }

            /// <summary>
            /// The last day-text getter, matching the "Domenica" path bound for i = 6 in the hours
            /// loop.
            /// </summary>
            private static (string, bool) GetDomenica(global::IlRifiutologo.GiorniApertura e)
            {
                if (e == null) return default((string, bool));
                else return (e.Domenica, true);
            }

            private static void SetDomenica(global::IlRifiutologo.GiorniApertura e, string s)
            {
                if (e != null) e.Domenica = s;
            }

            private static object GetDomenicaSource(global::IlRifiutologo.GiorniApertura e)
            {
                return e;
            }
        }

        /// <summary>
        /// Builds one closure row: two labels, both 15 in size, side by side in a horizontal
        /// StackLayout, the first one bold. They show DescrizioneData and DescrizioneChiusura of a
        /// GiorniChiusura through typed bindings backed by the static accessors at the end of this
        /// class.
        /// </summary>
        private sealed class ChiusuraItemTemplate {
            internal object[] parentValues;
            internal DettaglioStazioneEcologicaPage root;
            public ChiusuraItemTemplate() {
            }
            /// <summary>
            /// Every object is created and registered for diagnostics first. The namescope is then
            /// attached to the root StackLayout. Each label then gets its properties and binding
            /// before it is added to the parent, and the tree is returned with no binding context
            /// of its own.
            /// </summary>
            internal object LoadDataTemplate() {
            #pragma warning disable
                var bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                // Records the object against the page's XAML path and a source position so visual
                // diagnostics tooling can map it back; it has no effect on layout or binding.
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindingExtension, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml", System.UriKind.Relative), 307, 53);
                var instance = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml", System.UriKind.Relative), 304, 50);
                var bindingExtension_1 = new global::Xamarin.Forms.Xaml.BindingExtension();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindingExtension_1, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml", System.UriKind.Relative), 311, 53);
                var instance_1 = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance_1, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml", System.UriKind.Relative), 309, 50);
                var instance_2 = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance_2, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml", System.UriKind.Relative), 303, 46);
                // A new NameScope on the root gives every row built from this template its own
                // scope for names.
                var namescope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(instance_2, namescope);
                instance_2.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                // The converters parse the invariant strings "Bold" and "15" the same way XAML
                // attribute text is parsed.
                instance.SetValue(global::Xamarin.Forms.Label.FontAttributesProperty, new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"));
                instance.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("15"));
                bindingExtension.Path = "DescrizioneData";
                // The getter reads DescrizioneData and the setter writes it back. The handler
                // tuple tells the binding to watch the object returned by GetDescrizioneDataSource
                // for changes named "DescrizioneData". Path is set to the same name.
                bindingExtension.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::IlRifiutologo.GiorniChiusura, string>(GetDescrizioneData, SetDescrizioneData, new[] { new System.Tuple<System.Func<global::IlRifiutologo.GiorniChiusura, object>, string>(GetDescrizioneDataSource, "DescrizioneData") });
                // ProvideValue with a null service provider turns the extension into the
                // BindingBase to attach; with TypedBinding set, that is the typed binding built
                // just above.
                var bindingBase = (global::Xamarin.Forms.BindingBase)((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                instance.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                // The Color components are red, green, blue and alpha in the 0–1 range; alpha 1
                // makes the text opaque. The second label uses the same value.
                instance.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.23137255012989044, 0.3019607961177826, 0.3686274588108063, 1));
                instance_2.Children.Add(instance);
                // Only the size is set here, so this label keeps regular weight, unlike the bold
                // date label before it.
                instance_1.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, new global::Xamarin.Forms.FontSizeConverter().ConvertFromInvariantString("15"));
                bindingExtension_1.Path = "DescrizioneChiusura";
                bindingExtension_1.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::IlRifiutologo.GiorniChiusura, string>(GetDescrizioneChiusura, SetDescrizioneChiusura, new[] { new System.Tuple<System.Func<global::IlRifiutologo.GiorniChiusura, object>, string>(GetDescrizioneChiusuraSource, "DescrizioneChiusura") });
                var bindingBase_1 = (global::Xamarin.Forms.BindingBase)((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension_1).ProvideValue(null);
                instance_1.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase_1);
                instance_1.SetValue(global::Xamarin.Forms.Label.TextColorProperty, new global::Xamarin.Forms.Color(0.23137255012989044, 0.3019607961177826, 0.3686274588108063, 1));
                instance_2.Children.Add(instance_1);
                // The returned root is the horizontal StackLayout holding both labels, date first.
                return instance_2;
            #pragma warning restore
            }

            /// <summary>
            /// Reads DescrizioneData; a null row yields (null, false) instead of throwing.
            /// </summary>
            private static (string, bool) GetDescrizioneData(global::IlRifiutologo.GiorniChiusura e)
            {
                if (e == null) return default((string, bool));
                else return (e.DescrizioneData, true);
            }

            /// <summary>
            /// Writes back only for a live row; a null row is ignored.
            /// </summary>
            private static void SetDescrizioneData(global::IlRifiutologo.GiorniChiusura e, string s)
            {
                if (e != null) e.DescrizioneData = s;
            }

            /// <summary>
            /// The returned object is what the binding subscribes to for "DescrizioneData" change
            /// notifications.
            /// </summary>
            private static object GetDescrizioneDataSource(global::IlRifiutologo.GiorniChiusura e)
            {
                return e;
            }

            /// <summary>
            /// Same pattern as GetDescrizioneData, for the closure description text.
            /// </summary>
            private static (string, bool) GetDescrizioneChiusura(global::IlRifiutologo.GiorniChiusura e)
            {
                if (e == null) return default((string, bool));
                else return (e.DescrizioneChiusura, true);
            }

            /// <summary>
            /// Writes the closure description back; a null row leaves nothing changed.
            /// </summary>
            private static void SetDescrizioneChiusura(global::IlRifiutologo.GiorniChiusura e, string s)
            {
                if (e != null) e.DescrizioneChiusura = s;
            }

            /// <summary>
            /// Paired with "DescrizioneChiusura" in the handler tuple, so changes of that property
            /// on this object refresh the second label.
            /// </summary>
            private static object GetDescrizioneChiusuraSource(global::IlRifiutologo.GiorniChiusura e)
            {
                return e;
            }
        }

        /// <summary>
        /// Shows one Comune item as white text in an inner frame with a solid background, nested
        /// inside an outer frame that adds 5 units of padding on every side. Neither frame draws a
        /// shadow.
        /// </summary>
        private sealed class ComuneItemTemplate {
            internal object[] parentValues;
            internal DettaglioStazioneEcologicaPage root;
            public ComuneItemTemplate() {
            }
            internal object LoadDataTemplate() {
            #pragma warning disable
                var bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                // This URI carries an assembly qualifier and is parsed as RelativeOrAbsolute,
                // unlike the plain relative one in the closure template; either way it only labels
                // the diagnostics entry.
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(bindingExtension, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml;assembly=IlRifiutologo", System.UriKind.RelativeOrAbsolute), 363, 72);
                var instance = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml;assembly=IlRifiutologo", System.UriKind.RelativeOrAbsolute), 363, 66);
                var instance_1 = new global::Xamarin.Forms.Frame();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance_1, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml;assembly=IlRifiutologo", System.UriKind.RelativeOrAbsolute), 359, 62);
                var instance_2 = new global::Xamarin.Forms.Frame();
                global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(instance_2, new System.Uri(@"Pages/DettaglioStazioneEcologicaPage.xaml;assembly=IlRifiutologo", System.UriKind.RelativeOrAbsolute), 358, 58);
                // The namescope goes on the outer frame because it is the root of the returned
                // tree.
                var namescope = new global::Xamarin.Forms.Internals.NameScope();
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(instance_2, namescope);
                instance_2.SetValue(global::Xamarin.Forms.Frame.PaddingProperty, new global::Xamarin.Forms.Thickness(5));
                instance_2.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                // The 10-unit inner padding keeps the text away from the edges of the coloured
                // background.
                instance_1.SetValue(global::Xamarin.Forms.Frame.PaddingProperty, new global::Xamarin.Forms.Thickness(10));
                instance_1.SetValue(global::Xamarin.Forms.Frame.BackgroundColorProperty, new global::Xamarin.Forms.Color(0.40392157435417175, 0.6549019813537598, 0.125490203499794, 1));
                instance_1.SetValue(global::Xamarin.Forms.Frame.HasShadowProperty, false);
                // Path "." binds to the binding context itself rather than to one of its
                // properties, so the item object is the label's text source.
                bindingExtension.Path = ".";
                // No TypedBinding is set here, so ProvideValue yields a plain path binding.
                var bindingBase = (global::Xamarin.Forms.BindingBase)((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                instance.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                instance.SetValue(global::Xamarin.Forms.Label.TextColorProperty, Color.White);
                instance_1.SetValue(global::Xamarin.Forms.Frame.ContentProperty, instance);
                // Nesting order: the label goes into the inner frame, the inner frame into the
                // outer one, and the outer frame is returned.
                instance_2.SetValue(global::Xamarin.Forms.Frame.ContentProperty, instance_1);
                return instance_2;
            #pragma warning restore
            }
        }

        private sealed partial class ProdottoItemTemplate {
            internal object[] parentValues;
            internal DettaglioStazioneEcologicaPage root;
            /// <summary>
            /// Nothing is set up here. LoadDataTemplate creates a new ProdottoScontatoItemTemplate
            /// on every call and returns that template's tree, so any change to it also changes
            /// this list's rows.
            /// </summary>
            public ProdottoItemTemplate() {
            }
            // Same row as the discounted list's.
            internal object LoadDataTemplate() => new ProdottoScontatoItemTemplate().LoadDataTemplate();
        }
    }
}

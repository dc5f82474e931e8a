namespace IlRifiutologo.Droid {
	public partial class Resource {
		public partial class Styleable {
			/// <summary>
			/// The private constructor keeps this nested class from being instantiated.
			/// </summary>
			private Styleable() {
			}
		}
		
		public partial class Xml {
			// aapt resource value: 0x7f120000
			public const int aid_list = 2131886080;
			
			// aapt resource value: 0x7f120001
			public const int file_paths = 2131886081;
			
			// aapt resource value: 0x7f120002
			public const int image_share_filepaths = 2131886082;
			
			// aapt resource value: 0x7f120003
			public const int standalone_badge = 2131886083;
			
			// aapt resource value: 0x7f120004
			public const int standalone_badge_gravity_bottom_end = 2131886084;
			
			// aapt resource value: 0x7f120005
			public const int standalone_badge_gravity_bottom_start = 2131886085;
			
			// aapt resource value: 0x7f120006
			public const int standalone_badge_gravity_top_start = 2131886086;
			
			// aapt resource value: 0x7f120007
			public const int standalone_badge_offset = 2131886087;
			
			// aapt resource value: 0x7f120008
			public const int xamarin_essentials_fileprovider_file_paths = 2131886088;
			
			/// <summary>
			/// Runs once before Xml is first used, so the resource ids are updated at runtime
			/// before any of them is read.
			/// </summary>
			static Xml() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			/// <summary>
			/// The private constructor keeps Xml from being instantiated; its members are only
			/// reached as constants.
			/// </summary>
			private Xml() {
			}
		}
		
		public partial class Color {
			// aapt resource value: 0x7f050000
			public const int colorPrimary = 2131034112;
		}
		
		public partial class Drawable {
			// aapt resource value: 0x7f070000
			public const int logo_notifica = 2131165184;
		}
		
		public partial class Layout {
			// aapt resource value: 0x7f0b0000
			public const int Tabbar = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int Toolbar = 2131427329;
		}
		
		public partial class Style {
			// aapt resource value: 0x7f110000
			public const int MainTheme = 2131820544;
		}
	}
}

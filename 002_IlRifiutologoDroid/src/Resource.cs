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
	}
}

#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("AppPacientes.Droid.Resource", IsApplication=true)]

namespace AppPacientes.Droid {
	
	
	/// <summary>Recurso de aplicación que define identificadores constantes.</summary>
	public partial class Resource {
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int ic_stat_appnotification = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int icon_login = 2131230721;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f130000
			public const int log_appName = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int log_tag = 2131951617;
			
			// aapt resource value: 0x7f130002
			public const int notification_channel_description = 2131951618;
			
			// aapt resource value: 0x7f130003
			public const int notification_channel_id = 2131951619;
			
			// aapt resource value: 0x7f130004
			public const int notification_channel_name = 2131951620;
			
			// aapt resource value: 0x7f130005
			public const int preferences_file_key = 2131951621;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Xml {
			
			// aapt resource value: 0x7f120000
			public const int image_share_filepaths = 2131886080;
			
			// aapt resource value: 0x7f120001
			public const int provider_paths = 2131886081;
			
			// aapt resource value: 0x7f120002
			public const int standalone_badge = 2131886082;
			
			// aapt resource value: 0x7f120003
			public const int standalone_badge_gravity_bottom_end = 2131886083;
			
			// aapt resource value: 0x7f120004
			public const int standalone_badge_gravity_bottom_start = 2131886084;
			
			// aapt resource value: 0x7f120005
			public const int standalone_badge_gravity_top_start = 2131886085;
			
			// aapt resource value: 0x7f120006
			public const int standalone_badge_offset = 2131886086;
			
			// aapt resource value: 0x7f120007
			public const int xamarin_essentials_fileprovider_file_paths = 2131886087;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591

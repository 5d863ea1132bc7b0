// Kept by hand here in place of the Resource.designer.cs that aapt generates in a Xamarin.Android
// build: no aapt builds the resources under Resources/, so this class holds their ids. Add an entry
// here for each new layout, view id, animation, drawable or attribute. Drawable popup_image keeps
// 0x7f020099 (2130837657), the number MainView.ShowPopup was first written with.

namespace LorraVik.Droid
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int left_in = 0x7f040000;
			public const int left_out = 0x7f040001;
			public const int right_in = 0x7f040002;
			public const int right_out = 0x7f040003;
			public const int scale_up = 0x7f040004;
		}

		public partial class Attribute
		{
			public const int fontPath = 0x7f010000;
		}

		public partial class Drawable
		{
			public const int popup_image = 0x7f020099;
		}

		public partial class Id
		{
			public const int about = 0x7f0b0000;
			public const int age = 0x7f0b0001;
			public const int anime_fan = 0x7f0b0002;
			public const int anime_song = 0x7f0b0003;
			public const int avatar = 0x7f0b0004;
			public const int btn_add = 0x7f0b0005;
			public const int btn_add_anime = 0x7f0b0006;
			public const int btn_add_character = 0x7f0b0007;
			public const int btn_back = 0x7f0b0008;
			public const int btn_block = 0x7f0b0009;
			public const int btn_cancel = 0x7f0b000a;
			public const int btn_chat = 0x7f0b000b;
			public const int btn_continue = 0x7f0b000c;
			public const int btn_delete = 0x7f0b000d;
			public const int btn_discovery = 0x7f0b000e;
			public const int btn_dislike = 0x7f0b000f;
			public const int btn_edit = 0x7f0b0010;
			public const int btn_edit_age = 0x7f0b0011;
			public const int btn_edit_gender = 0x7f0b0012;
			public const int btn_female = 0x7f0b0013;
			public const int btn_gift = 0x7f0b0014;
			public const int btn_help = 0x7f0b0015;
			public const int btn_join_free = 0x7f0b0016;
			public const int btn_like = 0x7f0b0017;
			public const int btn_login = 0x7f0b0018;
			public const int btn_logout = 0x7f0b0019;
			public const int btn_main_blue = 0x7f0b001a;
			public const int btn_main_gold = 0x7f0b001b;
			public const int btn_main_purple = 0x7f0b001c;
			public const int btn_main_red = 0x7f0b001d;
			public const int btn_main_star = 0x7f0b001e;
			public const int btn_male = 0x7f0b001f;
			public const int btn_message = 0x7f0b0020;
			public const int btn_more_settings = 0x7f0b0021;
			public const int btn_next = 0x7f0b0022;
			public const int btn_other = 0x7f0b0023;
			public const int btn_plus = 0x7f0b0024;
			public const int btn_privacy = 0x7f0b0025;
			public const int btn_profile = 0x7f0b0026;
			public const int btn_replies = 0x7f0b0027;
			public const int btn_report = 0x7f0b0028;
			public const int btn_save = 0x7f0b0029;
			public const int btn_settings = 0x7f0b002a;
			public const int btn_start_trial = 0x7f0b002b;
			public const int btn_support = 0x7f0b002c;
			public const int btn_terms = 0x7f0b002d;
			public const int confirm_password = 0x7f0b002e;
			public const int container = 0x7f0b002f;
			public const int date = 0x7f0b0030;
			public const int dialog_button = 0x7f0b0031;
			public const int dialog_content = 0x7f0b0032;
			public const int dialog_image = 0x7f0b0033;
			public const int dialog_title = 0x7f0b0034;
			public const int distance = 0x7f0b0035;
			public const int distances = 0x7f0b0036;
			public const int email = 0x7f0b0037;
			public const int empty = 0x7f0b0038;
			public const int favorite_anime = 0x7f0b0039;
			public const int favorite_character = 0x7f0b003a;
			public const int gender = 0x7f0b003b;
			public const int genders = 0x7f0b003c;
			public const int gift = 0x7f0b003d;
			public const int hometown = 0x7f0b003e;
			public const int interested_gender = 0x7f0b003f;
			public const int like_animation = 0x7f0b0040;
			public const int like_badge = 0x7f0b0041;
			public const int list = 0x7f0b0042;
			public const int matches_badge = 0x7f0b0043;
			public const int message = 0x7f0b0044;
			public const int name = 0x7f0b0045;
			public const int new_flag = 0x7f0b0046;
			public const int notice = 0x7f0b0047;
			public const int password = 0x7f0b0048;
			public const int photo = 0x7f0b0049;
			public const int race = 0x7f0b004a;
			public const int record_url = 0x7f0b004b;
			public const int religion = 0x7f0b004c;
			public const int swipe_count = 0x7f0b004d;
			public const int text1 = 0x7f0b004e;
			public const int value = 0x7f0b004f;
			public const int your_gender = 0x7f0b0050;
		}

		public partial class Layout
		{
			public const int card = 0x7f030000;
			public const int dialog_chat_settings = 0x7f030001;
			public const int dialog_image_popup = 0x7f030002;
			public const int item_age = 0x7f030003;
			public const int item_avatar = 0x7f030004;
			public const int item_favorite = 0x7f030005;
			public const int item_gift = 0x7f030006;
			public const int item_message = 0x7f030007;
			public const int item_my_match = 0x7f030008;
			public const int item_photo = 0x7f030009;
			public const int item_who_liked_me = 0x7f03000a;
			public const int view_chat = 0x7f03000b;
			public const int view_discovery_settings = 0x7f03000c;
			public const int view_forgot_password = 0x7f03000d;
			public const int view_landing = 0x7f03000e;
			public const int view_main = 0x7f03000f;
			public const int view_my_matches = 0x7f030010;
			public const int view_my_profile = 0x7f030011;
			public const int view_other_gender = 0x7f030012;
			public const int view_send_gift = 0x7f030013;
			public const int view_settings = 0x7f030014;
			public const int view_signin = 0x7f030015;
			public const int view_signup_first = 0x7f030016;
			public const int view_signup_second = 0x7f030017;
			public const int view_splash_screen = 0x7f030018;
			public const int view_user_profile = 0x7f030019;
			public const int view_who_liked_me = 0x7f03001a;
		}
	}
}

#pragma warning disable 1591

namespace TordaVia.Droid {
    
    
    public partial class Resource {
        
        public class Drawable {
            /// <summary>Drawable abc_ab_share_pack_mtrl_alpha.</summary>
            public const int abc_ab_share_pack_mtrl_alpha = 2131230837;
            /// <summary>Drawable abc_action_bar_item_background_material.</summary>
            public const int abc_action_bar_item_background_material = 2131230838;
            /// <summary>Drawable abc_btn_borderless_material.</summary>
            public const int abc_btn_borderless_material = 2131230839;
            /// <summary>Drawable abc_btn_check_material.</summary>
            public const int abc_btn_check_material = 2131230840;
            /// <summary>Drawable abc_btn_check_material_anim.</summary>
            public const int abc_btn_check_material_anim = 2131230841;
            /// <summary>Drawable abc_btn_check_to_on_mtrl_000.</summary>
            public const int abc_btn_check_to_on_mtrl_000 = 2131230842;
            /// <summary>Drawable abc_btn_check_to_on_mtrl_015.</summary>
            public const int abc_btn_check_to_on_mtrl_015 = 2131230843;
            /// <summary>Drawable abc_btn_colored_material.</summary>
            public const int abc_btn_colored_material = 2131230844;
            /// <summary>Drawable abc_btn_default_mtrl_shape.</summary>
            public const int abc_btn_default_mtrl_shape = 2131230845;
            /// <summary>Drawable abc_btn_radio_material.</summary>
            public const int abc_btn_radio_material = 2131230846;
            /// <summary>Drawable abc_btn_radio_material_anim.</summary>
            public const int abc_btn_radio_material_anim = 2131230847;
            /// <summary>Drawable abc_btn_radio_to_on_mtrl_000.</summary>
            public const int abc_btn_radio_to_on_mtrl_000 = 2131230848;
            /// <summary>Drawable abc_btn_radio_to_on_mtrl_015.</summary>
            public const int abc_btn_radio_to_on_mtrl_015 = 2131230849;
            /// <summary>Drawable abc_btn_switch_to_on_mtrl_00001.</summary>
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131230850;
            /// <summary>Drawable abc_btn_switch_to_on_mtrl_00012.</summary>
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131230851;
            /// <summary>Drawable abc_cab_background_internal_bg.</summary>
            public const int abc_cab_background_internal_bg = 2131230852;
            /// <summary>Drawable abc_cab_background_top_material.</summary>
            public const int abc_cab_background_top_material = 2131230853;
            /// <summary>Drawable abc_cab_background_top_mtrl_alpha.</summary>
            public const int abc_cab_background_top_mtrl_alpha = 2131230854;
            /// <summary>Drawable abc_control_background_material.</summary>
            public const int abc_control_background_material = 2131230855;
            /// <summary>Drawable abc_dialog_material_background.</summary>
            public const int abc_dialog_material_background = 2131230856;
            /// <summary>Drawable abc_edit_text_material.</summary>
            public const int abc_edit_text_material = 2131230857;
            /// <summary>Drawable abc_ic_ab_back_material.</summary>
            public const int abc_ic_ab_back_material = 2131230858;
            /// <summary>Drawable abc_ic_arrow_drop_right_black_24dp.</summary>
            public const int abc_ic_arrow_drop_right_black_24dp = 2131230859;
            /// <summary>Drawable abc_ic_clear_material.</summary>
            public const int abc_ic_clear_material = 2131230860;
            /// <summary>Drawable abc_ic_commit_search_api_mtrl_alpha.</summary>
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131230861;
            /// <summary>Drawable abc_ic_go_search_api_material.</summary>
            public const int abc_ic_go_search_api_material = 2131230862;
            /// <summary>Drawable abc_ic_menu_copy_mtrl_am_alpha.</summary>
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131230863;
            /// <summary>Drawable abc_ic_menu_cut_mtrl_alpha.</summary>
            public const int abc_ic_menu_cut_mtrl_alpha = 2131230864;
            /// <summary>Drawable abc_ic_menu_overflow_material.</summary>
            public const int abc_ic_menu_overflow_material = 2131230865;
            /// <summary>Drawable abc_ic_menu_paste_mtrl_am_alpha.</summary>
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131230866;
            /// <summary>Drawable abc_ic_menu_selectall_mtrl_alpha.</summary>
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131230867;
            /// <summary>Drawable abc_ic_menu_share_mtrl_alpha.</summary>
            public const int abc_ic_menu_share_mtrl_alpha = 2131230868;
            /// <summary>Drawable abc_ic_search_api_material.</summary>
            public const int abc_ic_search_api_material = 2131230869;
            /// <summary>Drawable abc_ic_star_black_16dp.</summary>
            public const int abc_ic_star_black_16dp = 2131230870;
            /// <summary>Drawable abc_ic_star_black_36dp.</summary>
            public const int abc_ic_star_black_36dp = 2131230871;
            /// <summary>Drawable abc_ic_star_black_48dp.</summary>
            public const int abc_ic_star_black_48dp = 2131230872;
            /// <summary>Drawable abc_ic_star_half_black_16dp.</summary>
            public const int abc_ic_star_half_black_16dp = 2131230873;
            /// <summary>Drawable abc_ic_star_half_black_36dp.</summary>
            public const int abc_ic_star_half_black_36dp = 2131230874;
            /// <summary>Drawable abc_ic_star_half_black_48dp.</summary>
            public const int abc_ic_star_half_black_48dp = 2131230875;
            /// <summary>Drawable abc_ic_voice_search_api_material.</summary>
            public const int abc_ic_voice_search_api_material = 2131230876;
            /// <summary>Drawable abc_item_background_holo_dark.</summary>
            public const int abc_item_background_holo_dark = 2131230877;
            /// <summary>Drawable abc_item_background_holo_light.</summary>
            public const int abc_item_background_holo_light = 2131230878;
            /// <summary>Drawable abc_list_divider_material.</summary>
            public const int abc_list_divider_material = 2131230879;
            /// <summary>Drawable abc_list_divider_mtrl_alpha.</summary>
            public const int abc_list_divider_mtrl_alpha = 2131230880;
            /// <summary>Drawable abc_list_focused_holo.</summary>
            public const int abc_list_focused_holo = 2131230881;
            /// <summary>Drawable abc_list_longpressed_holo.</summary>
            public const int abc_list_longpressed_holo = 2131230882;
            /// <summary>Drawable abc_list_pressed_holo_dark.</summary>
            public const int abc_list_pressed_holo_dark = 2131230883;
            /// <summary>Drawable abc_list_pressed_holo_light.</summary>
            public const int abc_list_pressed_holo_light = 2131230884;
            /// <summary>Drawable abc_list_selector_background_transition_holo_dark.</summary>
            public const int abc_list_selector_background_transition_holo_dark = 2131230885;
            /// <summary>Drawable abc_list_selector_background_transition_holo_light.</summary>
            public const int abc_list_selector_background_transition_holo_light = 2131230886;
            /// <summary>Drawable abc_list_selector_disabled_holo_dark.</summary>
            public const int abc_list_selector_disabled_holo_dark = 2131230887;
            /// <summary>Drawable abc_list_selector_disabled_holo_light.</summary>
            public const int abc_list_selector_disabled_holo_light = 2131230888;
            /// <summary>Drawable abc_list_selector_holo_dark.</summary>
            public const int abc_list_selector_holo_dark = 2131230889;
            /// <summary>Drawable abc_list_selector_holo_light.</summary>
            public const int abc_list_selector_holo_light = 2131230890;
            /// <summary>Drawable abc_menu_hardkey_panel_mtrl_mult.</summary>
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131230891;
            /// <summary>Drawable abc_popup_background_mtrl_mult.</summary>
            public const int abc_popup_background_mtrl_mult = 2131230892;
            /// <summary>Drawable abc_ratingbar_indicator_material.</summary>
            public const int abc_ratingbar_indicator_material = 2131230893;
            /// <summary>Drawable abc_ratingbar_material.</summary>
            public const int abc_ratingbar_material = 2131230894;
            /// <summary>Drawable abc_ratingbar_small_material.</summary>
            public const int abc_ratingbar_small_material = 2131230895;
            /// <summary>Drawable abc_scrubber_control_off_mtrl_alpha.</summary>
            public const int abc_scrubber_control_off_mtrl_alpha = 2131230896;
            /// <summary>Drawable abc_scrubber_control_to_pressed_mtrl_000.</summary>
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131230897;
            /// <summary>Drawable abc_scrubber_control_to_pressed_mtrl_005.</summary>
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131230898;
            /// <summary>Drawable abc_scrubber_primary_mtrl_alpha.</summary>
            public const int abc_scrubber_primary_mtrl_alpha = 2131230899;
            /// <summary>Drawable abc_scrubber_track_mtrl_alpha.</summary>
            public const int abc_scrubber_track_mtrl_alpha = 2131230900;
            /// <summary>Drawable abc_seekbar_thumb_material.</summary>
            public const int abc_seekbar_thumb_material = 2131230901;
            /// <summary>Drawable abc_seekbar_tick_mark_material.</summary>
            public const int abc_seekbar_tick_mark_material = 2131230902;
            /// <summary>Drawable abc_seekbar_track_material.</summary>
            public const int abc_seekbar_track_material = 2131230903;
            /// <summary>Drawable abc_spinner_mtrl_am_alpha.</summary>
            public const int abc_spinner_mtrl_am_alpha = 2131230904;
            /// <summary>Drawable abc_spinner_textfield_background_material.</summary>
            public const int abc_spinner_textfield_background_material = 2131230905;
            /// <summary>Drawable abc_switch_thumb_material.</summary>
            public const int abc_switch_thumb_material = 2131230906;
            /// <summary>Drawable abc_switch_track_mtrl_alpha.</summary>
            public const int abc_switch_track_mtrl_alpha = 2131230907;
            /// <summary>Drawable abc_tab_indicator_material.</summary>
            public const int abc_tab_indicator_material = 2131230908;
            /// <summary>Drawable abc_tab_indicator_mtrl_alpha.</summary>
            public const int abc_tab_indicator_mtrl_alpha = 2131230909;
            /// <summary>Drawable abc_textfield_activated_mtrl_alpha.</summary>
            public const int abc_textfield_activated_mtrl_alpha = 2131230917;
            /// <summary>Drawable abc_textfield_default_mtrl_alpha.</summary>
            public const int abc_textfield_default_mtrl_alpha = 2131230918;
            /// <summary>Drawable abc_textfield_search_activated_mtrl_alpha.</summary>
            public const int abc_textfield_search_activated_mtrl_alpha = 2131230919;
            /// <summary>Drawable abc_textfield_search_default_mtrl_alpha.</summary>
            public const int abc_textfield_search_default_mtrl_alpha = 2131230920;
            /// <summary>Drawable abc_textfield_search_material.</summary>
            public const int abc_textfield_search_material = 2131230921;
            /// <summary>Drawable abc_text_cursor_material.</summary>
            public const int abc_text_cursor_material = 2131230910;
            /// <summary>Drawable abc_text_select_handle_left_mtrl_dark.</summary>
            public const int abc_text_select_handle_left_mtrl_dark = 2131230911;
            /// <summary>Drawable abc_text_select_handle_left_mtrl_light.</summary>
            public const int abc_text_select_handle_left_mtrl_light = 2131230912;
            /// <summary>Drawable abc_text_select_handle_middle_mtrl_dark.</summary>
            public const int abc_text_select_handle_middle_mtrl_dark = 2131230913;
            /// <summary>Drawable abc_text_select_handle_middle_mtrl_light.</summary>
            public const int abc_text_select_handle_middle_mtrl_light = 2131230914;
            /// <summary>Drawable abc_text_select_handle_right_mtrl_dark.</summary>
            public const int abc_text_select_handle_right_mtrl_dark = 2131230915;
            /// <summary>Drawable abc_text_select_handle_right_mtrl_light.</summary>
            public const int abc_text_select_handle_right_mtrl_light = 2131230916;
            /// <summary>Drawable abc_vector_test.</summary>
            public const int abc_vector_test = 2131230922;
            /// <summary>Drawable account_icon_138984.</summary>
            public const int account_icon_138984 = 2131230923;
            /// <summary>Drawable achievement_person_placeholder.</summary>
            public const int achievement_person_placeholder = 2131230924;
            /// <summary>Drawable airplane_landing_icon_138980.</summary>
            public const int airplane_landing_icon_138980 = 2131230927;
            /// <summary>Drawable air_airasia.</summary>
            public const int air_airasia = 2131230925;
            /// <summary>Drawable air_garudaindonesia.</summary>
            public const int air_garudaindonesia = 2131230926;
            /// <summary>Drawable ata_grass_logo.</summary>
            public const int ata_grass_logo = 2131230928;
            /// <summary>Drawable avatar_circle_blue.</summary>
            public const int avatar_circle_blue = 2131230929;
            /// <summary>Drawable avd_hide_password.</summary>
            public const int avd_hide_password = 2131230930;
            /// <summary>Drawable avd_show_password.</summary>
            public const int avd_show_password = 2131230931;
            /// <summary>Drawable box_substracted.</summary>
            public const int box_substracted = 2131230932;
            /// <summary>Drawable briefcase_check_icon_137847.</summary>
            public const int briefcase_check_icon_137847 = 2131230933;
            /// <summary>Drawable briefcase_edit_icon_137846.</summary>
            public const int briefcase_edit_icon_137846 = 2131230934;
            /// <summary>Drawable briefcase_plus_icon_137844.</summary>
            public const int briefcase_plus_icon_137844 = 2131230935;
            /// <summary>Drawable briefcase_remove_icon_136861.</summary>
            public const int briefcase_remove_icon_136861 = 2131230936;
            /// <summary>Drawable btn_action_photobrowser_overlay.</summary>
            public const int btn_action_photobrowser_overlay = 2131230937;
            /// <summary>Drawable btn_checkbox_checked_mtrl.</summary>
            public const int btn_checkbox_checked_mtrl = 2131230938;
            /// <summary>Drawable btn_checkbox_checked_to_unchecked_mtrl_animation.</summary>
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131230939;
            /// <summary>Drawable btn_checkbox_unchecked_mtrl.</summary>
            public const int btn_checkbox_unchecked_mtrl = 2131230940;
            /// <summary>Drawable btn_checkbox_unchecked_to_checked_mtrl_animation.</summary>
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131230941;
            /// <summary>Drawable btn_radio_off_mtrl.</summary>
            public const int btn_radio_off_mtrl = 2131230942;
            /// <summary>Drawable btn_radio_off_to_on_mtrl_animation.</summary>
            public const int btn_radio_off_to_on_mtrl_animation = 2131230943;
            /// <summary>Drawable btn_radio_on_mtrl.</summary>
            public const int btn_radio_on_mtrl = 2131230944;
            /// <summary>Drawable btn_radio_on_to_off_mtrl_animation.</summary>
            public const int btn_radio_on_to_off_mtrl_animation = 2131230945;
            /// <summary>Drawable calendar_bg_selector.</summary>
            public const int calendar_bg_selector = 2131230946;
            /// <summary>Drawable calendar_text_selector.</summary>
            public const int calendar_text_selector = 2131230947;
            /// <summary>Drawable common_full_open_on_phone.</summary>
            public const int common_full_open_on_phone = 2131230948;
            /// <summary>Drawable common_google_signin_btn_icon_dark.</summary>
            public const int common_google_signin_btn_icon_dark = 2131230949;
            /// <summary>Drawable common_google_signin_btn_icon_dark_focused.</summary>
            public const int common_google_signin_btn_icon_dark_focused = 2131230950;
            /// <summary>Drawable common_google_signin_btn_icon_dark_normal.</summary>
            public const int common_google_signin_btn_icon_dark_normal = 2131230951;
            /// <summary>Drawable common_google_signin_btn_icon_dark_normal_background.</summary>
            public const int common_google_signin_btn_icon_dark_normal_background = 2131230952;
            /// <summary>Drawable common_google_signin_btn_icon_disabled.</summary>
            public const int common_google_signin_btn_icon_disabled = 2131230953;
            /// <summary>Drawable common_google_signin_btn_icon_light.</summary>
            public const int common_google_signin_btn_icon_light = 2131230954;
            /// <summary>Drawable common_google_signin_btn_icon_light_focused.</summary>
            public const int common_google_signin_btn_icon_light_focused = 2131230955;
            /// <summary>Drawable common_google_signin_btn_icon_light_normal.</summary>
            public const int common_google_signin_btn_icon_light_normal = 2131230956;
            /// <summary>Drawable common_google_signin_btn_icon_light_normal_background.</summary>
            public const int common_google_signin_btn_icon_light_normal_background = 2131230957;
            /// <summary>Drawable common_google_signin_btn_text_dark.</summary>
            public const int common_google_signin_btn_text_dark = 2131230958;
            /// <summary>Drawable common_google_signin_btn_text_dark_focused.</summary>
            public const int common_google_signin_btn_text_dark_focused = 2131230959;
            /// <summary>Drawable common_google_signin_btn_text_dark_normal.</summary>
            public const int common_google_signin_btn_text_dark_normal = 2131230960;
            /// <summary>Drawable common_google_signin_btn_text_dark_normal_background.</summary>
            public const int common_google_signin_btn_text_dark_normal_background = 2131230961;
            /// <summary>Drawable common_google_signin_btn_text_disabled.</summary>
            public const int common_google_signin_btn_text_disabled = 2131230962;
            /// <summary>Drawable common_google_signin_btn_text_light.</summary>
            public const int common_google_signin_btn_text_light = 2131230963;
            /// <summary>Drawable common_google_signin_btn_text_light_focused.</summary>
            public const int common_google_signin_btn_text_light_focused = 2131230964;
            /// <summary>Drawable common_google_signin_btn_text_light_normal.</summary>
            public const int common_google_signin_btn_text_light_normal = 2131230965;
            /// <summary>Drawable common_google_signin_btn_text_light_normal_background.</summary>
            public const int common_google_signin_btn_text_light_normal_background = 2131230966;
            /// <summary>Drawable corak_batik.</summary>
            public const int corak_batik = 2131230967;
            /// <summary>Drawable curly_border.</summary>
            public const int curly_border = 2131230968;
            /// <summary>Drawable curly_border_black.</summary>
            public const int curly_border_black = 2131230969;
            /// <summary>Drawable dashed_line_1.</summary>
            public const int dashed_line_1 = 2131230970;
            /// <summary>Drawable dashed_line_2.</summary>
            public const int dashed_line_2 = 2131230971;
            /// <summary>Drawable dashed_line_3.</summary>
            public const int dashed_line_3 = 2131230972;
            /// <summary>Drawable dashed_line_4.</summary>
            public const int dashed_line_4 = 2131230973;
            /// <summary>Drawable dashed_line_5.</summary>
            public const int dashed_line_5 = 2131230974;
            /// <summary>Drawable day_text_color.</summary>
            public const int day_text_color = 2131230975;
            /// <summary>Drawable design_bottom_navigation_item_background.</summary>
            public const int design_bottom_navigation_item_background = 2131230976;
            /// <summary>Drawable design_fab_background.</summary>
            public const int design_fab_background = 2131230977;
            /// <summary>Drawable design_ic_visibility.</summary>
            public const int design_ic_visibility = 2131230978;
            /// <summary>Drawable design_ic_visibility_off.</summary>
            public const int design_ic_visibility_off = 2131230979;
            /// <summary>Drawable design_password_eye.</summary>
            public const int design_password_eye = 2131230980;
            /// <summary>Drawable design_snackbar_background.</summary>
            public const int design_snackbar_background = 2131230981;
            /// <summary>Drawable Down.</summary>
            public const int Down = 2131230982;
            /// <summary>Drawable drawable_ripple.</summary>
            public const int drawable_ripple = 2131230983;
            /// <summary>Drawable drawable_ripple_image.</summary>
            public const int drawable_ripple_image = 2131230984;
            /// <summary>Drawable drawable_ripple_outlined.</summary>
            public const int drawable_ripple_outlined = 2131230985;
            /// <summary>Drawable drawable_ripple_outlined_with_icon.</summary>
            public const int drawable_ripple_outlined_with_icon = 2131230986;
            /// <summary>Drawable drawable_ripple_text.</summary>
            public const int drawable_ripple_text = 2131230987;
            /// <summary>Drawable drawable_ripple_with_icon.</summary>
            public const int drawable_ripple_with_icon = 2131230988;
            /// <summary>Drawable drawable_selector.</summary>
            public const int drawable_selector = 2131230989;
            /// <summary>Drawable drawable_shape.</summary>
            public const int drawable_shape = 2131230990;
            /// <summary>Drawable drawable_shape_text.</summary>
            public const int drawable_shape_text = 2131230991;
            /// <summary>Drawable drawable_shape_with_icon.</summary>
            public const int drawable_shape_with_icon = 2131230992;
            /// <summary>Drawable edge_2.</summary>
            public const int edge_2 = 2131230993;
            /// <summary>Drawable faded_down.</summary>
            public const int faded_down = 2131230994;
            /// <summary>Drawable fingerprint_dialog_error_to_fp.</summary>
            public const int fingerprint_dialog_error_to_fp = 2131230995;
            /// <summary>Drawable fingerprint_dialog_fp_to_error.</summary>
            public const int fingerprint_dialog_fp_to_error = 2131230996;
            /// <summary>Drawable flight_takeoff_airplane_plane_icon_206576.</summary>
            public const int flight_takeoff_airplane_plane_icon_206576 = 2131230997;
            /// <summary>Drawable googleg_disabled_color_18.</summary>
            public const int googleg_disabled_color_18 = 2131230998;
            /// <summary>Drawable googleg_standard_color_18.</summary>
            public const int googleg_standard_color_18 = 2131230999;
            /// <summary>Drawable half_arrow_horizontal1.</summary>
            public const int half_arrow_horizontal1 = 2131231000;
            /// <summary>Drawable half_arrow_horizontal2.</summary>
            public const int half_arrow_horizontal2 = 2131231001;
            /// <summary>Drawable half_arrow_horizontal3.</summary>
            public const int half_arrow_horizontal3 = 2131231002;
            /// <summary>Drawable hotel404.</summary>
            public const int hotel404 = 2131231003;
            /// <summary>Drawable hotel_detail_dummy.</summary>
            public const int hotel_detail_dummy = 2131231004;
            /// <summary>Drawable hotel_item_tile.</summary>
            public const int hotel_item_tile = 2131231005;
            /// <summary>Drawable hotel_placeholder.</summary>
            public const int hotel_placeholder = 2131231006;
            /// <summary>Drawable hotel_room_placeholder.</summary>
            public const int hotel_room_placeholder = 2131231007;
            /// <summary>Drawable icon_alert_circle.</summary>
            public const int icon_alert_circle = 2131231155;
            /// <summary>Drawable icon_check.</summary>
            public const int icon_check = 2131231156;
            /// <summary>Drawable icon_check_fill.</summary>
            public const int icon_check_fill = 2131231157;
            /// <summary>Drawable icon_check_null.</summary>
            public const int icon_check_null = 2131231158;
            /// <summary>Drawable icon_chevrons_up.</summary>
            public const int icon_chevrons_up = 2131231162;
            /// <summary>Drawable icon_chevron_down.</summary>
            public const int icon_chevron_down = 2131231159;
            /// <summary>Drawable icon_chevron_right.</summary>
            public const int icon_chevron_right = 2131231160;
            /// <summary>Drawable icon_chevron_up.</summary>
            public const int icon_chevron_up = 2131231161;
            /// <summary>Drawable icon_clock.</summary>
            public const int icon_clock = 2131231163;
            /// <summary>Drawable icon_filter.</summary>
            public const int icon_filter = 2131231164;
            /// <summary>Drawable icon_lock.</summary>
            public const int icon_lock = 2131231165;
            /// <summary>Drawable icon_plane.</summary>
            public const int icon_plane = 2131231166;
            /// <summary>Drawable icon_repeat.</summary>
            public const int icon_repeat = 2131231167;
            /// <summary>Drawable icon_seat.</summary>
            public const int icon_seat = 2131231168;
            /// <summary>Drawable icon_user.</summary>
            public const int icon_user = 2131231169;
            /// <summary>Drawable icon_x.</summary>
            public const int icon_x = 2131231170;
            /// <summary>Drawable ic_acad_audio.</summary>
            public const int ic_acad_audio = 2131231008;
            /// <summary>Drawable ic_acad_basket.</summary>
            public const int ic_acad_basket = 2131231009;
            /// <summary>Drawable ic_acad_bd_content.</summary>
            public const int ic_acad_bd_content = 2131231010;
            /// <summary>Drawable ic_acad_bd_info.</summary>
            public const int ic_acad_bd_info = 2131231011;
            /// <summary>Drawable ic_acad_calendar.</summary>
            public const int ic_acad_calendar = 2131231012;
            /// <summary>Drawable ic_acad_person.</summary>
            public const int ic_acad_person = 2131231013;
            /// <summary>Drawable ic_acad_quote.</summary>
            public const int ic_acad_quote = 2131231014;
            /// <summary>Drawable ic_acad_video.</summary>
            public const int ic_acad_video = 2131231015;
            /// <summary>Drawable ic_anchor.</summary>
            public const int ic_anchor = 2131231016;
            /// <summary>Drawable ic_arrow_down_24dp.</summary>
            public const int ic_arrow_down_24dp = 2131231017;
            /// <summary>Drawable ic_arrow_upgrade.</summary>
            public const int ic_arrow_upgrade = 2131231018;
            /// <summary>Drawable ic_asociate.</summary>
            public const int ic_asociate = 2131231019;
            /// <summary>Drawable ic_asociate1.</summary>
            public const int ic_asociate1 = 2131231020;
            /// <summary>Drawable ic_associate.</summary>
            public const int ic_associate = 2131231021;
            /// <summary>Drawable ic_associate_award.</summary>
            public const int ic_associate_award = 2131231022;
            /// <summary>Drawable ic_associate_bonus.</summary>
            public const int ic_associate_bonus = 2131231023;
            /// <summary>Drawable ic_associate_book.</summary>
            public const int ic_associate_book = 2131231024;
            /// <summary>Drawable ic_associate_genealogy.</summary>
            public const int ic_associate_genealogy = 2131231025;
            /// <summary>Drawable ic_associate_point.</summary>
            public const int ic_associate_point = 2131231026;
            /// <summary>Drawable ic_associate_referals.</summary>
            public const int ic_associate_referals = 2131231027;
            /// <summary>Drawable ic_avatar_female.</summary>
            public const int ic_avatar_female = 2131231028;
            /// <summary>Drawable ic_avatar_male.</summary>
            public const int ic_avatar_male = 2131231029;
            /// <summary>Drawable ic_badge_1.</summary>
            public const int ic_badge_1 = 2131231030;
            /// <summary>Drawable ic_badge_abs.</summary>
            public const int ic_badge_abs = 2131231031;
            /// <summary>Drawable ic_badge_sd.</summary>
            public const int ic_badge_sd = 2131231032;
            /// <summary>Drawable ic_balik.</summary>
            public const int ic_balik = 2131231033;
            /// <summary>Drawable ic_bed_type.</summary>
            public const int ic_bed_type = 2131231034;
            /// <summary>Drawable ic_berangkat.</summary>
            public const int ic_berangkat = 2131231035;
            /// <summary>Drawable ic_bill_history.</summary>
            public const int ic_bill_history = 2131231036;
            /// <summary>Drawable ic_bill_paper.</summary>
            public const int ic_bill_paper = 2131231037;
            /// <summary>Drawable ic_book.</summary>
            public const int ic_book = 2131231038;
            /// <summary>Drawable ic_briefcase.</summary>
            public const int ic_briefcase = 2131231039;
            /// <summary>Drawable ic_browser_back.</summary>
            public const int ic_browser_back = 2131231040;
            /// <summary>Drawable ic_browser_reload.</summary>
            public const int ic_browser_reload = 2131231041;
            /// <summary>Drawable ic_call_center.</summary>
            public const int ic_call_center = 2131231042;
            /// <summary>Drawable ic_camera.</summary>
            public const int ic_camera = 2131231043;
            /// <summary>Drawable ic_cart.</summary>
            public const int ic_cart = 2131231044;
            /// <summary>Drawable ic_cart_empty.</summary>
            public const int ic_cart_empty = 2131231045;
            /// <summary>Drawable ic_cboacad.</summary>
            public const int ic_cboacad = 2131231047;
            /// <summary>Drawable ic_brabevio_gathring.</summary>
            public const int ic_brabevio_gathring = 2131231046;
            /// <summary>Drawable ic_circle_connecting1.</summary>
            public const int ic_circle_connecting1 = 2131231048;
            /// <summary>Drawable ic_click.</summary>
            public const int ic_click = 2131231049;
            /// <summary>Drawable ic_clipboard.</summary>
            public const int ic_clipboard = 2131231050;
            /// <summary>Drawable ic_clock_black_24dp.</summary>
            public const int ic_clock_black_24dp = 2131231051;
            /// <summary>Drawable ic_comment.</summary>
            public const int ic_comment = 2131231052;
            /// <summary>Drawable ic_copy.</summary>
            public const int ic_copy = 2131231053;
            /// <summary>Drawable ic_cs_call.</summary>
            public const int ic_cs_call = 2131231054;
            /// <summary>Drawable ic_cs_mail.</summary>
            public const int ic_cs_mail = 2131231055;
            /// <summary>Drawable ic_cs_wa.</summary>
            public const int ic_cs_wa = 2131231056;
            /// <summary>Drawable ic_cs_web.</summary>
            public const int ic_cs_web = 2131231057;
            /// <summary>Drawable ic_deposite.</summary>
            public const int ic_deposite = 2131231058;
            /// <summary>Drawable ic_door.</summary>
            public const int ic_door = 2131231059;
            /// <summary>Drawable ic_edit.</summary>
            public const int ic_edit = 2131231060;
            /// <summary>Drawable ic_ekit.</summary>
            public const int ic_ekit = 2131231061;
            /// <summary>Drawable ic_errorstatus.</summary>
            public const int ic_errorstatus = 2131231062;
            /// <summary>Drawable ic_eye.</summary>
            public const int ic_eye = 2131231063;
            /// <summary>Drawable ic_eye_off.</summary>
            public const int ic_eye_off = 2131231064;
            /// <summary>Drawable ic_faselitas_24fd.</summary>
            public const int ic_faselitas_24fd = 2131231065;
            /// <summary>Drawable ic_faselitas_ac.</summary>
            public const int ic_faselitas_ac = 2131231066;
            /// <summary>Drawable ic_faselitas_parkir.</summary>
            public const int ic_faselitas_parkir = 2131231067;
            /// <summary>Drawable ic_faselitas_resto.</summary>
            public const int ic_faselitas_resto = 2131231068;
            /// <summary>Drawable ic_faselitas_spool.</summary>
            public const int ic_faselitas_spool = 2131231069;
            /// <summary>Drawable ic_faselitas_wifi.</summary>
            public const int ic_faselitas_wifi = 2131231070;
            /// <summary>Drawable ic_file.</summary>
            public const int ic_file = 2131231071;
            /// <summary>Drawable ic_fingerprint_red.</summary>
            public const int ic_fingerprint_red = 2131231072;
            /// <summary>Drawable ic_flight_hotel.</summary>
            public const int ic_flight_hotel = 2131231073;
            /// <summary>Drawable ic_flight_unknown.</summary>
            public const int ic_flight_unknown = 2131231074;
            /// <summary>Drawable ic_hamburger_dotted.</summary>
            public const int ic_hamburger_dotted = 2131231075;
            /// <summary>Drawable ic_home2.</summary>
            public const int ic_home2 = 2131231076;
            /// <summary>Drawable ic_hourglass.</summary>
            public const int ic_hourglass = 2131231077;
            /// <summary>Drawable ic_kai_logo.</summary>
            public const int ic_kai_logo = 2131231078;
            /// <summary>Drawable ic_kalendar.</summary>
            public const int ic_kalendar = 2131231079;
            /// <summary>Drawable ic_keyboard_black_24dp.</summary>
            public const int ic_keyboard_black_24dp = 2131231080;
            /// <summary>Drawable ic_leftmenu_grid.</summary>
            public const int ic_leftmenu_grid = 2131231081;
            /// <summary>Drawable ic_leftmenu_idcard.</summary>
            public const int ic_leftmenu_idcard = 2131231082;
            /// <summary>Drawable ic_leftmenu_logout.</summary>
            public const int ic_leftmenu_logout = 2131231083;
            /// <summary>Drawable ic_leftmenu_star.</summary>
            public const int ic_leftmenu_star = 2131231084;
            /// <summary>Drawable ic_leftmenu_tos.</summary>
            public const int ic_leftmenu_tos = 2131231085;
            /// <summary>Drawable ic_leftmenu_tv.</summary>
            public const int ic_leftmenu_tv = 2131231086;
            /// <summary>Drawable ic_leftmenu_users.</summary>
            public const int ic_leftmenu_users = 2131231087;
            /// <summary>Drawable ic_lunas.</summary>
            public const int ic_lunas = 2131231088;
            /// <summary>Drawable ic_map_pin.</summary>
            public const int ic_map_pin = 2131231089;
            /// <summary>Drawable ic_map_pin_fill.</summary>
            public const int ic_map_pin_fill = 2131231090;
            /// <summary>Drawable ic_menu_back.</summary>
            public const int ic_menu_back = 2131231091;
            /// <summary>Drawable ic_menu_bill.</summary>
            public const int ic_menu_bill = 2131231092;
            /// <summary>Drawable ic_menu_chat.</summary>
            public const int ic_menu_chat = 2131231093;
            /// <summary>Drawable ic_menu_eat.</summary>
            public const int ic_menu_eat = 2131231094;
            /// <summary>Drawable ic_menu_hotel.</summary>
            public const int ic_menu_hotel = 2131231095;
            /// <summary>Drawable ic_menu_more.</summary>
            public const int ic_menu_more = 2131231096;
            /// <summary>Drawable ic_menu_movie.</summary>
            public const int ic_menu_movie = 2131231097;
            /// <summary>Drawable ic_menu_plane.</summary>
            public const int ic_menu_plane = 2131231098;
            /// <summary>Drawable ic_menu_railink.</summary>
            public const int ic_menu_railink = 2131231099;
            /// <summary>Drawable ic_menu_tile_back.</summary>
            public const int ic_menu_tile_back = 2131231100;
            /// <summary>Drawable ic_menu_train.</summary>
            public const int ic_menu_train = 2131231101;
            /// <summary>Drawable ic_mtrl_checked_circle.</summary>
            public const int ic_mtrl_checked_circle = 2131231102;
            /// <summary>Drawable ic_mtrl_chip_checked_black.</summary>
            public const int ic_mtrl_chip_checked_black = 2131231103;
            /// <summary>Drawable ic_mtrl_chip_checked_circle.</summary>
            public const int ic_mtrl_chip_checked_circle = 2131231104;
            /// <summary>Drawable ic_mtrl_chip_close_circle.</summary>
            public const int ic_mtrl_chip_close_circle = 2131231105;
            /// <summary>Drawable ic_navigation.</summary>
            public const int ic_navigation = 2131231110;
            /// <summary>Drawable ic_nav_home.</summary>
            public const int ic_nav_home = 2131231106;
            /// <summary>Drawable ic_nav_report.</summary>
            public const int ic_nav_report = 2131231107;
            /// <summary>Drawable ic_nav_user.</summary>
            public const int ic_nav_user = 2131231108;
            /// <summary>Drawable ic_nav_wallet.</summary>
            public const int ic_nav_wallet = 2131231109;
            /// <summary>Drawable ic_openeye.</summary>
            public const int ic_openeye = 2131231111;
            /// <summary>Drawable ic_penumpang.</summary>
            public const int ic_penumpang = 2131231112;
            /// <summary>Drawable ic_phonebook.</summary>
            public const int ic_phonebook = 2131231113;
            /// <summary>Drawable ic_play.</summary>
            public const int ic_play = 2131231114;
            /// <summary>Drawable ic_play_filled.</summary>
            public const int ic_play_filled = 2131231115;
            /// <summary>Drawable ic_plus.</summary>
            public const int ic_plus = 2131231116;
            /// <summary>Drawable ic_plus_circle.</summary>
            public const int ic_plus_circle = 2131231117;
            /// <summary>Drawable ic_ppob_bpjs.</summary>
            public const int ic_ppob_bpjs = 2131231118;
            /// <summary>Drawable ic_ppob_electric.</summary>
            public const int ic_ppob_electric = 2131231119;
            /// <summary>Drawable ic_ppob_game.</summary>
            public const int ic_ppob_game = 2131231120;
            /// <summary>Drawable ic_ppob_inet.</summary>
            public const int ic_ppob_inet = 2131231121;
            /// <summary>Drawable ic_ppob_listrik.</summary>
            public const int ic_ppob_listrik = 2131231122;
            /// <summary>Drawable ic_ppob_multifinance.</summary>
            public const int ic_ppob_multifinance = 2131231123;
            /// <summary>Drawable ic_ppob_null.</summary>
            public const int ic_ppob_null = 2131231124;
            /// <summary>Drawable ic_ppob_pam.</summary>
            public const int ic_ppob_pam = 2131231125;
            /// <summary>Drawable ic_ppob_phone.</summary>
            public const int ic_ppob_phone = 2131231126;
            /// <summary>Drawable ic_ppob_protect.</summary>
            public const int ic_ppob_protect = 2131231127;
            /// <summary>Drawable ic_ppob_pulsadata.</summary>
            public const int ic_ppob_pulsadata = 2131231128;
            /// <summary>Drawable ic_ppob_tel.</summary>
            public const int ic_ppob_tel = 2131231129;
            /// <summary>Drawable ic_ppob_tv.</summary>
            public const int ic_ppob_tv = 2131231130;
            /// <summary>Drawable ic_ppob_tvcable.</summary>
            public const int ic_ppob_tvcable = 2131231131;
            /// <summary>Drawable ic_ppob_wallet.</summary>
            public const int ic_ppob_wallet = 2131231132;
            /// <summary>Drawable ic_products.</summary>
            public const int ic_products = 2131231134;
            /// <summary>Drawable ic_product_placeholder.</summary>
            public const int ic_product_placeholder = 2131231133;
            /// <summary>Drawable ic_report.</summary>
            public const int ic_report = 2131231135;
            /// <summary>Drawable ic_sap_notif.</summary>
            public const int ic_sap_notif = 2131231136;
            /// <summary>Drawable ic_sap_white_logo.</summary>
            public const int ic_sap_white_logo = 2131231137;
            /// <summary>Drawable ic_sap_white_logo2.</summary>
            public const int ic_sap_white_logo2 = 2131231138;
            /// <summary>Drawable ic_save.</summary>
            public const int ic_save = 2131231139;
            /// <summary>Drawable ic_share.</summary>
            public const int ic_share = 2131231140;
            /// <summary>Drawable ic_sort.</summary>
            public const int ic_sort = 2131231141;
            /// <summary>Drawable ic_speaker.</summary>
            public const int ic_speaker = 2131231142;
            /// <summary>Drawable ic_stack.</summary>
            public const int ic_stack = 2131231143;
            /// <summary>Drawable ic_star.</summary>
            public const int ic_star = 2131231144;
            /// <summary>Drawable ic_successstatus.</summary>
            public const int ic_successstatus = 2131231145;
            /// <summary>Drawable ic_teaching.</summary>
            public const int ic_teaching = 2131231146;
            /// <summary>Drawable ic_thumb_up.</summary>
            public const int ic_thumb_up = 2131231147;
            /// <summary>Drawable ic_ticket.</summary>
            public const int ic_ticket = 2131231148;
            /// <summary>Drawable ic_train_back.</summary>
            public const int ic_train_back = 2131231149;
            /// <summary>Drawable ic_train_go.</summary>
            public const int ic_train_go = 2131231150;
            /// <summary>Drawable ic_trans_success.</summary>
            public const int ic_trans_success = 2131231151;
            /// <summary>Drawable ic_trash.</summary>
            public const int ic_trash = 2131231152;
            /// <summary>Drawable ic_unduh.</summary>
            public const int ic_unduh = 2131231153;
            /// <summary>Drawable ic_wallet.</summary>
            public const int ic_wallet = 2131231154;
            /// <summary>Drawable invite_friend_icon.</summary>
            public const int invite_friend_icon = 2131231171;
            /// <summary>Drawable MaterialActivityIndicatorBackground.</summary>
            public const int MaterialActivityIndicatorBackground = 2131231182;
            /// <summary>Drawable MaterialProgressBar.</summary>
            public const int MaterialProgressBar = 2131231183;
            /// <summary>Drawable material_cursor_drawable.</summary>
            public const int material_cursor_drawable = 2131231172;
            /// <summary>Drawable material_ic_calendar_black_24dp.</summary>
            public const int material_ic_calendar_black_24dp = 2131231173;
            /// <summary>Drawable material_ic_clear_black_24dp.</summary>
            public const int material_ic_clear_black_24dp = 2131231174;
            /// <summary>Drawable material_ic_edit_black_24dp.</summary>
            public const int material_ic_edit_black_24dp = 2131231175;
            /// <summary>Drawable material_ic_keyboard_arrow_left_black_24dp.</summary>
            public const int material_ic_keyboard_arrow_left_black_24dp = 2131231176;
            /// <summary>Drawable material_ic_keyboard_arrow_next_black_24dp.</summary>
            public const int material_ic_keyboard_arrow_next_black_24dp = 2131231177;
            /// <summary>Drawable material_ic_keyboard_arrow_previous_black_24dp.</summary>
            public const int material_ic_keyboard_arrow_previous_black_24dp = 2131231178;
            /// <summary>Drawable material_ic_keyboard_arrow_right_black_24dp.</summary>
            public const int material_ic_keyboard_arrow_right_black_24dp = 2131231179;
            /// <summary>Drawable material_ic_menu_arrow_down_black_24dp.</summary>
            public const int material_ic_menu_arrow_down_black_24dp = 2131231180;
            /// <summary>Drawable material_ic_menu_arrow_up_black_24dp.</summary>
            public const int material_ic_menu_arrow_up_black_24dp = 2131231181;
            /// <summary>Drawable mcv_action_next.</summary>
            public const int mcv_action_next = 2131231184;
            /// <summary>Drawable mcv_action_previous.</summary>
            public const int mcv_action_previous = 2131231185;
            /// <summary>Drawable medal_bsc.</summary>
            public const int medal_bsc = 2131231186;
            /// <summary>Drawable medal_gld.</summary>
            public const int medal_gld = 2131231187;
            /// <summary>Drawable medal_null.</summary>
            public const int medal_null = 2131231188;
            /// <summary>Drawable medal_plt.</summary>
            public const int medal_plt = 2131231189;
            /// <summary>Drawable medal_slv.</summary>
            public const int medal_slv = 2131231190;
            /// <summary>Drawable medical_bag_icon_137414.</summary>
            public const int medical_bag_icon_137414 = 2131231191;
            /// <summary>Drawable money_background.</summary>
            public const int money_background = 2131231192;
            /// <summary>Drawable mtrl_dialog_background.</summary>
            public const int mtrl_dialog_background = 2131231193;
            /// <summary>Drawable mtrl_dropdown_arrow.</summary>
            public const int mtrl_dropdown_arrow = 2131231194;
            /// <summary>Drawable mtrl_ic_arrow_drop_down.</summary>
            public const int mtrl_ic_arrow_drop_down = 2131231195;
            /// <summary>Drawable mtrl_ic_arrow_drop_up.</summary>
            public const int mtrl_ic_arrow_drop_up = 2131231196;
            /// <summary>Drawable mtrl_ic_cancel.</summary>
            public const int mtrl_ic_cancel = 2131231197;
            /// <summary>Drawable mtrl_ic_error.</summary>
            public const int mtrl_ic_error = 2131231198;
            /// <summary>Drawable mtrl_popupmenu_background.</summary>
            public const int mtrl_popupmenu_background = 2131231199;
            /// <summary>Drawable mtrl_popupmenu_background_dark.</summary>
            public const int mtrl_popupmenu_background_dark = 2131231200;
            /// <summary>Drawable mtrl_tabs_default_indicator.</summary>
            public const int mtrl_tabs_default_indicator = 2131231201;
            /// <summary>Drawable myavatar.</summary>
            public const int myavatar = 2131231202;
            /// <summary>Drawable navigation_empty_icon.</summary>
            public const int navigation_empty_icon = 2131231203;
            /// <summary>Drawable Next.</summary>
            public const int Next = 2131231204;
            /// <summary>Drawable notification_action_background.</summary>
            public const int notification_action_background = 2131231207;
            /// <summary>Drawable notification_bg.</summary>
            public const int notification_bg = 2131231208;
            /// <summary>Drawable notification_bg_low.</summary>
            public const int notification_bg_low = 2131231209;
            /// <summary>Drawable notification_bg_low_normal.</summary>
            public const int notification_bg_low_normal = 2131231210;
            /// <summary>Drawable notification_bg_low_pressed.</summary>
            public const int notification_bg_low_pressed = 2131231211;
            /// <summary>Drawable notification_bg_normal.</summary>
            public const int notification_bg_normal = 2131231212;
            /// <summary>Drawable notification_bg_normal_pressed.</summary>
            public const int notification_bg_normal_pressed = 2131231213;
            /// <summary>Drawable notification_icon_background.</summary>
            public const int notification_icon_background = 2131231214;
            /// <summary>Drawable notification_template_icon_bg.</summary>
            public const int notification_template_icon_bg = 2131231215;
            /// <summary>Drawable notification_template_icon_low_bg.</summary>
            public const int notification_template_icon_low_bg = 2131231216;
            /// <summary>Drawable notification_tile_bg.</summary>
            public const int notification_tile_bg = 2131231217;
            /// <summary>Drawable notify_panel_notification_icon_bg.</summary>
            public const int notify_panel_notification_icon_bg = 2131231218;
            /// <summary>Drawable no_internet.</summary>
            public const int no_internet = 2131231205;
            /// <summary>Drawable no_result.</summary>
            public const int no_result = 2131231206;
            /// <summary>Drawable operator_selular_axis.</summary>
            public const int operator_selular_axis = 2131231219;
            /// <summary>Drawable operator_seluler_bolt.</summary>
            public const int operator_seluler_bolt = 2131231220;
            /// <summary>Drawable operator_seluler_byu.</summary>
            public const int operator_seluler_byu = 2131231221;
            /// <summary>Drawable operator_seluler_indosat.</summary>
            public const int operator_seluler_indosat = 2131231222;
            /// <summary>Drawable operator_seluler_null.</summary>
            public const int operator_seluler_null = 2131231223;
            /// <summary>Drawable operator_seluler_smartfren.</summary>
            public const int operator_seluler_smartfren = 2131231224;
            /// <summary>Drawable operator_seluler_tri.</summary>
            public const int operator_seluler_tri = 2131231225;
            /// <summary>Drawable operator_seluler_tsel.</summary>
            public const int operator_seluler_tsel = 2131231226;
            /// <summary>Drawable operator_seluler_xl.</summary>
            public const int operator_seluler_xl = 2131231227;
            /// <summary>Drawable pelni_logo.</summary>
            public const int pelni_logo = 2131231228;
            /// <summary>Drawable ppob_unknown.</summary>
            public const int ppob_unknown = 2131231229;
            /// <summary>Drawable preference_list_divider_material.</summary>
            public const int preference_list_divider_material = 2131231230;
            /// <summary>Drawable Prev.</summary>
            public const int Prev = 2131231231;
            /// <summary>Drawable roundedbg.</summary>
            public const int roundedbg = 2131231232;
            /// <summary>Drawable roundedbgdark.</summary>
            public const int roundedbgdark = 2131231233;
            /// <summary>Drawable sap_border_small.</summary>
            public const int sap_border_small = 2131231234;
            /// <summary>Drawable sap_logo_white_medium.</summary>
            public const int sap_logo_white_medium = 2131231235;
            /// <summary>Drawable shadow_1.</summary>
            public const int shadow_1 = 2131231236;
            /// <summary>Drawable sim_card_chip.</summary>
            public const int sim_card_chip = 2131231237;
            /// <summary>Drawable splash_screen.</summary>
            public const int splash_screen = 2131231238;
            /// <summary>Drawable state_deactivated.</summary>
            public const int state_deactivated = 2131231239;
            /// <summary>Drawable state_range_first.</summary>
            public const int state_range_first = 2131231240;
            /// <summary>Drawable state_range_last.</summary>
            public const int state_range_last = 2131231241;
            /// <summary>Drawable state_range_middle.</summary>
            public const int state_range_middle = 2131231242;
            /// <summary>Drawable state_range_middle_unavailable.</summary>
            public const int state_range_middle_unavailable = 2131231243;
            /// <summary>Drawable state_selected.</summary>
            public const int state_selected = 2131231244;
            /// <summary>Drawable state_unavailable.</summary>
            public const int state_unavailable = 2131231245;
            /// <summary>Drawable support_service_bg.</summary>
            public const int support_service_bg = 2131231246;
            /// <summary>Drawable test_custom_background.</summary>
            public const int test_custom_background = 2131231247;
            /// <summary>Drawable tooltip_frame_dark.</summary>
            public const int tooltip_frame_dark = 2131231248;
            /// <summary>Drawable tooltip_frame_light.</summary>
            public const int tooltip_frame_light = 2131231249;
            /// <summary>Drawable trains_loco.</summary>
            public const int trains_loco = 2131231254;
            /// <summary>Drawable trains_loco_3x.</summary>
            public const int trains_loco_3x = 2131231255;
            /// <summary>Drawable train_decoration_header.</summary>
            public const int train_decoration_header = 2131231250;
            /// <summary>Drawable train_ticket_ls_placeholder_trans.</summary>
            public const int train_ticket_ls_placeholder_trans = 2131231251;
            /// <summary>Drawable train_ticket_ls_placeholder_trans1.</summary>
            public const int train_ticket_ls_placeholder_trans1 = 2131231252;
            /// <summary>Drawable train_ticket_placeholder.</summary>
            public const int train_ticket_placeholder = 2131231253;
            /// <summary>Drawable Up.</summary>
            public const int Up = 2131231256;
            /// <summary>Drawable xf_arrow_dropdown.</summary>
            public const int xf_arrow_dropdown = 2131231257;
            /// <summary>Drawable xf_arrow_right.</summary>
            public const int xf_arrow_right = 2131231258;
            /// <summary>Drawable xf_check.</summary>
            public const int xf_check = 2131231259;
            /// <summary>Drawable xf_checkbox_selected.</summary>
            public const int xf_checkbox_selected = 2131231260;
            /// <summary>Drawable xf_checkbox_unselected.</summary>
            public const int xf_checkbox_unselected = 2131231261;
            /// <summary>Drawable xf_clear.</summary>
            public const int xf_clear = 2131231262;
            /// <summary>Drawable xf_error.</summary>
            public const int xf_error = 2131231263;
            /// <summary>Drawable xf_radio_button_selected.</summary>
            public const int xf_radio_button_selected = 2131231264;
            /// <summary>Drawable xf_radio_button_unselected.</summary>
            public const int xf_radio_button_unselected = 2131231265;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Font {
            /// <summary>Font app_font.</summary>
            public const int app_font = 2131296256;
            /// <summary>Font roboto_black.</summary>
            public const int roboto_black = 2131296257;
            /// <summary>Font roboto_bold.</summary>
            public const int roboto_bold = 2131296258;
            /// <summary>Font roboto_italic.</summary>
            public const int roboto_italic = 2131296259;
            /// <summary>Font roboto_medium.</summary>
            public const int roboto_medium = 2131296260;
            /// <summary>Font roboto_regular.</summary>
            public const int roboto_regular = 2131296261;
            
            static Font() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Font() {
            }
        }
    }
}
#pragma warning restore 1591

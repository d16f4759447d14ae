/*
 * Plain records with public get/set properties and no behavior. Most of them carry ms_company_id
 * and by_user/by_dt stamps. Yes/no-style settings are stored as single non-nullable Char values,
 * which default to '\0' when never assigned, and plain DateTime stamps default to
 * DateTime.MinValue.
 */
using System;

namespace Master.Api
{
    /// <summary>
    /// Six separate Char flags, one per book_ field. Nothing here limits which characters they may
    /// hold.
    /// </summary>
    public class ms_bookable
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public Char book_individual { get; set; }
        public Char book_official { get; set; }
        public Char book_cart { get; set; }
        public Char book_caddy { get; set; }
        public Char book_pretty { get; set; }
        public Char book_rent { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }

    public class ms_project
    {
        /// <summary>
        /// qid is Int16 here, while ms_data_list.qid is Int32.
        /// </summary>
        public Int16 qid { get; set; }
        public string ms_company_id { get; set; }
        public string project_code { get; set; }
        public string project_name { get; set; }
        public string value { get; set; }
        public string dtl { get; set; }
        public Char is_active { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }

    /// <summary>
    /// start_time and end_time are TimeSpan values with no check that start comes before end. The
    /// mon to sun and hol fields are individual Char flags rather than a combined set.
    /// </summary>
    public class ms_user
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string img { get; set; }
        public Int32 ms_user_type_qid { get; set; }
        public Int32 gf_booking_group_qid { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string pin_password { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public TimeSpan start_time { get; set; }
        public TimeSpan end_time { get; set; }
        public Char mon { get; set; }
        public Char tue { get; set; }
        public Char wed { get; set; }
        public Char thu { get; set; }
        public Char fri { get; set; }
        public Char sat { get; set; }
        public Char sun { get; set; }
        public Char hol { get; set; }
        public Char is_active { get; set; }
        /// <summary>
        /// last_login_dt is non-nullable, so a user who has never logged in reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime last_login_dt { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }

    /// <summary>
    /// Three parallel name/setting/is_active sets sit on one row. The second and third use the _2
    /// and _3 suffixes, and each has its own active flag.
    /// </summary>
    public class ms_data_list
    {
        public Int32 qid { get; set; }
        public Int16 ms_data_qid { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string setting { get; set; }
        public Char is_active { get; set; }
        public string name_2 { get; set; }
        public string setting_2 { get; set; }
        public Char is_active_2 { get; set; }
        public string name_3 { get; set; }
        public string setting_3 { get; set; }
        public Char is_active_3 { get; set; }
        /// <summary>
        /// priority is Int16, the same width as pc_regular.priority.
        /// </summary>
        public Int16 priority { get; set; }
        public string dtl { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }

    /// <summary>
    /// All three fields are strings, so numeric values in value need parsing.
    /// </summary>
    public class ms_item_list
    {
        public string type { get; set; }
        public string value { get; set; }
        public string text { get; set; }
    }

    public class ms_pin_password
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string user_type { get; set; }
        public string password { get; set; }
        public string pin_password { get; set; }
    
    }

    public class ms_location
    {
        public string qid { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The longitude and latitude bounds are strings, so range checks need them parsed into
        /// numbers first.
        /// </summary>
        public string lng_begin { get; set; }
        public string lng_end { get; set; }
        public string lat_begin { get; set; }
        public string lat_end { get; set; }
    }

    public class ms_api_msg
    {
        public string qid { get; set; }
        public string error { get; set; }
    }

    public class ms_terms_of_use
    {
        public string id { get; set; }
        public string name { get; set; }
        public string condition { get; set; }
    }

}

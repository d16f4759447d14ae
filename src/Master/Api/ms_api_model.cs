/*
 * Request and response shapes made only of public get/set properties, with no methods. Many *_rt
 * classes report results as free-form success and error strings instead of typed status values, so
 * callers must inspect those strings. The address, district, sub-district and province classes are
 * linked by numeric keys whose widths differ between Int16 and Int32. Several date fields, such as
 * sy_dt and birthday, are plain strings, so their format depends on whatever fills and reads them.
 */
using System;

namespace Master.Api
{
    public class course_information
    {
        public string email { get; set; }
        public string website { get; set; }
    }

    public class ms_individual_image
    {
        public string ms_individual_qid { get; set; }
        public string image { get; set; }
        public string ext { get; set; }
    }

    /// <summary>
    /// The read shape carries province, district and sub-district ids and names together with
    /// zip_code, while the write shape below carries only ms_district_sub_qid of those.
    /// </summary>
    public class ms_individual_address_get
    {
        public string ms_individual_qid { get; set; }
        public string ms_individual_address_qid { get; set; }
        public string type_address { get; set; }
        public string address { get; set; }
        /// <summary>
        /// ms_province_qid is Int16, matching ms_province.qid, while the district and sub-district
        /// ids are Int32.
        /// </summary>
        public Int16 ms_province_qid { get; set; }
        public string ms_province_name { get; set; }
        public Int32 ms_district_qid { get; set; }
        public string ms_district_name { get; set; }
        public Int32 ms_district_sub_qid { get; set; }
        public string ms_district_sub_name { get; set; }
        public string zip_code { get; set; }
    }
    /// <summary>
    /// Only the sub-district key and the free-text address are sent, and no province or district
    /// fields appear in this shape.
    /// </summary>
    public class ms_individual_address_post
    {
        public string ms_individual_qid { get; set; }
        public string ms_individual_address_qid { get; set; }
        public string type_address { get; set; }
        public string address { get; set; }
        public Int32 ms_district_sub_qid { get; set; }
    }
    
    public class ms_district_sub
    {
        public Int32 qid { get; set; }
        /// <summary>
        /// ms_district_qid is Int16 here but ms_district.qid is Int32, so a district id above 32767
        /// cannot be held in this field.
        /// </summary>
        public Int16 ms_district_qid { get; set; }
        public string name { get; set; }
        public string en_name { get; set; }
        public string zip_code { get; set; }
    }
    public class ms_district
    {
        public Int32 qid { get; set; }
        /// <summary>
        /// Int16, the same width as ms_province.qid, so the two keys match in range.
        /// </summary>
        public Int16 ms_province_qid { get; set; }
        public string name { get; set; }
        public string en_name { get; set; }
    }
    public class ms_province
    {
        public Int16 qid { get; set; }
        public string name { get; set; }
        public string en_name { get; set; }
    }
    /// <summary>
    /// The prices are float, with about seven significant digits, unlike the double prices in
    /// pc_regular.
    /// </summary>
    public class ms_golfer_price
    {
        public float price_regular { get; set; }
        public float price_promotion { get; set; }

    }
    public class ms_golfer_list
    {
        public string id { get; set; }
        public string name { get; set; }
        public string referenc { get; set; }
        public string verify { get; set; }
        public string url_verify { get; set; }
    }
    public class ms_individual_profile_post
    {
        public string ms_individual_qid { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string nationality { get; set; }
        /// <summary>
        /// birthday is a string, not a DateTime, so parsing and format are left to whoever fills or
        /// reads this.
        /// </summary>
        public string birthday { get; set; }
    }
    public class ms_nationality_get
    {
        public string name { get; set; }
    }

    public class ms_notify
    {
        public string qid { get; set; }
        public string name { get; set; }
        public string dtl { get; set; }
        /// <summary>
        /// sy_dt is a string as well, so ordering or comparing values means parsing them first.
        /// </summary>
        public string sy_dt { get; set; }
    }
    public class ms_contact
    {
        public string qid { get; set; }
        public string id { get; set; }
        public string link { get; set; }
    }
    public class ms_new_list
    {
        public string id { get; set; }
        public string text { get; set; }
    }

    public class ms_individual_change_email_rt
    {
        /// <summary>
        /// Like the other *_rt classes here, the outcome is two strings rather than a bool, and
        /// both may be null.
        /// </summary>
        public string success { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_email_otp_put_rt
    {
        public string success { get; set; }
        public string error { get; set; }
    }
    public class ms_individual_email_otp_post_rt
    {
        public string ms_individual_email_otp_qid { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_change_phone_rt
    {
        public string success { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_check
    {
        public string ms_individual_qid { get; set; }
        public string ms_individual_app_qid { get; set; }
        public string phone { get; set; }
    }
    /// <summary>
    /// Carries only an error string, so a null or empty error is the only sign of success this
    /// shape can give.
    /// </summary>
    public class ms_individual_check_rt
    {
        public string error { get; set; }
    }

    public class ms_individual_change_pin_post_rt
    {
        public string error { get; set; }
        public string success { get; set; }
    }

    public class ms_barcode_post
    {
        public string barcode { get; set; }
        /// <summary>
        /// width and height are Int16, so sizes above 32767 do not fit. The same holds for
        /// ms_qrcode_post.
        /// </summary>
        public Int16 width { get; set; }
        public Int16 height { get; set; }
    }
    public class ms_qrcode_post
    {
        public string qrcode { get; set; }
        public Int16 width { get; set; }
        public Int16 height { get; set; }
    }

    public class ms_individual_update_lg_put_rt
    {
        public string error { get; set; }
    }
    public class ms_individual_update_lg_put
    {
        public string ms_individual_qid { get; set; }
        /// <summary>
        /// lg is Int16, narrower than the Int32 ms_language_qid on mb_member.
        /// </summary>
        public Int16 lg { get; set; }
    }

    /// <summary>
    /// Has the same four string fields as ms_promotion_list_rt, so a value copied between the two
    /// loses nothing.
    /// </summary>
    public class ms_promotion_qid_rt
    {
        public string qid { get; set; }
        public string name { get; set; }
        public string dtl { get; set; }
        public string image { get; set; }
    }
    public class ms_promotion_list_rt
    {
        public string qid { get; set; }
        public string name { get; set; }
        public string dtl { get; set; }
        public string image { get; set; }
    }

    public class ms_individual_login_get_rt
    {
        public string country { get; set; }
        public string city { get; set; }
        public string platform { get; set; }
        public string sy_dt { get; set; }
    }
    public class ms_individual_favorite
    {
        public string ms_individual_qid { get; set; }
        public string ms_golf_course_id { get; set; }
    }

    public class ms_individual_pin_get
    {
        public string error { get; set; }
    }

    public class ms_individual_app_post_rt
    {
        public string ms_individual_app_qid { get; set; }
        public string ms_individual_qid { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_otp_change_password_rt
    {
        public string error { get; set; }
        public string success { get; set; }
    }

    public class ms_individual_login_pin_post_rt
    {
        public string token_id { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_otp_post_rt
    {
        public string ms_individual_otp_qid { get; set; }
        public string ref_otp { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }

    public class ms_individual_otp_put_rt
    {
        public string ref_otp { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
    /// <summary>
    /// password_type is a single non-nullable Char, so an unset value is '\0'.
    /// </summary>
    public class ms_individual_password
    {
        public string ms_individual_qid { get; set; }
        public string password_old { get; set; }
        public string password_new { get; set; }
        public Char password_type { get; set; }
        public string ip { get; set; }

    }

    /// <summary>
    /// Returns the token together with ms_individual_password and ms_individual_password_pin
    /// strings, plus an error field that may be filled alongside them.
    /// </summary>
    public class ms_individual_login_success
    {
        public string token_id { get; set; }
        public string ms_individual_qid { get; set; }
        public string ms_individual_password { get; set; }
        public string ms_individual_password_pin { get; set; }
        public string error { get; set; }
    }
    public class ms_individual_login_post_rt
    {
        public string token_id { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// Has three separate error fields, error, error_otp_phone and error_otp_email, so a caller
    /// must check each one to know whether all steps succeeded.
    /// </summary>
    public class ms_individual_rt
    {
        public string ms_individual_qid { get; set; }
        public string ms_individual_password { get; set; }
        public string ms_individual_password_pin { get; set; }
        public string success { get; set; }
        public string error { get; set; }
        public string error_otp_phone { get; set; }
        public string error_otp_email { get; set; }
    }
    /// <summary>
    /// A general-purpose result that adds a dtl string to the usual qid, success and error fields.
    /// </summary>
    public class ms_rt
    {
        public string qid { get; set; }
        public string success { get; set; }
        public string dtl { get; set; }
        public string error { get; set; }
    }
    /// <summary>
    /// The reservation and sale counts are Int32 and the income total is a double, so an unset
    /// total reads as 0.0 and not null.
    /// </summary>
    public class ms_dashboard
    {
        public Int32 reserv_time { get; set; }
        public Int32 reserv_golfer { get; set; }
        public Int32 reserv_cart { get; set; }
        public Int32 reserv_caddy { get; set; }
        public Int32 sale_time { get; set; }
        public Int32 sale_golfer { get; set; }
        public Int32 sale_cart { get; set; }
        public Int32 sale_caddy { get; set; }
        public double sale_total_income { get; set; }
        public string error { get; set; }
    }
   
    public class ms_server
    {
        public string server_name { get; set; }
        /// <summary>
        /// server_time is a string, not a DateTime.
        /// </summary>
        public string server_time { get; set; }
        public string server_ip { get; set; }
    }

}

/*
 * Plain data shapes with public get/set properties and no logic, so any checking or conversion
 * happens wherever instances are filled or read. Three classes report outcomes through separate
 * success and error strings next to returned identifiers. The two account records share field
 * names such as qid, password, pin_password, ref_code, expried_code and by_dt. Value-type fields
 * quietly take their defaults when not set: 0 for numbers, '\0' for Char and DateTime.MinValue for
 * plain DateTime.
 */
using System;

namespace Master.Api
{
    /// <summary>
    /// The outcome is split across two independent strings, success and error. Nothing here makes
    /// exactly one of them non-null, so readers must check both, along with ref_otp and the
    /// returned qid.
    /// </summary>
    public class mb_member_otp_post_rt
    {
        public string mb_member_otp_qid { get; set; }
        public string ref_otp { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// Like the OTP result, it pairs a returned qid with separate success and error strings and
    /// does not enforce that only one of them is set.
    /// </summary>
    public class mb_member_login_id_phone_post_rt
    {
        public string mb_member_qid { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
    /// <summary>
    /// teetime and by_dt are non-nullable DateTime, so a row missing either reads as
    /// DateTime.MinValue rather than null.
    /// </summary>
    public class mb_member_round_out
    {
        public DateTime teetime { get; set; }
        public string course { get; set; }
        public string booking_number { get; set; }
        public string hole_type { get; set; }
        /// <summary>
        /// cart_amount and caddy_amount are Int16, so any count above 32767 cannot be stored.
        /// </summary>
        public short cart_amount { get; set; }
        public short caddy_amount { get; set; }
        /// <summary>
        /// An unset is_status is the null character '\0', not a space or a letter.
        /// </summary>
        public Char is_status { get; set; }
        public string booking_status { get; set; }
        public DateTime by_dt { get; set; }
    }

    /// <summary>
    /// The record mixes nullable dates with non-nullable Int32, Int16 and Char fields. A missing
    /// date shows up as null, but a missing qid shows up as 0 and a missing flag as '\0', so code
    /// reading it must treat those defaults as "not supplied".
    /// </summary>
    public class mb_member
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string group_qid { get; set; }
        public string member_qid { get; set; }
        public string img_member { get; set; }
        public string img_signature { get; set; }
        public string id { get; set; }
        public string ordinary_id { get; set; }
        public string password { get; set; }
        public string pin_password { get; set; }
        /// <summary>
        /// transfer_count is Int16 while most numeric qid fields here are Int32, so its range stops
        /// at 32767.
        /// </summary>
        public Int16 transfer_count { get; set; }
        public string ms_project_code { get; set; }
        public string ms_project_sub_code { get; set; }
        public Int32 ms_business_ref_qid { get; set; }
        public string ms_business_name { get; set; }
        public Int32 mb_privilege_qid { get; set; }
        public string mb_privilege_name { get; set; }
        public Int32 mb_type_qid { get; set; }
        public string mb_type_name { get; set; }
        public string mb_group { get; set; }
        public string card_id { get; set; }
        public string tax_identification_number { get; set; }
        public string th_company_name { get; set; }
        public string en_company_name { get; set; }
        public string branches { get; set; }
        public Int32 mb_corporate_relation_qid { get; set; }
        public string mb_corporate_relation_name { get; set; }
        public Int32 mb_family_relation_qid { get; set; }
        public string mb_family_relation_name { get; set; }
        public string th_prefix { get; set; }
        public string th_firstname { get; set; }
        public string th_lastname { get; set; }
        public string th_name { get; set; }
        public string gender { get; set; }
        public string en_prefix { get; set; }
        public string en_firstname { get; set; }
        public string en_lastname { get; set; }
        public string en_name { get; set; }
        public DateTime? birthdate { get; set; }
        public Int32 ms_family_status_qid { get; set; }
        public string ms_family_status_name { get; set; }
        public string ms_nationality { get; set; }
        public Int32 ms_career_qid { get; set; }
        public string ms_career_name { get; set; }
        public string personal_phone { get; set; }
        public string work_phone { get; set; }
        public Int32 ms_position_qid { get; set; }
        public string ms_position_name { get; set; }
        public string email { get; set; }
        /// <summary>
        /// is_transferred, is_member_status and approve_status are non-nullable Char, so they
        /// cannot tell "absent" apart from '\0'.
        /// </summary>
        public Char is_transferred { get; set; }
        public Char is_member_status { get; set; }
        public string ref_code { get; set; }
        public DateTime? expried_code { get; set; }
        public Int32 mb_payment_status_qid { get; set; }
        public string mb_payment_status_name { get; set; }
        public string fn_receipt_qid { get; set; }
        public string approve_code { get; set; }
        public Char approve_status { get; set; }
        public string approve_user { get; set; }
        public DateTime? approve_dt { get; set; }
        public string card_ref { get; set; }
        public DateTime? card_dt { get; set; }
        public DateTime? card_ep { get; set; }
        public string card_user { get; set; }
        public DateTime? date_register_transfer { get; set; }
        public DateTime? date_start { get; set; }
        public DateTime? date_expiration { get; set; }
        /// <summary>
        /// mb_sale_qid is Int16, unlike the other Int32 qid fields in this class.
        /// </summary>
        public Int16 mb_sale_qid { get; set; }
        public string mb_sale_name { get; set; }
        public Int32 ms_language_qid { get; set; }
        /// <summary>
        /// is_lifetime is the only nullable Char in the class, so null can mean "not set"
        /// separately from any stored character.
        /// </summary>
        public Char? is_lifetime { get; set; }
        public string mb_status { get; set; }
        public string by_user { get; set; }
        public DateTime? by_dt { get; set; }
        public DateTime? reg_dt { get; set; }
        public string cancel_by { get; set; }
        public string cancel_dtl { get; set; }
        public DateTime? cancel_dt { get; set; }
        /// <summary>
        /// error travels in the same object as the member data, so a failed lookup can still return
        /// a partly filled record.
        /// </summary>
        public string error { get; set; }
    }

    /// <summary>
    /// A lighter account shape than mb_member. It uses a single name and phone, and only is_active
    /// is a non-nullable Char, which defaults to '\0'.
    /// </summary>
    public class mb_visitor
    {
        public string qid { get; set; }
        public string img { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string ms_nationality { get; set; }
        public string address { get; set; }
        public string password { get; set; }
        public string pin_password { get; set; }
        public Char is_active { get; set; }
        public string ref_code { get; set; }
        /// <summary>
        /// expried_code and by_dt are nullable here, so an absent value is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? expried_code { get; set; }
        public DateTime? by_dt { get; set; }
    }

}

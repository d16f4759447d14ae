/*
 * Carries one tee time row with its booking, contact, payment and audit fields, plus three extra
 * strings: id_list, password and error. teetime and by_dt are non-nullable DateTime values, while
 * payment_dt and edit_dt may be null.
 */
using System;

namespace Master.Api
{
    public class gf_teetime
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string id { get; set; }
        public DateTime teetime { get; set; }
        public string course { get; set; }
        public string booking_number { get; set; }
        public string ref_qid { get; set; }
        public string mb_member_qid { get; set; }
        public string mb_member_id { get; set; }
        public string book_name { get; set; }
        public string contact_name { get; set; }
        /// <summary>
        /// Int16, so golfer_amount reads 0 until it is assigned.
        /// </summary>
        public Int16 golfer_amount { get; set; }
        public string mb_group_price { get; set; }
        public string ms_nationality { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        /// <summary>
        /// Nullable Doubles, so a null total stays distinct from a total of 0.
        /// </summary>
        public Double? total_price { get; set; }
        public Double? total_pay { get; set; }
        public string ms_payment_type { get; set; }
        public string payment_status { get; set; }
        public string payment_status_dtl { get; set; }
        public string ref_payment { get; set; }
        public DateTime? payment_dt { get; set; }
        public string booking_status { get; set; }
        public string confirm_status { get; set; }
        public string remark { get; set; }
        public string ip_address { get; set; }

        public string edit_user { get; set; }
        public DateTime? edit_dt { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }

        // non_column
        public string id_list { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Lets one instance carry a failure message together with the row data or instead of it.
        /// </summary>
        public string error { get; set; }
    }   
}

/*
 * Carries one booked tee time row. It holds the booking references, the teetime slot, contact and
 * member fields, payment totals and status strings, change tracking and audit fields. Unlike
 * gf_teetime, teetime and by_dt are nullable here, so an unset value is null rather than
 * DateTime.MinValue. The status values are strings, and the change_enabled flag is a nullable
 * Char.
 */
using System;

namespace Master.Api
{
    public class gf_book_teetime
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string ref_number { get; set; }
        public string ref_qid { get; set; }
        public string ref_code { get; set; }
        public string gf_teetime_id { get; set; }
        public string booking_number { get; set; }
        public DateTime? teetime { get; set; }
        public string course { get; set; }
        public string hole_type { get; set; }
        public Int16 golfer_amount { get; set; }
        public string fn_tax_invoice_qid { get; set; }
        public string tax_invoice_number { get; set; }
        public string mb_member_qid { get; set; }
        public string mb_member_id { get; set; }
        public string book_name { get; set; }
        public string contact_name { get; set; }
        public string mb_group_price { get; set; }
        public string ms_nationality { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        /// <summary>
        /// total_price, total_pay and amount_change are nullable Doubles, so each can be absent
        /// independently of the others, and null stays distinct from 0.
        /// </summary>
        public Double? total_price { get; set; }
        public Double? total_pay { get; set; }
        public Double? amount_change { get; set; }
        public string ms_payment_type { get; set; }
        public string payment_status { get; set; }
        public string payment_status_dtl { get; set; }
        public string ref_payment { get; set; }
        public DateTime? payment_dt { get; set; }
        /// <summary>
        /// change_count is a non-nullable Int16 that reads 0 until assigned, while the change_after
        /// and change_before values are nullable.
        /// </summary>
        public Int16 change_count { get; set; }
        public DateTime? change_after { get; set; }
        public DateTime? change_before { get; set; }
        public Char? change_enabled { get; set; }
        public string booking_status { get; set; }
        public string booking_status_dlt { get; set; }
        public string confirm_status { get; set; }
        public string remark { get; set; }
        public string ip_address { get; set; }
        public string book_form { get; set; }

        public string edit_user { get; set; }
        public DateTime? edit_dt { get; set; }
        public string by_user { get; set; }
        public DateTime? by_dt { get; set; }

        /// <summary>
        /// error travels on the same object as the row data, so one instance can carry both.
        /// </summary>
        public string error { get; set; }
    }
}

/*
 * Flat record of nineteen string properties covering times, contact details, payment and status.
 * Every value, including price, count, timestamp and pay_date, is text, so callers must parse them
 * before arithmetic or date comparison.
 */
namespace Master.Api
{
    public class ws_book_get
    {
        public string qid { get; set; }
        public string voucher { get; set; }
        public string teetime { get; set; }
        public string course { get; set; }
        public string member_id { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        /// <summary>
        /// As a string it may be null or empty, so check it before converting to a number.
        /// </summary>
        public string count { get; set; }
        public string usercode { get; set; }
        public string timestamp { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// Text here, whereas ws_book_detail and ws_book_time hold price as a decimal.
        /// </summary>
        public string price { get; set; }
        public string email { get; set; }
        public string status { get; set; }
        public string status_dtl { get; set; }
        public string pay_date { get; set; }
        public string invouce { get; set; }
        public string enable_dtl { get; set; }
        public string payment_type { get; set; }
    }
}

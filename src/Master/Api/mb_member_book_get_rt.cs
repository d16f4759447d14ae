/*
 * Has the same eleven string properties as in_book_history, so one can be copied into the other
 * field by field. All of its values, dates included, are text.
 */
namespace Master.Api
{
    public class mb_member_book_get_rt
    {
        public string qid { get; set; }
        public string date { get; set; }
        public string teeoff { get; set; }
        public string course { get; set; }
        public string voucher { get; set; }
        public string sy_dt { get; set; }
        public string status_dtl { get; set; }
        public string cancel_allow { get; set; }
        public string cancel_dt { get; set; }
        public string his_qid { get; set; }
        public string error { get; set; }
    }
}

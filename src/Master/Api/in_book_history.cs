/*
 * Carries one booking history entry in which every field, including the dates, the status and
 * cancel_allow, is a string, so callers must parse or compare them as text.
 */
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace Master.Api
{
    public class in_book_history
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

/*
 * Holds rt_register_qid, cbcode, voucher and payment_type, all strings that stay null until
 * assigned.
 */
namespace Master.Api
{
    public class ws_payment
    {
        public string rt_register_qid { get; set; }
        public string cbcode { get; set; }
        public string voucher { get; set; }
        public string payment_type { get; set; }
    }
}

/*
 * Carries four string keys, cbcode, individual_qid, booking_number and itemcode, each null until
 * set.
 */
namespace Master.Api
{
    public class ws_book_cancel
    {
        public string cbcode { get; set; }
        public string individual_qid { get; set; }
        public string booking_number { get; set; }
        public string itemcode { get; set; }
    }
}

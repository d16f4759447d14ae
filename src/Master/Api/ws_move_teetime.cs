/*
 * Carries cbcode, individual_qid and booking_number like ws_book_cancel, but splits itemcode into
 * itemcode_old and itemcode_new.
 */
namespace Master.Api
{
    public class ws_move_teetime
    {
        public string cbcode { get; set; }
        public string individual_qid { get; set; }
        public string booking_number { get; set; }
        public string itemcode_old { get; set; }
        public string itemcode_new { get; set; }
    }
}

/*
 * Pairs a voucher string with success and error strings, as rt_register_post_rt does with qid.
 */
namespace Master.Api
{
    public class ws_book_time_rt
    {
        public string voucher { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
}

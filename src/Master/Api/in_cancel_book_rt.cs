/*
 * Has the same success and error string pair as in_book_teetime_rt.
 */
namespace Master.Api
{
    public class in_cancel_book_rt
    {
        public string success { get; set; }
        public string error { get; set; }
    }
}

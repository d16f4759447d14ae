/*
 * Holds success and error strings, both null until set.
 */
namespace Master.Api
{
    public class mb_member_book_teetime_rt
    {
        public string success { get; set; }
        public string error { get; set; }
    }
}

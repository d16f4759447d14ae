/*
 * Holds a success string and an error string, both null until set.
 */
namespace Master.Api
{
    public class in_book_teetime_rt
    {
        public string success { get; set; }
        public string error { get; set; }
    }
}

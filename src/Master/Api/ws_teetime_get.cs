/*
 * Carries qid, datetime, teeoff, course and book_status; the time values stay strings rather than
 * DateTime.
 */
namespace Master.Api
{
    public class ws_teetime_get
    {
        public string qid { get; set; }
        public string datetime { get; set; }
        public string teeoff { get; set; }
        public string course { get; set; }
        public string book_status { get; set; }
    }
}

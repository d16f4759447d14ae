/*
 * Has the same five string properties as individual_teetime_get: qid, datetime, teeoff, course and
 * book_status.
 */
namespace Master.Api
{
    public class mb_member_teetime_get
    {
        public string qid { get; set; }
        public string datetime { get; set; }
        public string teeoff { get; set; }
        public string course { get; set; }
        public string book_status { get; set; }
    }
}

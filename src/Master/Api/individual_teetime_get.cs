/*
 * Carries one tee time listing entry, with its date, time, course and status all as strings.
 */
namespace Master.Api
{
    public class individual_teetime_get
    {
        public string qid { get; set; }
        public string datetime { get; set; }
        public string teeoff { get; set; }
        public string course { get; set; }
        public string book_status { get; set; }
    }
}

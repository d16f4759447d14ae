/*
 * Groups qid, time and coruse strings; time is text, not a DateTime.
 */
namespace Master.Api
{
    public class teetime_set
    {
        public string qid { get; set; }
        public string time { get; set; }
        public string coruse { get; set; }
    }
}

/*
 * Holds the teetime_qid and member_qid pair, both as strings.
 */
namespace Master.Api
{
    public class mb_member_cancel_teetime
    {
        public string teetime_qid { get; set; }
        public string member_qid { get; set; }
    }
}

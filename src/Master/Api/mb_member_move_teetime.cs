/*
 * Holds old_teetime_qid and new_teetime_qid for one member_qid.
 */
namespace Master.Api
{
    public class mb_member_move_teetime
    {
        public string old_teetime_qid { get; set; }
        public string new_teetime_qid { get; set; }
        public string member_qid { get; set; }
    }
}

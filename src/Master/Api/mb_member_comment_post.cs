/*
 * Has the fields of mb_member_comment_list minus qid, comment_dt and read_dt.
 */
namespace Master.Api
{
    public class mb_member_comment_post
    {
        public string member_qid { get; set; }
        public string member_id { get; set; }
        public string comment { get; set; }
        public string comment_f { get; set; }
        public string by_user { get; set; }
    }
}

/*
 * Carries one comment entry with its qid, member_qid, member_id, comment_f and by_user, and with
 * comment_dt and read_dt kept as strings.
 */
namespace Master.Api
{
    public class mb_member_comment_list
    {
        public string qid { get; set; }
        public string member_qid { get; set; }
        public string member_id { get; set; }
        public string comment { get; set; }
        public string comment_dt { get; set; }
        public string comment_f { get; set; }
        public string read_dt { get; set; }
        public string by_user { get; set; }
    }
}

/*
 * Holds an mb_member_activate_qid with success and error strings.
 */
namespace Master.Api
{
    public class mb_member_activate_post_rt
    {
        public string mb_member_activate_qid { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
}

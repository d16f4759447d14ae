/*
 * Holds the mb_member_activate_qid and ref_otp strings along with success and error strings.
 */
namespace Master.Api
{
    public class mb_member_activate_disable_post_rt
    {
        public string mb_member_activate_qid { get; set; }
        public string ref_otp { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
}

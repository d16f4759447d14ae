/*
 * Has the same three string members as rt_register_login_post_rt: qid, success and error.
 */
namespace Master.Api
{
    public class rt_register_post_rt
    {
        public string qid { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
}

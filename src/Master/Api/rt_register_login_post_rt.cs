/*
 * Groups qid with success and error text; success is a string, not a bool.
 */
namespace Master.Api
{
    public class rt_register_login_post_rt
    {
        public string qid { get; set; }
        public string success { get; set; }
        public string error { get; set; }
    }
}

/*
 * Pairs a qid with a pin_password string; no property is checked or required here.
 */
namespace Master.Api
{
    public class rt_register_pinpassword_post
    {
        public string qid { get; set; }
        public string pin_password { get; set; }
    }
}

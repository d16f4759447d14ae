/*
 * Carries a qid and a pin_pass value, both plain strings with no validation.
 */
namespace Master.Api
{
    public class rt_register_check_pin_post
    {
        public string qid { get; set; }
        public string pin_pass { get; set; }
    }
}

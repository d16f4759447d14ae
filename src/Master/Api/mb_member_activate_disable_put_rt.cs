/*
 * Holds only error and success strings, both null until assigned.
 */
namespace Master.Api
{
    public class mb_member_activate_disable_put_rt
    {
        public string error { get; set; }
        public string success { get; set; }
    }
}

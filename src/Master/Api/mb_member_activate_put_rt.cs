/*
 * Holds error and success strings, the same shape as mb_member_activate_disable_put_rt.
 */
namespace Master.Api
{
    public class mb_member_activate_put_rt
    {
        public string error { get; set; }
        public string success { get; set; }
    }
}

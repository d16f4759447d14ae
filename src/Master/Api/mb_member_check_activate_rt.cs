/*
 * Wraps a single activate value as a string, not a bool.
 */
namespace Master.Api
{
    public class mb_member_check_activate_rt
    {
        public string activate { get; set; }
    }
}

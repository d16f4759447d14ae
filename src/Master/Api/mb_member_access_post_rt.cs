/*
 * Carries only an error string, which is null until set.
 */
namespace Master.Api
{
    public class mb_member_access_post_rt
    {
        public string error { get; set; }
    }
}

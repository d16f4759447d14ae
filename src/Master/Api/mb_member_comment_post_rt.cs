/*
 * Carries only an error string, which is null until assigned.
 */
namespace Master.Api
{
    public class mb_member_comment_post_rt
    {
        public string error { get; set; }
    }
}

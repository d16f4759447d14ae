/*
 * Holds an email and pass pair as plain string properties that nothing here validates.
 */
namespace Master.Api
{
    public class rt_register_login_post
    {
        public string email { get; set; }
        public string pass { get; set; }
    }
}

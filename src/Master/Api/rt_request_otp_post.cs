/*
 * Holds email and ip strings, matching rt_request_otp_check_post without its code property.
 */
namespace Master.Api
{
    public class rt_request_otp_post
    {
        public string email { get; set; }
        public string ip { get; set; }
    }
}

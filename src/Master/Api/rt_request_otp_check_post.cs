/*
 * Holds email, code and ip strings; the ip is kept as text rather than parsed.
 */
namespace Master.Api
{
    public class rt_request_otp_check_post
    {
        public string email { get; set; }
        public string code { get; set; }
        public string ip { get; set; }
    }
}

/*
 * Holds the phone, otp and enable_app values, with the ip and time for the otp and enable steps,
 * all as strings, plus an error.
 */
namespace Master.Api
{
    public class mb_member_activate_get_rt
    {
        public string phone { get; set; }
        public string otp { get; set; }
        public string otp_ip { get; set; }
        public string otp_dt { get; set; }
        public string enable_app { get; set; }
        public string enable_ip { get; set; }
        public string enable_dt { get; set; }
        public string error { get; set; }
    }
}

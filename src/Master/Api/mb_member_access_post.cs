/*
 * A data record for one access log entry: individual, one-time code and member identifiers, the
 * member ID, and the client's IP address and device name, platform, model, manufacturer and
 * version.
 */
namespace Master.Api
{
    /// <summary>
    /// Access log post.
    /// </summary>
    public class mb_member_access_post
    {
        public string ms_individual_qid { get; set; }
        public string mb_member_otp_qid { get; set; }
        public string mb_member_qid { get; set; }
        public string member_id { get; set; }
        public string ip { get; set; }
        public string device_name { get; set; }
        public string platform { get; set; }
        public string model { get; set; }
        public string manufacturer { get; set; }
        public string version { get; set; }
    }
}

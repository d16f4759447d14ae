/*
 * Pairs a member_qid and email with the mb_member_otp_qid, ref_otp and otp strings.
 */
namespace Master.Api
{
    public class mb_member_email_edit
    {
        public string member_qid { get; set; }
        public string email { get; set; }

        public string mb_member_otp_qid { get; set; }
        public string ref_otp { get; set; }
        public string otp { get; set; }
    }
}

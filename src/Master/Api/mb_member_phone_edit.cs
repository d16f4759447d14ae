/*
 * Mirrors mb_member_email_edit with phone in place of email and carries the same three otp
 * strings.
 */
namespace Master.Api
{
    public class mb_member_phone_edit
    {
        public string member_qid { get; set; }
        public string phone { get; set; }

        public string mb_member_otp_qid { get; set; }
        public string ref_otp { get; set; }
        public string otp { get; set; }
    }
}

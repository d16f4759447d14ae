/*
 * Wraps a single member_id string, which is null until assigned.
 */
namespace Master.Api
{
    public class mb_member_qrcode_post
    {
        public string member_id { get; set; }
    }
}

/*
 * Holds qrcode and barcode strings together with an error string.
 */
namespace Master.Api
{
    public class mb_member_qrcode_post_rt
    {
        public string qrcode { get; set; }
        public string barcode { get; set; }
        public string error { get; set; }
    }
}

/*
 * Pairs a qid with an email string, with no validation on either.
 */
namespace Master.Api
{
    public class rt_register_update_email_post
    {
        public string qid { get; set; }
        public string email { get; set; }
    }

}

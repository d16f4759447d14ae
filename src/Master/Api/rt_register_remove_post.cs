/*
 * Pairs a qid with an email; both are settable strings that stay null until assigned.
 */
namespace Master.Api
{
    public class rt_register_remove_post
    {
        public string qid { get; set; }
        public string email { get; set; }
    }
}

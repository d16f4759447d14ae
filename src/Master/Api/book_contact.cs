/*
 * Holds the contact details of one booking, all as strings with no initializers, so any field that
 * is never assigned reads as null.
 */
namespace Master.Api
{
    public class book_contact
    {
        public string ref_qid { get; set; }
        public string contact_name { get; set; }
        public string mb_member_qid { get; set; }
        public string mb_member_id { get; set; }
        public string book_name { get; set; }
        /// <summary>
        /// Kept as a string like every other field here, so any numeric use needs parsing first.
        /// </summary>
        public string mb_group_price { get; set; }
        public string ms_nationality { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string remark { get; set; }
        public string ip_address { get; set; }
        public string book_form { get; set; }
        public string by_user { get; set; }
    }
}

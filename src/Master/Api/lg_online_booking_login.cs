/*
 * Carries one login entry with ref_from, user_type, user_qid, username and ip strings, stamped by
 * a non-nullable by_dt.
 */
using System;

namespace Master.Api
{
    public class lg_online_booking_login
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string ref_from { get; set; }
        public string user_type { get; set; }
        public string user_qid { get; set; }
        public string username { get; set; }
        public string ip { get; set; }
        public DateTime by_dt { get; set; }
    }
}

/*
 * Carries one lg_change_password entry: the ref_from, ref_group, ref_qid and ref_name references,
 * the type_password and password strings, the ip, and a non-nullable by_dt.
 */
using System;

namespace Master.Api
{
    public class lg_change_password
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string ref_from { get; set; }
        public string ref_group { get; set; }
        public string ref_qid { get; set; }
        public string ref_name { get; set; }
        public string type_password { get; set; }
        public string password { get; set; }
        public string ip { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }
}

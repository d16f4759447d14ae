/*
 * Holds a date range with Int16 start_lookup and end_lookup values and string qid and
 * ms_company_id keys.
 */
using System;

namespace Master.Api
{
    public class gf_pre_reserve
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public DateTime begin_date { get; set; }
        public DateTime end_date { get; set; }
        public Int16 start_lookup { get; set; }
        public Int16 end_lookup { get; set; }
    }
}

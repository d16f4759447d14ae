/*
 * Describes one rental item: Int16 qid and total, a Double rental_fee, and a dtl string, all
 * settable.
 */
using System;

namespace Master.Api
{
    public class gf_rental
    {
        public Int16 qid { get; set; }
        public string ms_company_id { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public Double rental_fee { get; set; }
        public Int16 total { get; set; }
        public string dtl { get; set; }
    }
}

/*
 * Describes one date range with a Char flag for each weekday and for hol; each Char field reads
 * '\0' until assigned.
 */
using System;

namespace Master.Api
{
    public class gf_bookable_day
    {
        public Int16 qid { get; set; }
        public string ms_company_id { get; set; }
        /// <summary>
        /// begin_date and end_date are non-nullable, so both read DateTime.MinValue when unset.
        /// </summary>
        public DateTime begin_date { get; set; }
        public DateTime end_date { get; set; }
        public Char mon { get; set; }
        public Char tue { get; set; }
        public Char wed { get; set; }
        public Char thu { get; set; }
        public Char fri { get; set; }
        public Char sat { get; set; }
        public Char sun { get; set; }
        public Char hol { get; set; }
        public Char is_active { get; set; }
    }
}

/*
 * Describes one date range with an Int16 value for each weekday and for hol, unlike
 * gf_bookable_day, which uses Char flags for the same day names.
 */
using System;

namespace Master.Api
{
    public class gf_reservation
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public DateTime begin_date { get; set; }
        public DateTime end_date { get; set; }
        /// <summary>
        /// Each day value is capped at 32767 and reads 0 when unset.
        /// </summary>
        public Int16 mon { get; set; }
        public Int16 tue { get; set; }
        public Int16 wed { get; set; }
        public Int16 thu { get; set; }
        public Int16 fri { get; set; }
        public Int16 sat { get; set; }
        public Int16 sun { get; set; }
        public Int16 hol { get; set; }
        public Char is_active { get; set; }
    }
}

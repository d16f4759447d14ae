/*
 * Pairs a date range and a TimeSpan time window with Int16 min_golfer and max_golfer bounds, all
 * non-nullable, so unset ones read their default.
 */
using System;

namespace Master.Api
{
    public class gf_minimum_golfer
    {
        public DateTime begin_date { get; set; }
        public DateTime end_date { get; set; }
        public TimeSpan begin_time { get; set; }
        public TimeSpan end_time { get; set; }
        public Int16 min_golfer { get; set; }
        public Int16 max_golfer { get; set; }
    }
}

/*
 * Pairs Int16 min_golfer and max_golfer values, each zero when unset.
 */
using System;

namespace Master.Api
{
    public class individual_min_max_golfer
    {
        public Int16 min_golfer { get; set; }
        public Int16 max_golfer { get; set; }
    }
}

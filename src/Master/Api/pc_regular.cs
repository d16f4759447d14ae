/*
 * One pricing row with a date range, a time-of-day range, a hole type, a priority and a golfer
 * group. It holds green-fee code and price pairs for reception and online, each split by the
 * suffixes wd, we and hol, plus a p_ set that mirrors those six. No logic picks among the pairs
 * here, and unset prices read as 0.0.
 */
using System;

namespace Master.Api
{
    public class pc_regular
    {
        /// <summary>
        /// The date range and the TimeSpan time range are separate, non-nullable fields with no
        /// ordering enforced.
        /// </summary>
        public DateTime date_begin { get; set; }
        public DateTime date_end { get; set; }
        public string type_hole { get; set; }
        public Int16 priority { get; set; }
        public TimeSpan time_begin { get; set; }
        public TimeSpan time_end { get; set; }
        public string gf_golfer_group_id { get; set; }
        public string gf_golfer_group_name { get; set; }
        /// <summary>
        /// The six unprefixed pairs are reception and online crossed with wd, we and hol. The p_
        /// fields repeat that same pattern, giving twelve code/price pairs in all.
        /// </summary>
        public string reception_wd_pc_greenfee_code { get; set; }
        public double reception_wd_pc_greenfee_price { get; set; }
        public string reception_we_pc_greenfee_code { get; set; }
        public double reception_we_pc_greenfee_price { get; set; }
        public string reception_hol_pc_greenfee_code { get; set; }
        public double reception_hol_pc_greenfee_price { get; set; }
        public string online_wd_pc_greenfee_code { get; set; }
        public double online_wd_pc_greenfee_price { get; set; }
        public string online_we_pc_greenfee_code { get; set; }
        public double online_we_pc_greenfee_price { get; set; }
        public string online_hol_pc_greenfee_code { get; set; }
        public double online_hol_pc_greenfee_price { get; set; }
        /// <summary>
        /// The p_ pairs follow the same reception/online and wd/we/hol layout as the unprefixed
        /// ones, with double prices.
        /// </summary>
        public string p_reception_wd_pc_greenfee_code { get; set; }
        public double p_reception_wd_pc_greenfee_price { get; set; }
        public string p_reception_we_pc_greenfee_code { get; set; }
        public double p_reception_we_pc_greenfee_price { get; set; }
        public string p_reception_hol_pc_greenfee_code { get; set; }
        public double p_reception_hol_pc_greenfee_price { get; set; }
        public string p_online_wd_pc_greenfee_code { get; set; }
        public double p_online_wd_pc_greenfee_price { get; set; }
        public string p_online_we_pc_greenfee_code { get; set; }
        public double p_online_we_pc_greenfee_price { get; set; }
        public string p_online_hol_pc_greenfee_code { get; set; }
        public double p_online_hol_pc_greenfee_price { get; set; }
    }
}

/*
 * Carries one gf_book_caddy row that holds gf_book_golfer_qid alongside caddy register and coupon
 * references. caddy_price and edit_dt are nullable, while by_dt is not.
 */
using System;

namespace Master.Api
{
    public class gf_book_caddy
    {
        public string qid { get; set; }
        public string gf_book_golfer_qid { get; set; }
        public string cd_caddy_group_id { get; set; }
        public string cd_caddy_register_qid { get; set; }
        public string cd_caddy_register_id { get; set; }
        /// <summary>
        /// Nullable Double, so an unassigned price is null and stays distinct from a price of 0.
        /// </summary>
        public Double? caddy_price { get; set; }
        public string fn_coupon_qid { get; set; }
        public string coupon_number { get; set; }
        /// <summary>
        /// Status is kept as a single Char and is '\0' when never assigned.
        /// </summary>
        public Char gf_book_caddy_status { get; set; }

        public string edit_user { get; set; }
        public DateTime? edit_dt { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }
}

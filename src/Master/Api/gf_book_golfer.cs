/*
 * Carries one gf_book_golfer row, with counts as Int16 and prices as Double, grouped in amount and
 * price pairs for caddy, pretty caddy and cart.
 */
using System;

namespace Master.Api
{
    public class gf_book_golfer
    {
        public string qid { get; set; }
        public string gf_book_teetime_qid { get; set; }
        public string fn_tax_invoice_qid { get; set; }
        public string tax_invoice_number { get; set; }
        public string type_hole { get; set; }
        public string gf_golfer_group_id { get; set; }
        public Double golfer_price { get; set; }
        public string member_id { get; set; }
        public string name { get; set; }
        public string ms_nationality { get; set; }
        /// <summary>
        /// Int16 counts top out at 32767; the Double prices are non-nullable and read 0 when unset.
        /// </summary>
        public Int16 caddy_amount { get; set; }
        public Double caddy_price { get; set; }
        public Int16 pretty_caddy_amount { get; set; }
        public Double pretty_caddy_price { get; set; }
        public Int16 cart_amount { get; set; }
        public Double cart_price { get; set; }
        public Char is_status { get; set; }

        public string edit_user { get; set; }
        /// <summary>
        /// edit_dt is nullable but by_dt is not, so only by_dt always holds a DateTime value.
        /// </summary>
        public DateTime? edit_dt { get; set; }

        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }
}

/*
 * Carries one rental line with gf_rental_qid and amount as Int16 and rental_fee as Double.
 * rent_status is a Char that is '\0' until assigned.
 */
using System;

namespace Master.Api
{
    public class gf_book_rental
    {
        public string qid { get; set; }
        public string gf_book_golfer_qid { get; set; }
        public Int16 gf_rental_qid { get; set; }
        public string gf_rental_id { get; set; }
        public string gf_rental_name { get; set; }
        public Double rental_fee { get; set; }
        public Int16 amount { get; set; }
        public Char rent_status { get; set; }
        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
    }
}

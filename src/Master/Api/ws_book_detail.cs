/*
 * Combines qid, teetime, course, golfer and member identifiers with move, cancel and remark text.
 * Every member except price is a string.
 */
namespace Master.Api
{
    public class ws_book_detail
    {
        public string qid { get; set; }
        public string teetime { get; set; }
        public string course { get; set; }
        public string golfer_id { get; set; }
        public string golfer_name { get; set; }
        public string member_id { get; set; }
        /// <summary>
        /// Decimal, so unlike ws_book_get.price it holds an exact number that needs no parsing.
        /// </summary>
        public decimal price { get; set; }
        public string move_status { get; set; }
        public string cancel_status { get; set; }
        public string cancel_dtl { get; set; }
        public string remark { get; set; }
    }
}

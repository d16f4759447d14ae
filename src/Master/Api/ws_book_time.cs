namespace Master.Api
{
    /// <summary>
    /// Groups golfer, member and contact fields with a decimal price, an ip and a remark.
    /// rt_register_qid and qid are two separate string keys, and both stay null until assigned.
    /// </summary>
    public class ws_book_time
    {
        public string rt_register_qid { get; set; }
        public string qid { get; set; }
        public string golfer_id { get; set; }
        public string golfer_name { get; set; }
        public string member_id { get; set; }
        public string verify_id { get; set; }
        public string bookname { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Decimal, matching the price type in ws_book_detail and ws_price_time.
        /// </summary>
        public decimal price { get; set; }
        public string ip { get; set; }
        public string remark { get; set; }
    }
}

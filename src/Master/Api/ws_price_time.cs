namespace Master.Api
{
    /// <summary>
    /// Combines golfer identity and three golfer_verify strings with a decimal price and int golfer
    /// bounds.
    /// </summary>
    public class ws_price_time
    {
        public string golfer_id { get; set; }
        public string golfer_name { get; set; }
        public string golfer_verify { get; set; }
        public string golfer_verify_data { get; set; }
        public string golfer_verify_child { get; set; }
        public decimal price { get; set; }
        /// <summary>
        /// These bounds are int here, whereas ws_min_max_golfer stores its bounds as short.
        /// </summary>
        public int golfer_min { get; set; }
        public int golfer_max { get; set; }
    }
}

/*
 * Links time and golfer_name strings to a decimal price value.
 */
namespace Master.Api
{
    public class ws_info_price
    {
        public string time { get; set; }
        public string golfer_name { get; set; }
        public decimal price { get; set; }
    }
}

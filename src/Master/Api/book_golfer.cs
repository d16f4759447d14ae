/*
 * Holds one golfer entry; price is a string, so it must be parsed before any arithmetic.
 */
namespace Master.Api
{
    public class book_golfer
    {
        public string pk { get; set; }
        public string gk { get; set; }
        public string type { get; set; }
        public string price { get; set; }
        public string member_id { get; set; }
        public string name { get; set; }
    }
}

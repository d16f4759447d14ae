/*
 * Holds one cart entry; price and count are strings, so callers must parse them before doing
 * arithmetic.
 */
namespace Master.Api
{
    public class book_cart
    {
        public string pk { get; set; }
        public string gk { get; set; }
        public string price { get; set; }
        public string count { get; set; }
    }
}

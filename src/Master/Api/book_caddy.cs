/*
 * Holds one caddy entry with every value, price included, carried as a string.
 */
namespace Master.Api
{
    public class book_caddy
    {
        public string pk { get; set; }
        public string gk { get; set; }
        public string type { get; set; }
        public string price { get; set; }
        public string id { get; set; }
    }
}

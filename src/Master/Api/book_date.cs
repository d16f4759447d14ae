/*
 * Holds one date entry as two strings, pk and hole_type.
 */
namespace Master.Api
{
    public class book_date
    {
        public string pk { get; set; }
        public string hole_type { get; set; }
    }
}

/*
 * Holds one time entry as a pk and gk string pair.
 */
namespace Master.Api
{
    public class book_time
    {
        public string pk { get; set; }
        public string gk { get; set; }
    }
}

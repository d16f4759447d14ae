/*
 * Pairs a year string with an int amount, which is zero when unset.
 */
namespace Master.Api
{
    public class member_book_statistic_year
    {
        public string year { get; set; }
        public int amount { get; set; }
    }
}

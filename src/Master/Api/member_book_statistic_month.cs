/*
 * Pairs a month string with an int amount, which is zero when unset.
 */
namespace Master.Api
{
    public class member_book_statistic_month
    {
        public string month { get; set; }
        public int amount { get; set; }
    }
}

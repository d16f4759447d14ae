/*
 * Carries four integer counts; they are plain int rather than nullable, so each one reads zero
 * when unset.
 */
namespace Master.Api
{
    public class book_information
    {
        public int teetime_all { get; set; }
        public int teetime_book { get; set; }
        public int teetime_blank { get; set; }
        public int golfer_book { get; set; }
    }
}

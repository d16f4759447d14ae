/*
 * Holds one rental entry; rental_fee and count are both strings, so a total needs both parsed
 * before they can be multiplied.
 */
namespace Master.Api
{
    public class book_rent
    {
        public string pk { get; set; }
        public string gk { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string rental_fee { get; set; }
        public string count { get; set; }
    }
}

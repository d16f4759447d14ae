/*
 * Groups the seven per-section lists of one booking into a single object. Each list is nullable
 * and has no initializer, so any section never assigned stays null rather than empty.
 */
using System.Collections.Generic;

namespace Master.Api
{
    public class BookingList
    {
        public List<book_contact>? book_contact { get; set; }
        public List<book_date>? book_date { get; set; }
        public List<book_time>? book_time { get; set; }
        public List<book_golfer>? book_golfer { get; set; }
        public List<book_cart>? book_cart { get; set; }
        public List<book_caddy>? book_caddy { get; set; }
        public List<book_rent>? book_rent { get; set; }
    }
}

/*
 * Carries one round-out row; teetime and by_dt are non-nullable DateTime values, so they read
 * DateTime.MinValue if never assigned.
 */
using System;

namespace Master.Api
{
    public class cd_caddy_round_out
    {
        public DateTime teetime { get; set; }
        public string course { get; set; }
        public string booking_number { get; set; }
        public string hole_type { get; set; }
        public string gf_golfer_group_id { get; set; }
        public string book_name { get; set; }
        public string booking_status { get; set; }
        public DateTime by_dt { get; set; }
    }
}

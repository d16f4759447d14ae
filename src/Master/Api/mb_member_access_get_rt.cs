/*
 * Holds the country, city, platform and sy_dt values for one access record, all as strings.
 */
namespace Master.Api
{
    public class mb_member_access_get_rt
    {
        public string country { get; set; }
        public string city { get; set; }
        public string platform { get; set; }
        public string sy_dt { get; set; }
    }
}

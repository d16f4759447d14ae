/*
 * Wraps a single day_type string and has no other members.
 */
namespace Master.Api
{
    public class ws_day_type
    {
        public string day_type { get; set; }
    }
}

/*
 * Wraps a single day_type string, which is null until assigned.
 */
namespace Master.Api
{
    public class gf_day_type
    {
        public string day_type { get; set; }
    }
}

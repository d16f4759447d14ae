/*
 * Wraps a single course string, which is null until assigned.
 */
namespace Master.Api
{
    public class gf_course
    {
        public string course { get; set; }
    }
}

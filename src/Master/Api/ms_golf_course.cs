namespace Master.Api
{
    /// <summary>
    /// A golf course and the base address of its own API. is_active is 'Y' for a course that can be used.
    /// </summary>
    public class ms_golf_course
    {
        public string id { get; set; }
        public string name { get; set; }
        public string host { get; set; }
        public string api { get; set; }
        public string error { get; set; }
        public char is_active { get; set; }
    }
}

/*
 * Holds short min_golfer and max_golfer bounds plus an error string; nothing here stops min
 * exceeding max.
 */
namespace Master.Api
{
    public class ws_min_max_golfer
    {
        public short min_golfer { get; set; }
        public short max_golfer { get; set; }
        public string error { get; set; }
    }
}

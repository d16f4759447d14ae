/*
 * Holds a golfer group id and name together with an Int16 priority.
 */
using System;

namespace Master.Api
{
    public class gf_golfer_group
    {
        public string id { get; set; }
        public string name { get; set; }
        public Int16 priority { get; set; }
    }
}

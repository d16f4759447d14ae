/*
 * Pairs an id, name and type_hole with an Int16 price, which is capped at 32767.
 */
using System;

namespace Master.Api
{
    public class cd_caddy_rate
    {
        public string id { get; set; }
        public string name { get; set; }
        public string type_hole { get; set; }
        public Int16 price { get; set; }
    }
}

/*
 * Pairs a cart rate code, cart group and type_hole with a Double price.
 */
using System;

namespace Master.Api
{
    public class ct_cart_rate
    {
        public string code { get; set; }
        public string ct_cart_group { get; set; }
        public string type_hole { get; set; }
        public Double price { get; set; }
    }
}

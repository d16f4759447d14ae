/*
 * Wraps one Int16 maximum_book_teetime value, which reads 0 when unset.
 */
using System;

namespace Master.Api
{
    public class gf_maximum_book_teetime
    {
        public Int16 maximum_book_teetime { get; set; }
    }
}

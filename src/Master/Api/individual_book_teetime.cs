/*
 * Carries a teetime_qid and member_qid with an Int16 book_count, which is zero when unset.
 */
using System;

namespace Master.Api
{
    public class individual_book_teetime
    {
        public string teetime_qid { get; set; }
        public string member_qid { get; set; }
        public Int16 book_count { get; set; }
    }
}

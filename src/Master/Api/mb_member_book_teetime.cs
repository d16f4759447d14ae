/*
 * Has the same three fields as individual_book_teetime: teetime_qid, member_qid and an Int16
 * book_count.
 */
using System;

namespace Master.Api
{
    public class mb_member_book_teetime
    {
        public string teetime_qid { get; set; }
        public string member_qid { get; set; }
        public Int16 book_count { get; set; }
    }
}

/*
 * Carries the ids for one tee time booking plus green_fee as a float, which reads 0 when unset.
 */
namespace Master.Api
{
    public class in_book_teetime
    {
        public string ms_individual_qid { get; set; }
        public string teetime_qid { get; set; }
        public string ms_golfer_id { get; set; }
        public string ms_golfer_id_ref { get; set; }
        public float green_fee { get; set; }
    }
}

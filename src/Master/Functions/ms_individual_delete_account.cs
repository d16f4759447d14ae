/*
 * A plain data object that carries a single string, ms_individual_qid.
 */
namespace Master.Functions
{
    public class ms_individual_delete_account
    {
        public string ms_individual_qid { get; set; }
    }
}

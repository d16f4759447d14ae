/*
 * Carries one member profile in which every field is a string, including transfer_count and the
 * birthday, buy_date and exp_date values. Counts and dates therefore need parsing before any
 * arithmetic or comparison, and any field never assigned reads null.
 */
namespace Master.Api
{
    public class mb_member_profile
    {
        public string member_type { get; set; }
        public string main_type { get; set; }
        public string business_type { get; set; }
        public string group_type { get; set; }
        public string transfer_count { get; set; }
        public string company_name { get; set; }
        public string authorized_name { get; set; }
        public string name_th { get; set; }
        public string name_en { get; set; }
        public string birthday { get; set; }
        public string nation { get; set; }
        public string home_phone { get; set; }
        public string work_phone { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string buy_date { get; set; }
        public string exp_date { get; set; }
    }
}

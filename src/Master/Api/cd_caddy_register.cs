/*
 * Carries one caddy register row, including its credential and card fields. The nullable DateTime
 * fields may be absent, while birthday and by_dt fall back to DateTime.MinValue when unset.
 */
using System;

namespace Master.Api
{
    public class cd_caddy_register
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string id { get; set; }
        public Int16 cd_caddy_group_qid { get; set; }
        public string card_id { get; set; }
        public string img { get; set; }
        public string nickname { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public DateTime birthday { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string description { get; set; }
        public string password { get; set; }
        public string pin_password { get; set; }
        public Char is_active { get; set; }

        public string ref_code { get; set; }
        /// <summary>
        /// Nullable, so a missing expiry stays null instead of reading as DateTime.MinValue.
        /// </summary>
        public DateTime? expried_code { get; set; }
        public string card_ref { get; set; }
        public DateTime? card_dt { get; set; }
        public DateTime? card_ep { get; set; }
        public string card_user { get; set; }

        public string by_user { get; set; }
        public DateTime by_dt { get; set; }
        /// <summary>
        /// error sits on the same object as the row data, so a single instance can carry both data
        /// and a failure message together.
        /// </summary>
        public string error { get; set; }
    }
}

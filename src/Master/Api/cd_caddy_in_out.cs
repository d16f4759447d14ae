/*
 * Carries one cd_caddy_in_out row in which every field, the coordinates included, is a string
 * except by_dt, which is a non-nullable DateTime.
 */
using System;

namespace Master.Api
{
    public class cd_caddy_in_out
    {
        public string qid { get; set; }
        public string ms_company_id { get; set; }
        public string machine_code { get; set; }
        public string cd_caddy_register_qid { get; set; }
        public string cd_caddy_id { get; set; }
        public string time_stamp_type { get; set; }
        /// <summary>
        /// Longitude and latitude are strings, so any distance calculation must parse them first.
        /// </summary>
        public string longitude { get; set; }
        public string latitude { get; set; }
        public string ip { get; set; }
        public DateTime by_dt { get; set; }
    }
}

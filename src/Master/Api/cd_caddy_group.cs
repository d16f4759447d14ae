/*
 * Describes one caddy group, with its numeric keys as Int16 and is_active as a single Char.
 */
using System;

namespace Master.Api
{
    public class cd_caddy_group
    {
        public string ms_company_id { get; set; }
        public Int16 cd_cleaning_cost_qid { get; set; }
        public Int16 cd_register_cost_qid { get; set; }
        public Int16 qid { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// A Char defaults to '\0' when it is never assigned.
        /// </summary>
        public Char is_active { get; set; }
        public string by_user { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime by_dt { get; set; }
    }
}

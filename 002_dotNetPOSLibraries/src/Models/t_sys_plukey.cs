using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// PLU 键 (t_sys_plukey in item.db)
    /// </summary>
    [Serializable]
    public class t_sys_plukey
    {
        public string item_no { get; set; }
        public string item_name { get; set; }
        public string plu_key { get; set; }
        public string memo { get; set; }
    }
}

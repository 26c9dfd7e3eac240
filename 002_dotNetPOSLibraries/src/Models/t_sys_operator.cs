/*
 * Serializable pair of operator code and name, with plain pass-through properties.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// 操作员
    /// </summary>
    [Serializable]
    public class t_sys_operator
    {
        /// <summary>
        /// 操作员编码
        /// </summary>
        private string _oper_id;     
        /// <summary>
        /// Both fields start null; there is no initializer or constructor to set them.
        /// </summary>
        public string Oper_id
        {
            get { return _oper_id; }
            set { _oper_id = value; }
        }

        /// <summary>
        /// 操作员姓名
        /// </summary>
        private string _oper_name;
        public string Oper_name
        {
            get { return _oper_name; }
            set { _oper_name = value; }
        }
    }
}

namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// Table "t_rm_saleman" Row.<br />
    /// sertialize object for all connect mode
    /// </summary>
    /// <remarks>
    /// </remarks>
    public class t_rm_saleman
    {
        #region t_rm_saleman() : Constructor


        #endregion

        #region Property

        // ***** Property *****
        /// <summary>营业员代码 char(20) not null primary</summary>
        public string sale_id { get { return _sale_id; } set { _sale_id = value; } }
        /// <summary>营业员名 varchar(50) null</summary>
        public string sale_name { get { return _sale_name; } set { _sale_name = value; } }
        /// <summary>状态 char(1) null</summary>
        public string sale_status { get { return _sale_status; } set { _sale_status = value; } }

        #endregion

        #region Fields

        // ***** Field *****
        /// <summary>营业员代码 :char(20), not null, primary</summary>
        private string _sale_id;
        /// <summary>营业员名 :varchar(50), null</summary>
        private string _sale_name;
        /// <summary>状态 :char(1), null</summary>
        private string _sale_status;

        #endregion


    }
}

using System;


namespace dotNetPOS.Libraries.Models
{
    /// <summary>
    /// Table "t_rm_spec_price_ph" Row.<br />
    /// sertialize object for all connect mode
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable]
    public class t_rm_spec_price_ph
    {
        /// <summary>
        /// The constructor does nothing. All defaults come from the field initialisers below.
        /// </summary>
        public t_rm_spec_price_ph()
        {

        }

        #region Fields

        // ***** Field *****
        /// <summary>流水号 :decimal(0,0), not null</summary>
        private decimal _flow_no = 0;
        /// <summary>商品代码 :char(20), not null</summary>
        private string _item_no = null;
        /// <summary>商品名 :varchar(50), null</summary>
        private string _item_name = null;
        /// <summary>类型(固定价格/份量) :char(12), not null</summary>
        public string special_type = null;

        /// <summary>特价 :decimal(12,4), null</summary>
        private decimal _spe_price = 0;
        /// <summary>特价数量 :decimal(0,0), null</summary>
        private decimal _sale_qty = 0;
        /// <summary>上限量 :decimal(0,0), null</summary>
        private decimal _limited_qty = 0;
        /// <summary>已销售量 :decimal(0,0), null</summary>
        private decimal _sold_qty = 0;
        /// <summary>原价格 :decimal(12,2), null</summary>
        private decimal _old_price = 0;
        /// <summary>品牌范围 :varchar(254), null</summary>
        private string _cls_brand_list = string.Empty;


        #endregion

        #region Property

        // ***** Property *****
        /// <summary>流水号 decimal(0,0) not null primary</summary>
        public decimal flow_no { get { return _flow_no; } set { _flow_no = value; } }
        /// <summary>商品代码 char(20) not null primary</summary>
        public string item_no { get { return _item_no; } set { _item_no = value; } }
        /// <summary>商品名 varchar(50) null</summary>
        public string item_name { get { return _item_name; } set { _item_name = value; } }
        /// <summary>特价 decimal(12,4) null</summary>
        public decimal spe_price { get { return _spe_price; } set { _spe_price = value; } }
        /// <summary>特价数量 decimal(0,0) null</summary>
        public decimal sale_qty { get { return _sale_qty; } set { _sale_qty = value; } }
        /// <summary>上限量 decimal(0,0) null</summary>
        public decimal limited_qty { get { return _limited_qty; } set { _limited_qty = value; } }
        /// <summary>已销售量 decimal(0,0) null</summary>
        public decimal sold_qty { get { return _sold_qty; } set { _sold_qty = value; } }
        /// <summary>原价格 decimal(12,2) null</summary>
        public decimal old_price { get { return _old_price; } set { _old_price = value; } }
        /// <summary>品牌范围 varchar(254) null</summary>
        public string cls_brand_list
        {
            // Starts empty, so a row with no brand range reads "" rather than null.
            get { return _cls_brand_list; }
            set { _cls_brand_list = value; }
        }

        #endregion
    }
}

/*
 * Holds one product's codes, names, classification, brand and supplier links, tax figures, prices
 * and stock settings as a mutable record. Every property reads and writes its private field
 * directly, with no validation, conversion or cross-field checks, so any value, including null,
 * empty or negative, is kept as given. Until set, the text fields are null and the Decimal fields
 * are zero. Nothing ties related fields together, so a code and its matching name, or the
 * different prices, must be kept consistent by whoever fills the object.
 */
using System;

namespace dotNetPOS.Libraries.BLL
{
     /// <summary>
     /// Marking the type serializable lets formatters that honour this attribute copy its private
     /// fields, so renaming or retyping a field changes the serialized shape and can break reading
     /// data stored earlier.
     /// </summary>
     [Serializable]
    public class Item
    {
        /// <summary>
        /// 商品编码
        /// </summary>
        private String no;
        public String No
        {
            get { return no; }
            set { no = value; }
        }
        /// <summary>
        ///商品名称 
        /// </summary>
        private String name;
        public String Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 商品小类
        /// </summary>
        private String subNo;
        public String SubNo
        {
            get { return subNo; }
            set { subNo = value; }
        }
        /// <summary>
        ///助记符 
        /// </summary>
        private String rem;
        public String Rem
        {
            get { return rem; }
            set { rem = value; }
        }
        /// <summary>
        /// 单位 
        /// </summary>
        private String unit;
        public String Unit
        {
            get { return unit; }
            set { unit = value; }
        }
        /// <summary>
        /// 货号 
        /// </summary>
        private String size;
        public String Size
        {
            get { return size; }
            set { size = value; }
        }
        /// <summary>
        /// 采购规格
        /// </summary>
        private Decimal purchaseSpec;
        public Decimal PurchaseSpec
        {
            get { return purchaseSpec; }
            set { purchaseSpec = value; }
        }
        /// <summary>
        /// 品牌编码
        /// </summary>
        private String brand;
        /// <summary>
        /// Brand and BrandNo are separate fields with no link between them, and BrandName is not
        /// looked up from either, so callers must set all three to agree.
        /// </summary>
        public String Brand
        {
            get { return brand; }
            set { brand = value; }
        }
        /// <summary>
        /// 商品中类
        /// </summary>
        private String classNo;
        /// <summary>
        /// ClassNo, SubNo and ClassName are stored separately, and nothing checks that the subclass
        /// or the name matches the class code.
        /// </summary>
        public String ClassNo
        {
            get { return classNo; }
            set { classNo = value; }
        }
        /// <summary>
        ///商品销项税 
        /// </summary>
        private Decimal saleTax;
        /// <summary>
        /// SaleTax and PurchaseTax are plain Decimal values, and this class applies neither of them
        /// to any price.
        /// </summary>
        public Decimal SaleTax
        {
            get { return saleTax; }
            set { saleTax = value; }
        }
        /// <summary>
        /// 商品进项税
        /// </summary>
        private Decimal purchaseTax;
        public Decimal PurchaseTax
        {
            get { return purchaseTax; }
            set { purchaseTax = value; }
        }
        /// <summary>
        ///商品库存 
        /// </summary>
        private String itemStock;
        /// <summary>
        /// Stock is held as text here, unlike the Decimal StockQty, so callers must parse it before
        /// any arithmetic or comparison.
        /// </summary>
        public String ItemStock
        {
            get { return itemStock; }
            set { itemStock = value; }
        }
        /// <summary>
        ///组合商品状态 
        /// </summary>
        private String combineSta;
        /// <summary>
        /// CombineSta is free text, and the class defines no allowed values for it.
        /// </summary>
        public String CombineSta
        {
            get { return combineSta; }
            set { combineSta = value; }
        }
        /// <summary>
        /// 品牌名称
        /// </summary>
        private String brandName;
        public String BrandName
        {
            get { return brandName; }
            set { brandName = value; }
        }
        /// <summary>
        /// 品牌代码
        /// </summary>
        private String brandNo;
        public String BrandNo
        {
            get { return brandNo; }
            set { brandNo = value; }
        }
        /// <summary>
        /// 供应商编码
        /// </summary>
        private String supplierNo;
        /// <summary>
        /// SupplierName is not derived from SupplierNo, and both are stored exactly as assigned.
        /// </summary>
        public String SupplierNo
        {
            get { return supplierNo; }
            set { supplierNo = value; }
        }
        /// <summary>
        ///供应商名称 
        /// </summary>
        private String supplierName;
        public String SupplierName
        {
            get { return supplierName; }
            set { supplierName = value; }
        }
        /// <summary>
        /// 类型名称
        /// </summary>
        private String className;
        public String ClassName
        {
            get { return className; }
            set { className = value; }
        }
        /// <summary>
        ///采购单价 
        /// </summary>
        private Decimal unitPrice;
        /// <summary>
        /// The price fields from UnitPrice to CostPrice carry no ordering or relation between them,
        /// so for example a VipPrice above SalePrice is accepted unchanged.
        /// </summary>
        public Decimal UnitPrice
        {
            get { return unitPrice; }
            set { unitPrice = value; }
        }
        /// <summary>
        /// 标准售价
        /// </summary>
        private Decimal basePrice;
        public Decimal BasePrice
        {
            get { return basePrice; }
            set { basePrice = value; }
        }
        /// <summary>
        /// 门店零售价
        /// </summary>
        private Decimal salePrice;
        public Decimal SalePrice
        {
            get { return salePrice; }
            set { salePrice = value; }
        }
        /// <summary>
        /// 会员价
        /// </summary>
        private Decimal vipPrice;
        public Decimal VipPrice
        {
            get { return vipPrice; }
            set { vipPrice = value; }
        }
        /// <summary>
        /// 调拨价
        /// </summary>
        private Decimal transPrice;
        public Decimal TransPrice
        {
            get { return transPrice; }
            set { transPrice = value; }
        }
        /// <summary>
        /// 成本价
        /// </summary>
        private Decimal costPrice;
        public Decimal CostPrice
        {
            get { return costPrice; }
            set { costPrice = value; }
        }
        /// <summary>
        /// 安全库存
        /// </summary>
        private Decimal stockQty;
        /// <summary>
        /// Quantities and rates such as StockQty, SuplyRate and LifeDays are Decimal, so fractional
        /// and negative values pass through without rounding or rejection.
        /// </summary>
        public Decimal StockQty
        {
            get { return stockQty; }
            set { stockQty = value; }
        }
        /// <summary>
        /// 供货率 
        /// </summary>
        private Decimal suplyRate; 
        public Decimal SuplyRate
        {
            get { return suplyRate; }
            set { suplyRate = value; }
        }
        /// <summary>
        /// 保质期天数
        /// </summary>
        private Decimal lifeDays;
        public Decimal LifeDays
        {
            get { return lifeDays; }
            set { lifeDays = value; }
        }
    }
}

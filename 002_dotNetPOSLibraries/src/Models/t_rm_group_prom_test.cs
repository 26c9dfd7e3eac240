/*
 * Holds one item's working figures for a group promotion: item, sheet and group identifiers with
 * an item name, plus quantities, prices and an integer rate. All numbers start at 0. The class is
 * serializable and does no calculation itself.
 */
using System;

namespace dotNetPOS.Libraries.Models
{
    [Serializable()]
    public class t_rm_group_prom_test
    {
        private string _item_no;
        private string _sheet_no;
        private string _item_name;
        private string _group_no;
        /// <summary>
        /// Backing field for the public beginQty property. The field and property names differ, so
        /// search for beginQty when tracing reads and writes.
        /// </summary>
        private decimal _qty = 0;
        private decimal _sale_price = 0;
        /// <summary>
        /// An int, unlike the decimal quantities and prices, so a fractional rate cannot be stored
        /// here.
        /// </summary>
        private int _rate = 0;
        private decimal _sale_qty = 0;
        private decimal _source_price = 0;


        public string item_no
        {
            get { return _item_no; }
            set { _item_no = value; }
        }

        public string sheet_no
        {
            get { return _sheet_no; }
            set { _sheet_no = value; }
        }

        public string item_name
        {
            get { return _item_name; }
            set { _item_name = value; }
        }

        public string group_no
        {
            get { return _group_no; }
            set { _group_no = value; }
        }

        public decimal beginQty
        {
            get { return _qty; }
            set { _qty = value; }
        }

        public decimal sale_price
        {
            get { return _sale_price; }
            set { _sale_price = value; }
        }

        public int rate
        {
            get { return _rate; }
            set { _rate = value; }
        }


        public decimal sale_qty
        {
            get { return _sale_qty; }
            set { _sale_qty = value; }
        }

        public decimal source_price
        {
            get { return _source_price; }
            set { _source_price = value; }
        }
    }
}

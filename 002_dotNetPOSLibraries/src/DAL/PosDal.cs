/*
 * Reads items and item classes from the item database for the front end. Each public item page
 * builds a where clause with its own parameters and hands it to QueryItems. QueryItems adds the
 * current time and branch, counts the matches, then selects rows through ItemSelect, which carries
 * the promotion-aware price. The class pages go through the private GetClsPage, which picks
 * classes by parent and renames their columns for each caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace dotNetPOS.Libraries.DAL
{
    /// <summary>
    /// 前台数据访问 (item.db / sale.db through DalBase)
    /// </summary>
    public class PosDal : DalBase
    {
        /// <summary>
        /// Sale price, or the price of a promotion of t_rm_spec_price running now for the branch.
        /// </summary>
        private const string ItemSelect = @"select i.item_no, i.item_name, i.item_rem, c.item_flag,
                cast(ifnull((select s.spe_price from t_rm_spec_price s
                        where s.item_no = i.item_no and @now between s.start_date and s.end_date
                          and (ifnull(s.branch_no, '') = '' or s.branch_no = @branch_no)
                        order by s.flow_no desc limit 1), i.sale_price) as real) as unit_price
            from t_bd_item_info i left join t_bd_item_cls c on c.item_clsno = i.item_clsno ";

        private DataTable QueryItems(string branchNo, string where, List<SQLiteParameter> paras, int start, int pageSize, out int count,
            bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            if (isNoComponent)
                where += " and i.item_no not in (select item_no from t_bd_item_combsplit)";
            // The time is passed as sortable text, so the between test against start_date and
            // end_date works when those columns hold the same form.
            paras.Add(new SQLiteParameter("@now", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
            paras.Add(new SQLiteParameter("@branch_no", branchNo));
            count = Convert.ToInt32(dbPosItem.GetObjectSingle("select count(*) from t_bd_item_info i where " + where, paras.ToArray()));

            // Without prices, rows come by item_no; with prices, by item_rem or by unit_price.
            // item_no breaks ties in each case, so the order is fixed from page to page.
            string order = !isDisplayPrice ? "i.item_no" : (isOrderByName ? "i.item_rem, i.item_no" : "unit_price, i.item_no");
            string sql = ItemSelect + "where " + where + " order by " + order;
            // A pageSize of 0 or less means no limit and every matching row comes back, which
            // GetItemAllData relies on.
            if (pageSize > 0)
            {
                sql += " limit @size offset @start";
                paras.Add(new SQLiteParameter("@size", pageSize));
                paras.Add(new SQLiteParameter("@start", start));
            }
            return dbPosItem.Query(sql, paras.ToArray());
        }

        /// <summary>
        /// 指定分类的商品分页数据 (item_no, item_name, item_rem, item_flag, unit_price)
        /// </summary>
        public DataTable GetItemPage(string branchNo, string itemclsNo, int iStartPosition, int pageSize, out int count,
            bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            List<SQLiteParameter> paras = new List<SQLiteParameter>() { new SQLiteParameter("@cls", itemclsNo) };
            return QueryItems(branchNo, "i.item_clsno = @cls", paras, iStartPosition, pageSize, out count, isDisplayPrice, isOrderByName, isNoComponent);
        }

        /// <summary>
        /// 多个分类的商品分页数据
        /// </summary>
        public DataTable GetItemPage(string branchNo, List<string> itemclsNo, int iStartPosition, int pageSize, out int count,
            bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            List<SQLiteParameter> paras = new List<SQLiteParameter>();
            List<string> names = new List<string>();
            // Each class gets its own numbered parameter, so two classes give "i.item_clsno in
            // (@cls0,@cls1)" and the values never enter the SQL text.
            for (int i = 0; i < itemclsNo.Count; i++)
            {
                names.Add("@cls" + i);
                paras.Add(new SQLiteParameter("@cls" + i, itemclsNo[i]));
            }
            return QueryItems(branchNo, "i.item_clsno in (" + string.Join(",", names) + ")", paras, iStartPosition, pageSize, out count, isDisplayPrice, isOrderByName, isNoComponent);
        }

        /// <summary>
        /// 全部商品
        /// </summary>
        public DataTable GetItemAllData(string branchNo, bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            int count;
            // "1 = 1" gives QueryItems a where that " and ..." can follow when isNoComponent is
            // set.
            return QueryItems(branchNo, "1 = 1", new List<SQLiteParameter>(), 0, 0, out count, isDisplayPrice, isOrderByName, isNoComponent);
        }

        /// <summary>
        /// 分类分页: classes whose parent is parentNo (empty = the big classes); pageIndex counts from 1.
        /// </summary>
        private DataTable GetClsPage(string parentNo, string noColumn, string remColumn, int pageIndex, int pageSize, out int count)
        {
            // pageIndex counts from 1, so page 3 with a size of 10 gives offset 20.
            SQLiteParameter[] paras = new SQLiteParameter[] {
                new SQLiteParameter("@parent", parentNo),
                new SQLiteParameter("@size", pageSize),
                new SQLiteParameter("@start", (pageIndex - 1) * pageSize) };
            // ifnull turns a null parent into '', so the big classes are found whether cls_parent
            // is null or empty.
            const string where = " from t_bd_item_cls where ifnull(cls_parent, '') = @parent";
            count = Convert.ToInt32(dbPosItem.GetObjectSingle("select count(*)" + where, paras));
            // The column aliases are joined into the SQL text; each comes from a constant in the
            // wrappers below.
            return dbPosItem.Query("select item_clsno as " + noColumn + ", item_clsname as " + remColumn + where +
                " order by item_clsno limit @size offset @start", paras);
        }

        /// <summary>
        /// 大分类分页数据 (cls_big_no, cls_big_rem)
        /// </summary>
        public DataTable GetBigClsPage(int pageIndex, int pageSize, out int count)
        {
            // An empty parent selects the top-level classes.
            return GetClsPage(string.Empty, "cls_big_no", "cls_big_rem", pageIndex, pageSize, out count);
        }

        /// <summary>
        /// 指定大分类的二级分类分页数据 (cls_no, cls_rem)
        /// </summary>
        public DataTable GetClsPage(string clsBigNo, int pageIndex, int pageSize, out int count)
        {
            return GetClsPage(clsBigNo, "cls_no", "cls_rem", pageIndex, pageSize, out count);
        }

        /// <summary>
        /// 指定二级分类的三级分类分页数据 (cls_no, cls_rem)
        /// </summary>
        public DataTable GetThreeClsPage(string clsClsNo, int pageIndex, int pageSize, out int count)
        {
            // Second- and third-level pages run the same query; only the parent passed in differs.
            return GetClsPage(clsClsNo, "cls_no", "cls_rem", pageIndex, pageSize, out count);
        }
    }
}

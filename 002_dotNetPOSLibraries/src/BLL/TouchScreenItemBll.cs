/*
 * Serves the touch-screen item picker with paged item lists for one or several categories, paged
 * big, second- and third-level category lists, and a full item table, each fetched through _dal.
 * It also offers two in-memory text searches over a full table the caller already holds. The
 * methods that take a category key check it first and return null without calling _dal when it is
 * blank or empty. The searches keep rows whose item_rem or item_no contains the search text, and
 * the paged search then slices those matches by position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using dotNetPOS.Libraries.DAL;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;
using dotNetPOS.Libraries.Utils;

namespace dotNetPOS.Libraries.BLL
{
    public class TouchScreenItemBll:BllBase
    {


        /// <summary>
        /// 获取指定分类的商品(或礼券)资料分页数据
        /// 商品有促销价格的按促销价显示，没有的按正常价格显示
        /// 返回的DataTable中的字段为item_no item_rem item_flag unit_price 
        /// </summary>
        /// <param name="itemclsNo">指定分类号</param>
        /// <param name="iStartPosition">从第几行开始取数据</param>
        /// <param name="pageSize">取多少行</param>
        /// <param name="count">一共有多少个商品</param>
        /// <param name="isDisplayPrice">是否显示价格</param>
        /// <param name="isOrderByName">在显示价格时，即isDisplayPrice=true，有效，为true则按名称拼音排序，为false则按价格排序</param>
        /// <returns>指定分类的商品资料分页数据</returns>
        public DataTable GetItemPage(string branchNo, string itemclsNo, int iStartPosition, int pageSize, ref int count, bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            DataTable dtItemPage = null;
            // A blank or whitespace-only category number returns null before any query, and count
            // keeps whatever value the caller passed in.
            if (SIString.TryStr(itemclsNo).Trim() == string.Empty) return dtItemPage;

            // count is passed to _dal as out, so on this path it is overwritten with the total
            // item count for the category, not the number of rows in the page.
            dtItemPage = _dal.GetItemPage(branchNo, itemclsNo, iStartPosition, pageSize, out count, isDisplayPrice, isOrderByName, isNoComponent);           
  
            return dtItemPage;
        }

        /// <summary>
        /// 获取指定分类的商品(或礼券)资料分页数据
        /// 商品有促销价格的按促销价显示，没有的按正常价格显示
        /// 返回的DataTable中的字段为item_no item_rem item_flag unit_price 
        /// </summary>
        /// <param name="itemclsNo">指定分类号</param>
        /// <param name="iStartPosition">从第几行开始取数据</param>
        /// <param name="pageSize">取多少行</param>
        /// <param name="count">一共有多少个商品</param>
        /// <param name="isDisplayPrice">是否显示价格</param>
        /// <param name="isOrderByName">在显示价格时，即isDisplayPrice=true，有效，为true则按名称拼音排序，为false则按价格排序</param>
        /// <returns>指定分类的商品资料分页数据</returns>
        public DataTable GetItemPage(string branchNo, List<string> itemclsNo, int iStartPosition, int pageSize, ref int count, bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            DataTable dtItemPage = null;
            // Only an empty list is rejected here; the entries inside the list go to _dal
            // unchecked.
            if (itemclsNo.Count <= 0) return dtItemPage;
            dtItemPage = _dal.GetItemPage(branchNo, itemclsNo, iStartPosition, pageSize, out count, isDisplayPrice, isOrderByName, isNoComponent);

            return dtItemPage;
        }

        /// <summary>
        /// 获取大分类资料分页数据
        /// 返回的DataTable中的字段为cls_big_no cls_big_rem
        /// </summary>
        /// <param name="pageIndex">几页</param>
        /// <param name="pageSize">取多少行</param>
        /// <param name="count">一共有多少个大分类</param>
        /// <returns>大分类资料分页数据</returns>
        public DataTable GetBigClsPage(int pageIndex, int pageSize, out int count)
        {
            // There is no argument check: pageIndex and pageSize go straight to _dal, and count is
            // always assigned by it.
            return _dal.GetBigClsPage(pageIndex, pageSize, out count);
        }

        /// <summary>
        /// 获取指定大分号的二分类资料分页数据
        /// 返回的DataTable中的字段为cls_no cls_rem
        /// </summary>
        /// <param name="pageIndex">几页</param>
        /// <param name="pageSize">取多少行</param>
        /// <param name="count">一共有多少个小分类</param>
        /// <returns>指定大分号的二分类资料分页数据</returns>
        public DataTable GetClsPage(string clsBigNo, int pageIndex, int pageSize, ref int count)
        {
            DataTable dtClsPage = null;
            // A blank big-category number returns null and leaves count unchanged.
            if (SIString.TryStr(clsBigNo).Trim() == string.Empty) return dtClsPage;

            dtClsPage = _dal.GetClsPage(clsBigNo, pageIndex, pageSize, out count);

            return dtClsPage;
        }

        /// <summary>
        /// 获取指定二分类的三分类资料分页数据
        /// 返回的DataTable中的字段为cls_no cls_rem
        /// </summary>
        /// <param name="clsClsNo">指定二分类</param>
        /// <param name="pageIndex">几页</param>
        /// <param name="pageSize">取多少行</param>
        /// <param name="count">一共有多少个小分类</param>
        /// <returns>指定二分类的小分类资料分页数据</returns>
        public DataTable GetThreeClsPage(string clsClsNo, int pageIndex, int pageSize, ref int count)
        {
            DataTable dtClsPage = null;
            if (SIString.TryStr(clsClsNo).Trim() == string.Empty) return dtClsPage;

            dtClsPage = _dal.GetThreeClsPage(clsClsNo, pageIndex, pageSize, out count);

            return dtClsPage;
        }

        /// <summary>
        /// 商品资料全部数据
        /// </summary>
        /// <returns>指定分类的商品资料全部数据</returns>
        public DataTable GetItemAllData(string branchNo, bool isDisplayPrice, bool isOrderByName, bool isNoComponent)
        {
            // Unlike GetItemPage there is no paging or category filter; all arguments go to _dal
            // as given.
            return _dal.GetItemAllData(branchNo, isDisplayPrice, isOrderByName, isNoComponent);           
        }

        /// <summary>
        /// Copies each row of dtAll whose item_rem or item_no contains rem into a new table with
        /// the same columns, and returns null rather than an empty table when nothing matches.
        /// Matching is a case-sensitive substring search through string.IndexOf, so an empty rem
        /// matches every row; for example, rem "12" keeps item_no "0123" and "1200".
        /// </summary>
        public DataTable GetItemAllByRem(DataTable dtAll, string rem)
        {
            // Clone copies the schema only, so ImportRow below can add copies of matching rows
            // without touching dtAll.
            DataTable dt = dtAll.Clone();
            foreach (DataRow row in dtAll.Rows)
            {
                if (SIString.TryStr(row["item_rem"]).IndexOf(rem) != -1
                    || SIString.TryStr(row["item_no"]).IndexOf(rem) != -1)
                {
                    dt.ImportRow(row);
                }
            }
            if (dt.Rows.Count > 0)
            {
                return dt;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Applies the same filter as the overload above, then returns only the matches at
        /// zero-based positions iStart to iStart + pageSize - 1 and sets count to the total number
        /// of matches. Example: with 23 matches, iStart 20 and pageSize 5 give rows 20 to 22 and
        /// count 23; iStart 30 gives an empty table, not null, and count 23.
        /// </summary>
        public DataTable GetItemAllByRem(DataTable dtAll, string rem, int iStart, int pageSize, ref int count)
        {
            DataTable dt = dtAll.Clone();
            DataTable result;
            int i;
            foreach (DataRow row in dtAll.Rows)
            {
                if (SIString.TryStr(row["item_rem"]).IndexOf(rem) != -1
                    || SIString.TryStr(row["item_no"]).IndexOf(rem) != -1)
                {
                    dt.ImportRow(row);
                }
            }
            // Null is returned only when no row matches, and count is then left as passed in.
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            result = dt.Clone();
            // Scans every match and keeps those inside the page window, so the cost grows with the
            // number of matches, not with the page size.
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if (i >= iStart &&
                   i < (iStart + pageSize))
                {
                    result.ImportRow(dt.Rows[i]);
                }
            }
            count = dt.Rows.Count;
            return result;
        }
    }
}

/*
 * Compares two sale-flow records by sale_price through Comparer.Default, giving the negative, zero
 * or positive result List.Sort expects.
 */
using System.Collections.Generic;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.BLL
{
   public class SaleFlowComparison
    {
           public static int SalePrice(t_rm_saleflow s1,t_rm_saleflow s2)
        {
            //按售价比较
            return System.Collections.Comparer.Default.Compare(s1.sale_price,s2.sale_price);
        }
    }
}

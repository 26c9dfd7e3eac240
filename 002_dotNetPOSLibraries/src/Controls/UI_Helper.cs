using System.Drawing.Drawing2D;

namespace dotNetPOS.Libraries.Controls
{
    /// <summary>
    /// UI 帮助
    /// </summary>
    public class UI_Helper
    {
        /// <summary>
        /// 给系统分配一个圆角矩形
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="width">宽度</param>
        /// <param name="height">高度</param>
        /// <returns></returns>
        public static GraphicsPath CreateRoundRect(float x, float y, float width, float height, float radius)
        {
            // width and height are used as the right and bottom coordinates, not as sizes from x
            // and y. radius is the arc box size. With x=0, width=100, radius=20, the top-right arc
            // box starts at 80.
            GraphicsPath gp = new GraphicsPath();
            // 左上角
            gp.AddArc(x, y, radius, radius, 180, 90);
            // 右上角
            gp.AddArc(width - radius, y, radius, radius, 270, 90);
            // 右下角
            gp.AddArc(width - radius, height - radius, radius, radius, 0, 90);
            // 左下角
            gp.AddArc(x, height - radius, radius, radius, 90, 90);
            // 闭合
            gp.CloseAllFigures();
            return gp;
        }
    }
}

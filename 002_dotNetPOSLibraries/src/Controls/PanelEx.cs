/*
 * Panel that paints an optional one-pixel border in BorderColor on one side or on all sides,
 * chosen through BorderType, and that can clip itself to a rounded rectangle. Double buffering,
 * ResizeRedraw and the Refresh in OnResize make the border repaint on every size change, so the
 * lines follow the new Width and Height. Rounding is not automatic: setting _setRoundRadius only
 * stores the value and refreshes the panel, and Round must then be called to build and assign the
 * clipped Region.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Models;

namespace dotNetPOS.Libraries.Controls
{
    public class PanelEx : System.Windows.Forms.Panel
    {
        /// <summary>
        /// DockStyle is reused as a border selector: Top, Left, Right and Bottom each draw one
        /// edge, Fill draws all four, and None draws nothing.
        /// </summary>
        private DockStyle _borderType = System.Windows.Forms.DockStyle.None;
        //此属性用于设置HeaderPanel的边框显示类型
        [Browsable(true), Description("显示边框")]
        public System.Windows.Forms.DockStyle BorderType
        {
            get { return _borderType; }
            set { _borderType = value; }
        }
        private Color _borderColor = Color.FromArgb(165, 172, 181);
        //此属性用于设置HeaderPanel的边框颜色
        [Browsable(true), Description("边框颜色")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public PanelEx()
        {
            // 通过以下设置减轻闪烁现象
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }
        public PanelEx(System.ComponentModel.IContainer container)
        {
            // 通过以下设置减轻闪烁现象
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Adding the panel to the container lets the container dispose it along with its other
            // components.
            container.Add(this);
            InitializeComponent();
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            using (Pen p = new Pen(_borderColor, 1))
            {
                switch (_borderType)
                {
                    case DockStyle.Top:
                        // Every border takes its extent from the control size, not the clip
                        // rectangle.
                        pe.Graphics.DrawLine(p, 0, 0, this.Width - 1, 0);
                        break;
                    case DockStyle.Left:
                        pe.Graphics.DrawLine(p, 0, 0, 0, this.Height - 1);
                        break;
                    case DockStyle.Right:
                        // Coordinates stop at Width - 1 and Height - 1 because a one-pixel line
                        // drawn at Width would fall outside the client area; for example, a 100 by
                        // 40 panel gets its right edge at x = 99.
                        pe.Graphics.DrawLine(p, this.Width - 1, 0, this.Width - 1, this.Height - 1);
                        break;
                    case DockStyle.Bottom:
                        pe.Graphics.DrawLine(p, 0, this.Height - 1, this.Width - 1, this.Height - 1);
                        break;
                    case DockStyle.Fill:
                        pe.Graphics.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);
                        break;
                    default:
                        // base.OnPaint is called above for every border type, so Paint handlers
                        // are always raised.
                        break;
                }
            }
        }
        private int _Radius = 0;

        [Description("圆角弧度(0为不要圆角)")]
        [Browsable(true)]
        public int _setRoundRadius
        {
            get { return _Radius; }
            set
            {
                // Negative radii are clamped to 0, which Round treats as no rounding.
                if (value < 0)
                {
                    _Radius = 0;
                }
                else
                {
                    _Radius = value;
                }
                this.Refresh();
            }
        }
        /// <summary>
        /// 让panel变成圆角(这个方法要放在负层控件的Load方法里)
        /// </summary>
        public void Round(System.Drawing.Region region)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = new GraphicsPath())
            {
                int X = 0;
                int Y = 0;
                int Width = this.Width;
                int Height = this.Height;
                int R = this._Radius; // 圆弧半径
                // With a radius of 0 the Region is left as it was, so an earlier rounding is not
                // undone.
                if (this._Radius > 0)
                {
                    System.Drawing.Graphics graph = this.CreateGraphics();
                    // Each arc's bounding square is R by R, so a corner curves over R / 2 pixels;
                    // for example, R = 20 on a 100 by 40 panel puts the top-right arc in the
                    // square from x 80 to 100. The four arcs run clockwise from the top-left
                    // corner, and CloseAllFigures joins them with straight edges.
                    path.AddArc(X, Y, R, R, 180, 90);
                    path.AddArc(Width - R, Y, R, R, 270, 90);
                    path.AddArc(Width - R, Height - R, R, R, 0, 90);
                    path.AddArc(X, Height - R, R, R, 90, 90);
                    path.CloseAllFigures();
                    // The Region is built from the size at the time of the call, so after a resize
                    // Round has to be called again for the clip to match.
                    this.Region = new Region(path);
                }

            }

        }
        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            this.Refresh();
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}

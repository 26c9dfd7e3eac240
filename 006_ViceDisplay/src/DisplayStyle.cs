/*
 * Supplies the sizes, colours and text styles for drawing a display made of a list of item rows
 * (index, name, affix, price, quantity, amount), a total strip and a title strip. The abstract
 * base fixes which values a style must give and resolves the font family once per instance. The
 * 800X600 subclass returns fixed numbers and builds each TextStyle lazily on first read. It caches
 * each style in a private field, so later reads return the same object with the same Font, brush
 * and StringFormat. Most of those fonts are built through FontName, which runs its installed-font
 * lookup the first time any of them is read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace ViceDisplay {
    /// <summary>
    /// 1.6.7.显示败奥尼样式
    /// </summary>
    public abstract class PlStyle1607 {
        /// <summary>
        /// Empty means not yet resolved. Once FontName fills it, with either the preferred or the
        /// fallback family, the installed-font scan is not repeated for this instance.
        /// </summary>
        private string _fontName = string.Empty;

        /// <summary>
        /// Returns the hard-coded preferred family when it is installed and otherwise the fallback
        /// family. A failure while enumerating installed fonts also ends in the fallback, so a
        /// caller never gets an empty name.
        /// </summary>
        public string FontName {
            get {
                if (String.IsNullOrEmpty(_fontName)) {
                    try {
                        // InstalledFontCollection lists the families installed on the machine. The
                        // loop below stops at the first family whose Name matches the preferred
                        // name exactly.
                        InstalledFontCollection myFont = new InstalledFontCollection();
                        //获取字体数组
                        FontFamily[] ffList = myFont.Families;
                        foreach (FontFamily ff in ffList) {
                            if (ff.Name == "微软雅黑") {
                                _fontName = "微软雅黑";
                                break;
                            }
                        }
                    }
                    catch (Exception ex) {
                        // The exception is logged and not rethrown, so control falls through to
                        // the fallback check below.
                        LogWriter.WriteErrLog(ex);
                    }
                    // Reached both when the preferred family is absent and after an exception. The
                    // fallback is stored in the field too, so later reads skip the scan.
                    if(string.IsNullOrEmpty(_fontName)) {
                        _fontName = "宋体";
                    }
                }
                return _fontName;
            }
        }

        /// <summary>
        /// 客户列表区域的宽度大小
        /// </summary>
        public abstract int PlLeftWidth { get; }
        /// <summary>
        /// 客户列表的每行的高度(不包括线的高度)
        /// </summary>
        public abstract int PlPay_dgvItems_Row_Height { get; }
        /// <summary>
        /// 行的分隔线条的颜色
        /// </summary>
        public abstract Color RowSeparatorLineColor { get; }
        /// <summary>
        /// 客户列表的ItemIndex字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemIndex_Style { get; }
        /// <summary>
        /// 客户列表的ItemName字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemName_Style { get; }
        /// <summary>
        /// 客户列表的ItemNameAffix字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemNameAffix_Style { get; }
        /// <summary>
        /// 客户列表的ItemPrice字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemPrice_Style { get; }
        /// <summary>
        /// 客户列表的ItemQty字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemQty_Style { get; }
        /// <summary>
        /// 客户列表的ItemAmt字体形状
        /// </summary>
        public abstract TextStyle DgvItems_ItemAmt_Style { get; }
        /// <summary>
        /// 总计区域的高度
        /// </summary>
        public abstract int PlPay_plTotal_Height { get; }
        /// <summary>
        /// 总计区域的Title字体形状
        /// </summary>
        public abstract TextStyle PlPay_plTotal_Title_Style { get; }
        /// <summary>
        /// 总计区域的Totoal字体形状
        /// </summary>
        public abstract TextStyle PlTotal_Amt_Style { get; }
        /// <summary>
        /// 图文区域的高度
        /// </summary>
        public abstract int PlPay_plTitle_Height { get; }
        /// <summary>
        /// 图文区域的Title字体形状
        /// </summary>
        public abstract TextStyle PlPay_plTitle_Title_Style { get; }
        /// <summary>
        /// 图文区域的Totoal字体形状
        /// </summary>
        public abstract TextStyle PlTitle_Amt_Style { get; }
    }
    /// <summary>
    /// 1.6.7.800X600分辨率的显示败奥尼样式
    /// </summary>
    public class PlStyle1607_800X600 : PlStyle1607 {
        /// <summary>
        /// Width of the item list area, returned as a constant for this layout.
        /// </summary>
        public override int PlLeftWidth {
            get { return 245; }
        }
        /// <summary>
        /// Per the base contract this excludes the separator line, so one row plus its line takes
        /// 50 plus that line's height.
        /// </summary>
        public override int PlPay_dgvItems_Row_Height {
            get { return 50; }
        }
        private Color _rowSeparatorLineColor = Color.Gainsboro;
        public override Color RowSeparatorLineColor {
            get { return this._rowSeparatorLineColor; }
        }

        /// <summary>
        /// Null until the first read of DgvItems_ItemIndex_Style. The other cached style fields
        /// below follow the same pattern.
        /// </summary>
        private TextStyle _dgvItems_ItemIndex_Style;

        /// <summary>
        /// Index column: 30 wide with IsPecent false, 9-point regular black text centred both ways.
        /// Fractional widths such as 0.45 appear in this class only where IsPecent is true, so a
        /// width and its flag should be changed together.
        /// </summary>
        public override TextStyle DgvItems_ItemIndex_Style {
            get {
                // Built once on first read and then returned as is. The Font and SolidBrush
                // created here live as long as this style object.
                if(_dgvItems_ItemIndex_Style == null) _dgvItems_ItemIndex_Style = new TextStyle() {
                    Width = 30,
                    TextFont = new Font(this.FontName, 9, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Top,
                    IsPecent = false,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _dgvItems_ItemIndex_Style;
            }
        }
        private TextStyle _dgvItems_ItemName_Style;

        /// <summary>
        /// Name column: Width 1 with IsPecent true, in 11-point text against 9 point for the index.
        /// Index, name and affix use Align Top, while price, quantity and amount use Align Bottom.
        /// </summary>
        public override TextStyle DgvItems_ItemName_Style {
            get {
                if(_dgvItems_ItemName_Style == null) _dgvItems_ItemName_Style = new TextStyle() {
                    Width = 1,
                    TextFont = new Font(this.FontName, 11, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Top,
                    IsPecent = true,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _dgvItems_ItemName_Style;
            }
        }
        private TextStyle _dgvItems_ItemNameAffix_Style;

        public override TextStyle DgvItems_ItemNameAffix_Style {
            get {
                // Affix: bold red 9-point text in a 20-wide slot with IsPecent false, aligned to
                // the far side horizontally and centred vertically.
                if(_dgvItems_ItemNameAffix_Style == null) _dgvItems_ItemNameAffix_Style = new TextStyle() {
					Width = 20,
                    TextFont = new Font(this.FontName, 9, FontStyle.Bold, GraphicsUnit.Point, (Byte)(134)),
					FontBrush = new SolidBrush(Color.Red),
					Align = TextAlign.Top,
					IsPecent = false,
					TextFormat = new StringFormat() {
						Alignment = StringAlignment.Far,
						LineAlignment = StringAlignment.Center
					}
				};
                return _dgvItems_ItemNameAffix_Style;
            }
        }
        private TextStyle _dgvItems_Price_Style;

        public override TextStyle DgvItems_ItemPrice_Style {
            get {
                // Price and amount widths are 0.45 and 0.55, both with IsPecent true, so together
                // they make 1. The quantity style that sits with them at Align Bottom has an
                // absolute width of 50.
                if(_dgvItems_Price_Style == null) _dgvItems_Price_Style = new TextStyle() {
                    Width = 0.45f,
                    TextFont = new Font("微软雅黑", 9, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Bottom,
                    IsPecent = true,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _dgvItems_Price_Style;
            }
        }
        private TextStyle _dgvItems_ItemQty_Style;

        public override TextStyle DgvItems_ItemQty_Style {
            get {
                // Quantity: 50 wide with IsPecent false, 9-point regular text, near-aligned
                // horizontally and centred vertically.
                if(_dgvItems_ItemQty_Style == null) _dgvItems_ItemQty_Style = new TextStyle() {
                    Width = 50,
                    TextFont = new Font(this.FontName, 9, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Bottom,
                    IsPecent = false,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _dgvItems_ItemQty_Style;
            }
        }
        private TextStyle _dgvItems_Amt_Style;

        public override TextStyle DgvItems_ItemAmt_Style {
            get {
                // Amount: the 0.55 share that pairs with the price's 0.45, drawn in 11 point like
                // the item name.
                if(_dgvItems_Amt_Style == null) _dgvItems_Amt_Style = new TextStyle() {
                    Width = 0.55f,
                    TextFont = new Font(this.FontName, 11, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Bottom,
                    IsPecent = true,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Near,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _dgvItems_Amt_Style;
            }
        }
        /// <summary>
        /// The total strip and the title strip are both 35 high in this layout.
        /// </summary>
        public override int PlPay_plTotal_Height {
            get { return 35; }
        }
        private TextStyle _plPay_plTotal_Title_Style;

        /// <summary>
        /// Title inside the total strip: 80 wide with IsPecent false, 15-point text centred in both
        /// directions with Align Center.
        /// </summary>
        public override TextStyle PlPay_plTotal_Title_Style {
            get {
                if(_plPay_plTotal_Title_Style == null) _plPay_plTotal_Title_Style = new TextStyle() {
                    Width = 80,
                    TextFont = new Font(this.FontName, 15, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Center,
                    IsPecent = false,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _plPay_plTotal_Title_Style;
            }
        }
        private TextStyle _plTotal_Amt_Style;

        /// <summary>
        /// Total amount: Width 0.9 with IsPecent true, in 15.25-point bold red text aligned to the
        /// far side of its area.
        /// </summary>
        public override TextStyle PlTotal_Amt_Style {
            get {
				if(_plTotal_Amt_Style == null) _plTotal_Amt_Style = new TextStyle() {
                    Width = 0.9f,
                    TextFont = new Font(this.FontName, 15.25f, FontStyle.Bold, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Red),
                    Align = TextAlign.Center,
                    IsPecent = true,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Far,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _plTotal_Amt_Style;
            }
        }
        /// <summary>
        /// Same 35 height as the total strip.
        /// </summary>
        public override int PlPay_plTitle_Height {
            get { return 35; }
        }
        private TextStyle _plPay_plTitle_Title_Style;

        /// <summary>
        /// Title in the title strip: 90 wide with IsPecent false, 10-point text centred in both
        /// directions.
        /// </summary>
        public override TextStyle PlPay_plTitle_Title_Style {
            get {
				if(_plPay_plTitle_Title_Style == null) _plPay_plTitle_Title_Style = new TextStyle() {
                    Width = 90,
                    TextFont = new Font(this.FontName, 10, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Center,
                    IsPecent = false,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _plPay_plTitle_Title_Style;
            }
        }
        private TextStyle _plTitle_Amt_Style;

        /// <summary>
        /// Amount in the title strip: Width 0.8 with IsPecent true, 10-point regular black text
        /// aligned to the far side, matching the far alignment of the total amount.
        /// </summary>
        public override TextStyle PlTitle_Amt_Style {
            get {
				if(_plTitle_Amt_Style == null) _plTitle_Amt_Style = new TextStyle() {
                    Width = 0.8f,
                    TextFont = new Font(this.FontName, 10, FontStyle.Regular, GraphicsUnit.Point, (Byte)(134)),
                    FontBrush = new SolidBrush(Color.Black),
                    Align = TextAlign.Center,
                    IsPecent = true,
                    TextFormat = new StringFormat() {
                        Alignment = StringAlignment.Far,
                        LineAlignment = StringAlignment.Center
                    }
                };
                return _plTitle_Amt_Style;
            }
        }
    }
}

/*
 * Draws a list of receipt lines onto a Graphics surface, either a printed page or any other
 * surface the caller supplies, and sends that list to a named Windows printer. PrintOut stores the
 * list in _printData and starts a PrintDocument. Its PrintPage handler hands the list to
 * PrintOrShowContent, which draws an optional header logo, each text line with a barcode under
 * every line carrying a voucher number, then an optional footer logo. The layout advances a single
 * vertical position, pointY, down the page.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing;
using System.Windows.Forms;
using dotNetPOS.Libraries.Common;
using dotNetPOS.Libraries.Utils;
using dotNetPOS.Libraries.Models;
using ReportDesigner.BarcodeLib;

namespace dotNetPOS.Libraries.Devices
{
    /// <summary>
    /// 用于支持windows标准打印的打印类
    /// </summary>
    public class WinPrinter
    {
        /// <summary>
        /// This holds the list from the latest PrintOut call until the PrintPage event reads it. It
        /// must be set before Print is called.
        /// </summary>
        private List<t_pos_printer_out> _printData = null;
        /// <summary>
        /// 打印数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private void PrintPageEventHandler(object obj, PrintPageEventArgs e)
        {
            // Drawing starts at the page margin origin. PrintOut sets margins to zero, so this is
            // the page's top-left corner.
            PrintOrShowContent(e.Graphics, e.MarginBounds.X, e.MarginBounds.Y, _printData);
        }

        public void PrintOrShowContent(System.Drawing.Graphics gr, float x, float y, List<t_pos_printer_out> _listPrint)
        {
            float pointY = y;

            // A list with exactly one line of "." is drawn without logos, as is the footer below.
            if (RetailGlobal.IsPrnHeadLogo && !string.IsNullOrEmpty(RetailGlobal.HeadLogoPath) && System.IO.File.Exists(RetailGlobal.HeadLogoPath) && (_listPrint == null || _listPrint.Count != 1 || _listPrint[0].Text != "."))
            {
                string fileName = RetailGlobal.HeadLogoPath;
                // The image is disposed after drawing, so the logo file is released and the memory
                // is freed after printing.
                using (Image image = Image.FromFile(fileName))
                {
                    gr.DrawImage(image, x, y);
                    // The next text line starts 4 units below the logo; without a logo it starts
                    // at y.
                    pointY = y + image.Height + 4;
                }
            }



            // The font size comes from the local ini file, default "10". float.Parse throws if the
            // stored value is not a number.
            string sFont_Size = IniFileHelper.GetLocalSysParam("pos", "print_fontsize", "10", RetailGlobal.InitFile);
            float fontsize = float.Parse(sFont_Size);
            // The list must not be null here, because the loop enumerates it even though the logo
            // checks allow null.
            foreach (t_pos_printer_out drPrint in _listPrint)
            {
                using (Font font = new Font("宋体", fontsize, FontStyle.Regular))
                {
                    gr.DrawString(drPrint.Text, font, Brushes.Black, x, pointY);
                    // Each line advances pointY by the font's line height, so lines stack without
                    // overlap.
                    pointY += font.GetHeight();
                    if (drPrint.Text.IndexOf("券号: ") >= 0) //打印批量礼券条形码
                    {

                        // The code is the 15 characters after the 4-character marker "券号: ".
                        // Substring throws if fewer than 15 characters follow it.
                        string _code = drPrint.Text.Substring(drPrint.Text.IndexOf("券号: ") + 4, 15);

                        Barcode b = new Barcode();

                        b.IncludeLabel = true;
                        b.Alignment = AlignmentPositions.CENTER;
                        var type = CodeType.CODE93;
                        // The barcode is a CODE93 image of 185 by 80 with its label centered. The
                        // next line starts 4 units below it.
                        using (Image imgOne = b.Encode(type, _code, 185, 80))
                        {
                            gr.DrawImage(imgOne, x, pointY);
                            pointY += imgOne.Height + 4;
                        }
                    }
                }
            }

            // The footer logo is placed 4 units below the last line or barcode.
            if (RetailGlobal.IsPrnFootLogo && !string.IsNullOrEmpty(RetailGlobal.FootLogoPath) && System.IO.File.Exists(RetailGlobal.FootLogoPath) && (_listPrint == null || _listPrint.Count != 1 || _listPrint[0].Text != "."))
            {
                pointY = pointY + 4;
                string fileName = RetailGlobal.FootLogoPath;
                using (Image image = Image.FromFile(fileName))
                {
                    gr.DrawImage(image, x, pointY);
                }
            }
        }

        /// <summary>
        /// 打印发送向指定打印机发送打印指令，打印指定内容
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <param name="listPrint">打印数据列表</param>
        public void PrintOut(string printerName, List<t_pos_printer_out> listPrint)
        {
            // Printing is skipped without error when printing is disabled, the list is empty or
            // null, or no printer name is given.
            if (!RetailGlobal.PosPrinter.IsAllowPrint) return;
            if (listPrint == null || listPrint.Count == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(printerName)) return;

            // The list must be stored before Print, because the PrintPage handler reads this
            // field, not a parameter.
            _printData = listPrint;
            try
            {
                //调用printDialog的被保护过的变量
                System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();
                PrintDocument pdc = new PrintDocument();
                pdc.DocumentName = "POS小票";
                pdc.PrinterSettings.PrinterName = printerName;
                // Zero margins let the drawing start at the page's top-left corner.
                pdc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                // StandardPrintController prints without the progress dialog that Windows Forms
                // shows by default.
                pdc.PrintController = new StandardPrintController();
                pdc.PrintPage += new PrintPageEventHandler(PrintPageEventHandler);
                pd.Document = pdc;
                // Print raises PrintPage once. The handler never sets HasMorePages, so all lines
                // go onto one page.
                pdc.Print();
            }
            catch (InvalidPrinterException ex)
            {
                // An invalid printer name and any other failure are handled the same way: logged
                // and shown to the user, not rethrown.
                Logger.Error(ex);
                MsgBox.Show(ex.Message, RetailGlobal.AppTitle);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                MsgBox.Show(ex.Message, RetailGlobal.AppTitle);
            }
        }
    }
}

using System.Drawing;
using ZXing;
using ZXing.Common;

namespace ReportDesigner.BarcodeLib
{
    /// <summary>
    /// 条码图片. The symbol is encoded by ZXing.Net; the image is width x height when the symbol
    /// fits, placed by Alignment, with the data printed under it when IncludeLabel is set.
    /// </summary>
    public class Barcode
    {
        public bool IncludeLabel { get; set; }

        public AlignmentPositions Alignment { get; set; }

        public Image Encode(CodeType type, string data, int width, int height)
        {
            BarcodeWriter writer = new BarcodeWriter()
            {
                Format = BarcodeFormat.CODE_93,
                Options = new EncodingOptions() { Width = width, Height = height, Margin = 0, PureBarcode = !IncludeLabel }
            };
            Bitmap symbol = writer.Write(data);
            if (symbol.Width >= width) return symbol;

            Bitmap image = new Bitmap(width, symbol.Height);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                int x = Alignment == AlignmentPositions.LEFT ? 0 : Alignment == AlignmentPositions.RIGHT ? width - symbol.Width : (width - symbol.Width) / 2;
                g.DrawImage(symbol, x, 0, symbol.Width, symbol.Height);
            }
            symbol.Dispose();
            return image;
        }
    }
}

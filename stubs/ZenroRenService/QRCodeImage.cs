// Stand-in for the supplier platform's QR images: a supplier's invite drawn as a real QR code (PNG).
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZXing;
using ZXing.QrCode;

namespace ZenroRenService
{
    public class QRCodeImage
    {
        public static byte[] Png(string text)
        {
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions { Width = 258, Height = 258, Margin = 1, CharacterSet = "UTF-8" }
            };
            using (Bitmap bitmap = writer.Write(text))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}

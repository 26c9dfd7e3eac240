/*
 * Holds one line of receipt text that Gfunc.PrintStrAlign has padded or aligned to a column width,
 * plus a flag marking it for large print. When that flag is set, the four-argument constructor
 * narrows the width according to the kind of printer in RetailGlobal.PosPrinter. PrtSrt can later
 * replace the text without realigning it.
 */
namespace dotNetPOS.Libraries.Common
{
    public class PrintString
    {
        private string _prtSrt = "";
        private bool _isBigSize = false;
        public PrintString(string strPrt, int intLen,TextAlign align)
        {
            _prtSrt = Gfunc.PrintStrAlign(strPrt, intLen, align);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strPrt">显示的文字</param>
        /// <param name="intLen">实际的字符长度,一个汉字算2</param>
        /// <param name="align">对齐方式</param>
        /// <param name="isBigSize">大内容</param>
        public PrintString(string strPrt, int intLen, TextAlign align,bool isBigSize)
        {
            _prtSrt = Gfunc.PrintStrAlign(strPrt, intLen, align);
            _isBigSize = isBigSize;
            //由于大内容字体相对较大需要重新设定一下内容长度
            if (_isBigSize)
            {
                if (RetailGlobal.PosPrinter != null)
                {
                    if (RetailGlobal.PosPrinter.IsWindowPrinter)
                    {
                        // Large print on a Windows printer fits fewer characters, so the width is
                        // divided and truncated: 40 / 1.23 = 32.5, which becomes 32.
                        _prtSrt = Gfunc.PrintStrAlign(strPrt, (int)(intLen / 1.23), align);
                    }
                    else if (RetailGlobal.PosPrinter._isHzPrinter)
                    {
                        // This printer kind uses a larger factor: 40 / 1.8 = 22.2, truncated to
                        // 22. With no printer, or another kind, the alignment computed above
                        // stays.
                        _prtSrt = Gfunc.PrintStrAlign(strPrt, (int)(intLen / 1.8), align);
                    }
                }
            }
        }
        public PrintString(string strPrt, int intLen)
        {
            _prtSrt = Gfunc.PrintStrAlign(strPrt, intLen, TextAlign.Left);
        }

        public PrintString(string strPrt)
        {
            // The text is stored exactly as given, with no padding or alignment.
            _prtSrt = strPrt;
        }
        public PrintString()
        {
        }

        public string PrtSrt
        {
            get { return _prtSrt; }
            set { _prtSrt = value; }
        }

        public bool IsBigSize
        {
            get { return _isBigSize; }
            set { _isBigSize = value; }
        }
    }
}

/*
 * Internal read-only contract exposing Encoded_Value, RawData and a list of error strings.
 */
using System.Collections.Generic;

namespace ReportDesigner.BarcodeLib
{
    /// <summary>
    /// 条码编码接口
    /// </summary>
    internal interface IBarcode
    {
        string Encoded_Value { get; }

        string RawData { get; }

        List<string> Errors { get; }
    }
}

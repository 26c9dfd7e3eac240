/*
 * Defines barcode alignment, label position and image save format enums, each with explicit values
 * counted from 0, so stored integers map back unchanged.
 */
namespace ReportDesigner.BarcodeLib
{
    /// <summary>
    /// 条码对齐方式
    /// </summary>
    public enum AlignmentPositions
    {
        CENTER = 0,
        LEFT = 1,
        RIGHT = 2
    }

    /// <summary>
    /// 条码标签位置
    /// </summary>
    public enum LabelPositions
    {
        TOPLEFT = 0,
        TOPCENTER = 1,
        TOPRIGHT = 2,
        BOTTOMLEFT = 3,
        BOTTOMCENTER = 4,
        BOTTOMRIGHT = 5
    }

    /// <summary>
    /// 条码图片保存格式
    /// </summary>
    public enum SaveTypes
    {
        JPG = 0,
        BMP = 1,
        PNG = 2,
        GIF = 3,
        TIFF = 4,
        /// <summary>
        /// UNSPECIFIED takes 5, after the five concrete formats.
        /// </summary>
        UNSPECIFIED = 5
    }
}

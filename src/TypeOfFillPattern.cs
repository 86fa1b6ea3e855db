/*
 * Names the cell fill patterns as one int enum, with plain and hatched patterns first and gradient
 * fills after them, each member's value being the code it stands for.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Fill pattern of a cell; the values are the BIFF8 XF pattern codes, followed by the gradient fills of .xlsx.
    /// </summary>
    public enum TypeOfFillPattern
    {
        /// <summary>
        /// None = 0 is also the value a field of this type holds before it is set.
        /// </summary>
        None = 0,
        Solid = 1,
        MediumGray = 2,
        DarkGray = 3,
        LightGray = 4,
        DarkHorizontal = 5,
        DarkVertical = 6,
        DarkDown = 7,
        DarkUp = 8,
        DarkGrid = 9,
        DarkTrellis = 10,
        LightHorizontal = 11,
        LightVertical = 12,
        LightDown = 13,
        LightUp = 14,
        LightGrid = 15,
        LightTrellis = 16,
        Gray125 = 17,
        Gray0625 = 18,
        /// <summary>
        /// 0x13 is 19, one past Gray0625 = 18, so the members cover every integer from 0 to 0x23
        /// (35) with no gap or duplicate.
        /// </summary>
        GradientHorizontal = 0x13,
        GradientHorizontalRevers = 0x14,
        GradientHorizontalCenter = 0x15,
        GradientVertical = 0x16,
        GradientVerticalRevers = 0x17,
        GradientVarticalCenter = 0x18,
        GradientDiagonalUp = 0x19,
        GradientDiagonalUpRevers = 0x1A,
        GradientDiagonalUpCenter = 0x1B,
        GradientDiagonalDown = 0x1C,
        GradientDiagonalDownRevers = 0x1D,
        GradientDiagonalDownCenter = 0x1E,
        GradientFromCornerTopLeft = 0x1F,
        GradientFromCornerTopRight = 0x20,
        GradientFromCornerBottomLeft = 0x21,
        GradientFromCornerBottomRigth = 0x22,
        GradientFromCenter = 0x23
    }
}

/*
 * Holds the fixed option sets used by the PDF code, with most members tagged by an attribute that
 * carries extra numbers.
 */
using solritra.lib.common;

namespace solritra.lib.pdf
{
    public enum TextAlignment
    {
        /// <summary>
        /// RIGHT and CENTER carry swapped attribute values, 2 and 1, so for them the attribute
        /// never equals the member's own number.
        /// </summary>
        [TextAlignmentAttr(0)]
        ALIGN_LEFT = 0,
        [TextAlignmentAttr(2)]
        ALIGN_RIGHT = 1,
        [TextAlignmentAttr(1)]
        ALIGN_CENTER = 2,
    }

    public enum ImageProfile
    {
        /// <summary>
        /// The first argument is the member's number plus one, e.g. IMAGE_TOP is 3 and carries 4.
        /// </summary>
        [ImageProfileAttr(1, 5, 0, 0, 4)]
        IMAGE_LEFT = 0,
        [ImageProfileAttr(2, 5, 0, 0, 4)]
        IMAGE_RIGHT = 1,
        [ImageProfileAttr(3, 5, 0, 0, 4)]
        IMAGE_BOTTOM = 2,
        [ImageProfileAttr(4, 5, 0, 0, 6)]
        IMAGE_TOP = 3,
        [ImageProfileAttr(5, 5, 0, 0, 6)]
        IMAGE_CENTER = 4,
    }

    public enum DefaultColor {
        /// <summary>
        /// Components run from 0 to 255 in red, green, blue order, as RED's 255, 0, 0 shows.
        /// </summary>
        [DefaultColorAttr(255, 255, 255)]
        WHITE=0,
        [DefaultColorAttr(192, 192, 192)]
        LIGHT_GRAY=1,
        [DefaultColorAttr(128, 128, 128)]
        GRAY=2,
        [DefaultColorAttr(64, 64, 64)]
        DARK_GRAY=3,
        [DefaultColorAttr(0,0,0)]
        BLACK=4,
        [DefaultColorAttr(255, 0, 0)]
        RED=5,
        [DefaultColorAttr(255, 175, 175)]
        PINK=6,
        [DefaultColorAttr(255, 200, 0)]
        ORANGE=7,
        [DefaultColorAttr(255, 255, 0)]
        YELLOW=8,
        [DefaultColorAttr(0, 255, 0)]
        GREEN=9,
        [DefaultColorAttr(255, 0, 255)]
        MAGENTA=10,
        [DefaultColorAttr(0, 255, 255)]
        CYAN=11,
        [DefaultColorAttr(0,0,255)]
        BLUE=12,
    }

    public enum DefaultFont
    {
        /// <summary>
        /// These members carry no attribute, only their number.
        /// </summary>
        D_Arial = 0,
        D_Georigia = 1,
        D_Tahoma = 2,
        D_Times = 3,
        D_Verdana = 4,
        S_Scripture = 5,
    }
}

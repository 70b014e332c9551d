/*
 * Holds a map border's Style and its skin type as an expression, both read by Map.GetExpressions.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapBorderSkin
    {
        public MapBorderSkin()
        {
        }

        public Style Style { get; set; }

        public ExpressionInfo MapBorderSkinType { get; set; }

        /// <summary>
        /// Numbered explicitly from 0 to 17. The skin type itself is stored in MapBorderSkinType as
        /// an expression, not as this enum.
        /// </summary>
        public enum BorderSkinType
        {
            None        = 0,   
            Emboss      = 1,
            Raised      = 2,
            Sunken      = 3,
            FrameThin1  = 4,
            FrameThin2  = 5,
            FrameThin3  = 6,
            FrameThin4  = 7,
            FrameThin5  = 8,
            FrameThin6  = 9,
            FrameTitle1 = 10,
            FrameTitle2 = 11,
            FrameTitle3 = 12,
            FrameTitle4 = 13,
            FrameTitle5 = 14,
            FrameTitle6 = 15,            
            FrameTitle7 = 16,            
            FrameTitle8 = 17
        }
    }
}

using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary> This class encapsulates the border skin settings. </summary>
    public sealed class MapBorderSkin
    {
        /// <summary> Specifies the border skin. </summary>
        public enum BorderSkinType
        {
            /// <summary> None </summary>
            None,
            /// <summary> Emboss </summary>
            Emboss,
            /// <summary> Raised </summary>
            Raised,
            /// <summary> Sunken </summary>
            Sunken,
            /// <summary> FrameThin1 </summary>
            FrameThin1,
            /// <summary> FrameThin2 </summary>
            FrameThin2,
            /// <summary> FrameThin3 </summary>
            FrameThin3,
            /// <summary> FrameThin4 </summary>
            FrameThin4,
            /// <summary> FrameThin5 </summary>
            FrameThin5,
            /// <summary> FrameThin6 </summary>
            FrameThin6,
            /// <summary> FrameTitle1 </summary>
            FrameTitle1,
            /// <summary> FrameTitle2 </summary>
            FrameTitle2,
            /// <summary> FrameTitle3 </summary>
            FrameTitle3,
            /// <summary> FrameTitle4 </summary>
            FrameTitle4,
            /// <summary> FrameTitle5 </summary>
            FrameTitle5,
            /// <summary> FrameTitle6 </summary>
            FrameTitle6,
            /// <summary> FrameTitle7 </summary>
            FrameTitle7,
            /// <summary> FrameTitle8 </summary>
            FrameTitle8
        }

        /// <summary>
        /// Can be null; Map.GetExpressions then yields only MapBorderSkinType from the skin.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Typed as an expression, not as BorderSkinType. Map.GetExpressions collects it whenever
        /// the skin is set, and drops it if it is null.
        /// </summary>
        public ExpressionInfo MapBorderSkinType { get; set; }
    }
}

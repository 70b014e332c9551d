/*
 * Pivot area kinds stored in a byte; Normal, not None, is the zero default.
 */
namespace GrapeCity.Olap
{
    enum PivotAreaType : byte
    {

        /// <summary>常规</summary>
        Normal,
        /// <summary>无</summary>
        None,

        /// <summary>数据</summary>
        Data,
        All,
        Origin,
        FieldButton,
        TopRight
    }
}

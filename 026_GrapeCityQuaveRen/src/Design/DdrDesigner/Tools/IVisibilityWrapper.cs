using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// This interface needed to provide abstract layout between wrappers and designers.
    /// </summary>
    public interface IVisibilityWrapper
    {
        /// <summary>
        /// Gets or sets expression which provides value for hidden item property.
        /// </summary>
        ExpressionInfo Hidden { get; set; }
    }
}

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a textbox for rendering.
    /// </summary>
    public interface ITextBox : ITextItem
    {
        #region public
        #region properties
        /// <summary>
        /// Key of the text box instance (its item key as text).
        /// </summary>
        string Key { get; }

        /// <summary>
        /// TabStops.
        /// </summary>
        IItemCollection<TabStop> TabStops { get; }
        /// <summary>
        /// CanGrow.
        /// </summary>
        bool CanGrow { get; }
        /// <summary>
        /// CanShrink.
        /// </summary>
        bool CanShrink { get; }
        /// <summary>
        /// Characteristics.
        /// </summary>
        Characteristics Characteristics { get; }

        /// <summary>
		/// ExpressionForValue.
		/// </summary>
		string ValueExpression { get; }

        /// <summary>
        /// ShrinkToFit.
        /// </summary>
        [System.Obsolete("Use IStyle.ShrinkToFit")]
        bool ShrinkToFit { get; }

        /// <summary>
        /// Angle.
        /// </summary>
        [System.Obsolete("Use IStyle.Angle")]
        float Angle { get; }

        #endregion
        #endregion
    }
}

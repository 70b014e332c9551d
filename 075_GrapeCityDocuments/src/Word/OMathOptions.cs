using DocumentFormat.OpenXml.Office2013.Word;
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// The options of <see cref="OMath"/> equations.
    /// </summary>
    public class OMathOptions : FormattingBag
    {
        /// <summary>
        /// Both arguments go straight to FormattingBag; this class adds no state of its own and
        /// keeps every value under the string key passed to Get/SetPropertyFormatting.
        /// </summary>
        internal OMathOptions(IFormattingSource2 a, string instanceTag)
            : base(a, instanceTag)
        {
        }

        /// <summary>
        /// The name of the font you want to use with an equation.
        /// By default, returns "Cambria Math".
        /// </summary>
        /// <remarks>Name is limited to 31 characters or less. Use empty string as a default value to
        /// remove this setting.
        /// </remarks>
        public string Font
        {
            get { return GetPropertyFormatting("Cambria Math", "Font"); }
            set
            {
                // Null is rejected here, while an empty string passes both checks and is stored
                // like any other name.
                if (value == null) throw new ArgumentNullException();
                // A name of exactly 31 characters is accepted; 32 or more throws before anything
                // is stored.
                if (value.Length > 31)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.Message130);
                }
                SetPropertyFormatting(value, "Font");
            }
        }

        /// <summary>
        /// Specifies how equations should be formatted when they are displayed on the following line.
        /// </summary>
        /// <remarks>
        /// If wrapped equations consist of more than one element,
        /// <see cref="OMathBreakBinaryOperator.Before"/> can't be used. In that case the default equation line format (<see cref="OMathBreakBinaryOperator.BeforeMinusPlus"/>)
        /// will be used.
        /// </remarks>
        public OMathBreakBinaryOperator BreakBinaryOperator
        {
            // When no value is stored, Before is returned, even though the remarks say Before
            // can't be used for multi-element wrapped equations.
            get { return GetPropertyFormatting(OMathBreakBinaryOperator.Before, "BreakBinaryOperator"); }
            set { SetPropertyFormatting(value, "BreakBinaryOperator"); }
        }

        /// <summary>
        /// Specifies how a subset of equations should be formatted when they are displayed on the following line.
        /// </summary>
        public OMathBreakBinarySubtraction BreakBinarySubtraction
        {
            get { return GetPropertyFormatting(OMathBreakBinarySubtraction.MinusMinus, "BreakBinarySubtraction"); }
            set { SetPropertyFormatting(value, "BreakBinarySubtraction"); }
        }

        /// <summary>
        /// Specifies whether fractions in subscripts or superscripts should be processed as fractions (<c>false</c>)
        /// or be converted to inline text (<c>true</c>).
        /// </summary>
        public bool SmallNestedFraction
        {
            get { return GetPropertyFormatting(false, "SmallNestedFraction"); }
            set { SetPropertyFormatting(value, "SmallNestedFraction"); }
        }

        /// <summary>
        /// Gets or sets the default location of limits for
        /// <see cref="NaryElement"/> objects that are declared as n-ary <see cref="NaryElement.Operator"/>.
        /// <para/>
        /// Default value is <see cref="OMathLimitLocation.SubscriptSuperscript"/>.
        /// </summary>
        public OMathLimitLocation IntegralLimitLocation
        {
            get { return GetPropertyFormatting(OMathLimitLocation.SubscriptSuperscript, "IntegralLimitLocation"); }
            set { SetPropertyFormatting(value, "IntegralLimitLocation"); }
        }

        /// <summary>
        /// Gets or sets the alignment of n-ary <see cref="OMath"/> and their parent math object,
        /// and may be overridden by the value of the case attribute within
        /// the <see cref="NaryElement"/> object for an individual n-ary <see cref="OMath"/>.
        /// <para/>
        /// Default value is <see cref="OMathLimitLocation.UnderOver"/>.
        /// </summary>
        public OMathLimitLocation NaryLimitLocation
        {
            get { return GetPropertyFormatting(OMathLimitLocation.UnderOver, "NaryLimitLocation"); }
            set { SetPropertyFormatting(value, "NaryLimitLocation"); }
        }

        /// <summary>
        /// Gets or sets whether formatting defined for this equation should be treated as the default (<c>true</c>)
        /// or overridden (<c>false</c>) by the direct formatting properties.
        /// </summary>
        public bool UseDisplayDefaults
        {
            get { return GetPropertyFormatting(true, "UseDisplayDefaults"); }
            set { SetPropertyFormatting(value, "UseDisplayDefaults"); }
        }

        /// <summary>
        /// Gets or sets how equations should be aligned with the text within the equation.
        /// </summary>
        public OMathJustification Justification
        {
            get { return GetPropertyFormatting(OMathJustification.CenterGroup, "Justification"); }
            set { SetPropertyFormatting(value, "Justification"); }
        }
        
        /// <summary>
        /// Gets or sets the amount of space in points to inset the rendering bounds of the equation
        /// from the left text margin.
        /// <para/>
        /// Allowed values are 0 (default) to 1584.
        /// </summary>
        public float LeftMargin
        {
            get { return GetPropertyFormatting(0f, "LeftMargin"); }
            set
            {
                // 1584 points is 22 inches (1584 / 72). Both ends are inclusive, and a rejected
                // value leaves the stored one unchanged.
                if (value < 0 || value > 1584)
                    throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0, 1584));
                SetPropertyFormatting(value, "LeftMargin");
            }
        }

        /// <summary>
        /// Gets or sets the amount of space in points to inset the rendering bounds of the equation
        /// from the right text margin.
        /// <para/>
        /// Allowed values are 0 (default) to 1584.
        /// </summary>
        public float RightMargin
        {
            get { return GetPropertyFormatting(0f, "RightMargin"); }
            set
            {
                if (value < 0 || value > 1584)
                    throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, 0, 1584));
                SetPropertyFormatting(value, "RightMargin");
            }
        }

        /// <summary>
        /// Gets or sets the number of points a broken line may be indented when the equation line has to
        /// be wrapped. 1/6 inch is 12 points.
        /// <para/>
        /// The default is 1 inch (72 points). Use -1 to disable indenting.
        /// </summary>
        public float WrapIndent
        {
            get { return GetPropertyFormatting(72f, "WrapIndent"); }
            set
            {
                // The lower bound is -1, not 0, because -1 is the value that disables indenting;
                // values such as -0.5 also pass this check.
                if (value < -1 || value > 1584)
                    throw new ArgumentOutOfRangeException(string.Format(LocalizedMessages.Message032, -1, 1584));
                SetPropertyFormatting(value, "WrapIndent");
            }
        }

        /// <summary>
        /// Every key used by a property in this class must be listed here, including the internal
        /// spacing keys, or that setting will survive a clear.
        /// </summary>
        internal void ClearDirectFormatting()
        {
            this.RemoveDirectFormatting("Font");
            this.RemoveDirectFormatting("BreakBinaryOperator");
            this.RemoveDirectFormatting("BreakBinarySubtraction");
            this.RemoveDirectFormatting("SmallNestedFraction");
            this.RemoveDirectFormatting("IntegralLimitLocation");
            this.RemoveDirectFormatting("NaryLimitLocation");
            this.RemoveDirectFormatting("UseDisplayDefaults");
            this.RemoveDirectFormatting("Justification");
            this.RemoveDirectFormatting("LeftMargin");
            this.RemoveDirectFormatting("RightMargin");
            this.RemoveDirectFormatting("WrapIndent");
            this.RemoveDirectFormatting("InterSpacing");
            this.RemoveDirectFormatting("IntraSpacing");
            this.RemoveDirectFormatting("PreSpacing");
            this.RemoveDirectFormatting("PostSpacing");
        }

        /// <summary>
        /// The spacing values are internal and their setters check no range, so callers must supply
        /// sane values themselves.
        /// </summary>
        internal float InterSpacing
        {
            get { return GetPropertyFormatting(0f, "InterSpacing"); }
            set { SetPropertyFormatting(value, "InterSpacing"); }
        }

        internal float IntraSpacing
        {
            get { return GetPropertyFormatting(0f, "IntraSpacing"); }
            set { SetPropertyFormatting(value, "IntraSpacing"); }
        }

        internal float PreSpacing
        {
            get { return GetPropertyFormatting(0f, "PreSpacing"); }
            set { SetPropertyFormatting(value, "PreSpacing"); }
        }

        internal float PostSpacing
        {
            get { return GetPropertyFormatting(0f, "PostSpacing"); }
            set { SetPropertyFormatting(value, "PostSpacing"); }
        }

        internal bool HasDirectBreakBinaryOperator { get { return HasDirectPropertyFormatting("HasDirectBreakBinaryOperator"); } }
        internal bool HasDirectBreakBinarySubtraction { get { return HasDirectPropertyFormatting("HasDirectBreakBinarySubtraction"); } }
        internal bool HasDirectSmallNestedFraction { get { return HasDirectPropertyFormatting("HasDirectSmallNestedFraction"); } }
        internal bool HasDirectIntegralLimitLocation { get { return HasDirectPropertyFormatting("HasDirectIntegralLimitLocation"); } }
        internal bool HasDirectNaryLimitLocation { get { return HasDirectPropertyFormatting("HasDirectNaryLimitLocation"); } }
        internal bool HasDirectUseDisplayDefaults { get { return HasDirectPropertyFormatting("HasDirectUseDisplayDefaults"); } }
        internal bool HasDirectJustification { get { return HasDirectPropertyFormatting("HasDirectJustification"); } }
        internal bool HasDirectLeftMargin { get { return HasDirectPropertyFormatting("HasDirectLeftMargin"); } }
        internal bool HasDirectRightMargin { get { return HasDirectPropertyFormatting("HasDirectRightMargin"); } }
        internal bool HasDirectWrapIndent { get { return HasDirectPropertyFormatting("HasDirectWrapIndent"); } }
        internal bool HasDirectInterSpacing { get { return HasDirectPropertyFormatting("HasDirectInterSpacing"); } }
        internal bool HasDirectIntraSpacing { get { return HasDirectPropertyFormatting("HasDirectIntraSpacing"); } }
        internal bool HasDirectPreSpacing { get { return HasDirectPropertyFormatting("HasDirectPreSpacing"); } }
        internal bool HasDirectPostSpacing { get { return HasDirectPropertyFormatting("HasDirectPostSpacing"); } }
    }
}

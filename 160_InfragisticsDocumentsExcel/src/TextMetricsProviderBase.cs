/*
 * Abstract base for measuring text in cells by their cell format: subclasses supply the default
 * row height and the text size. The base class supplies a zero underline height by default and a
 * test for accounting underline styles. It also scales a measured size to the screen DPI. It keeps
 * the workbook given at construction, which ScaleForDpi reads to find the screen DPI.
 */
namespace Infragistics.Documents.Excel
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Text;
    using UnderlineStyle = FontUnderlineStyle;

    internal abstract class TextMetricsProviderBase : IDisposable
    {
        #region Constructor

        protected readonly Workbook _workbook;

        protected TextMetricsProviderBase(Workbook workbook)
        {
            this._workbook = workbook;
        }

        #endregion Constructor

        #region Methods

        #region Public

        #region GetDefaultRowHeight

        public abstract double GetDefaultRowHeight(WorksheetCellFormatData format);

        #endregion GetDefaultRowHeight

        #region GetUnderlineHeight

        public virtual double GetUnderlineHeight(WorksheetCellFormatData format)
        {
            // Zero unless a derived provider overrides this method.
            return 0;
        }

        /// <summary>
        /// True only for the single and double accounting underline styles; every other style gives
        /// false.
        /// </summary>
        public static bool ShouldAddUnderlineHeight(UnderlineStyle underlineStyle)
        {
            return (
                underlineStyle == UnderlineStyle.SingleAccounting || 
                underlineStyle == UnderlineStyle.DoubleAccounting);
        }

        #endregion GetUnderlineHeight

        #region MeasureText

        public abstract Size MeasureText(WorksheetCellFormatData format, string text, Size? proposedSize = null,
            bool scaleForDpi = true, bool forceSingleLine = false);

        #endregion MeasureText

        #region ScaleForDpi

        /// <summary>
        /// Scales each axis separately by the ratio of screen DPI to process DPI, rounding half
        /// away from zero; e.g. width 100 at screen 144 against process 96 becomes 150. An axis
        /// whose two DPI values already match is left unchanged.
        /// </summary>
        public void ScaleForDpi(ref Size size)
        {
            double screenDpiX = Workbook.GetScreenDpi(_workbook, false);
            if (screenDpiX != Workbook.ProcessDpi.Width)
            {
                double ratio = screenDpiX / Workbook.ProcessDpi.Width;
                size.Width = (int)MathUtilities.MidpointRoundingAwayFromZero(size.Width * ratio);
            }

            double screenDpiY = Workbook.GetScreenDpi(_workbook, true);
            if (screenDpiY != Workbook.ProcessDpi.Height)
            {
                double ratio = screenDpiY / Workbook.ProcessDpi.Height;
                size.Height = (int)MathUtilities.MidpointRoundingAwayFromZero(size.Height * ratio);
            }
        }

        #endregion ScaleForDpi

        #region IsDisplayProvider

        /// <summary>
        /// False unless a derived provider overrides it.
        /// </summary>
        public virtual bool IsDisplayProvider { get { return false; } }

        #endregion // IsDisplayProvider

        #region Dispose

        public virtual void Dispose()
        {
        }

        #endregion Dispose

        #endregion Public
        #endregion Methods
    }
}

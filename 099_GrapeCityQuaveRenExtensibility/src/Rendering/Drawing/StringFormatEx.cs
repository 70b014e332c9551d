using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Defines the StringFormat wrapper.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The StringFormatEx provides features of the ReportingDrawingStringFormatWrapper class and can 
    /// be used instead of its.
    /// </para>
    /// <para>
    /// It wraps the StringFormat from System.Drawing or from the System.Drawing.Parallel assembly 
    /// depending on build. In the first case this class is implemented as ReportingDrawingStringFormatWrapper 
    /// class wrapper. In the second case the ParallelStringFormatWrapper class is used to wrap a StringFormat.
    /// </para>
    /// <para>
    /// The Report class has the Pages property that returns a Pages collection where the GetGraphics 
    /// method can be used to get the graphics. Actually it returns the GraphicsWrapper  object 
    /// but implicitly supports ReportingDrawingGraphicsWrapper class to wrap the System.Drawing.Graphics. 
    /// Unfortunately StringFormat from System.Drawing is not Emitted Supported and the StringFormatEx 
    /// uses the ParallelStringFormatWrapper class to provide the same features for both build and 
    /// keeps them unified. 
    /// </para>
    /// </remarks>
    public abstract class StringFormatEx : MarshalByRefObject, IDisposable
    {
        #region Properties

        /// <summary>
        /// Specifies the distance between lines of text.
        /// </summary>
        public float LineSpacing { get; set; }

        /// <summary>
        /// Specifies the distance between characters of text.
        /// </summary>
        public float CharacterSpacing { get; set; }

        /// <summary>
        /// Gets or sets if text should be stretched to full width of the rectangle when it is bigger.
        /// </summary>
        public bool IsJustified { get; set; }

        /// <summary>
        /// Gets or sets if text should be stretched to full width of the rectangle when it is bigger in different different variations.
        /// </summary>
        public TextJustify TextJustify { get; set; }

        /// <summary>
        /// Gets or sets if text size should shrink so that all text can be displayed when the text size is bigger than a rectangle
        /// </summary>
        public bool ShrinkToFit { get; set; }

        /// <summary>
        /// Gets or sets back wordwrap behavior.
        /// </summary>
        public WrapMode WrapMode { get; set; }

        /// <summary>
        /// Gets or sets whether to use Japanese text layout rules (homogeneous justification) 
        /// </summary>
        public bool Kinsoku { get; set; }

        #endregion

        #region Implementation of IDisposable
        /// <summary>
        /// Performs object-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Performs object-defined tasks associated with freeing, releasing, or resetting
        /// unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Calls the virtual overload with true, where subclasses release the wrapped format.
            // The spacing and wrap properties are plain auto-properties that hold no resources.
            this.Dispose(true);
        }
        #endregion
    }
}

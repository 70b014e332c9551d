using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Label control wrapper class.
    /// </summary>
    internal class LabelControl : TextControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public LabelControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets the label Caption property.
        /// </summary>
        /// <value>The Caption string.</value>
        public string Caption
        {
            get
            {
                // A null caption passes through as null.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "Caption");
            }
        }
        #endregion
    }

    /// <summary>
    /// Line control wrapper class.
    /// </summary>
    internal class LineControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LineControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public LineControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the line slant property.
        /// </summary>
        public bool LineSlant
        {
            get
            {
                // Unboxed directly as bool.
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "LineSlant");
            }
        }
        #endregion
    }

    /// <summary>
    /// Page break control wrapper class.
    /// </summary>
    internal class PageBreakControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PageBreakControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public PageBreakControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }
        #endregion

        #region Property Wrappers

        /// <summary>
        /// A page break has no tag of its own to convert, so an empty string is returned and the
        /// host is never asked.
        /// </summary>
        public override string Tag
        {
            get
            {
                // Returns an empty string rather than null, so callers can use it without a null
                // check.
                return String.Empty;
            }
        }

        /// <summary>
        /// A fixed width is given so the break still has a visible extent after conversion.
        /// </summary>
        public override short Width
        {
            // In the host's units; 360 is a small fixed width that does not depend on the host
            // object.
            get
            { return 360; }
        }
        /// <summary>
        /// The height is zero, so the break takes up no vertical space in the layout.
        /// </summary>
        public override short Height
        {
            get
            { return 0; }
        }
        /// <summary>
        /// All border values are zero because a page break draws nothing; none of them read the
        /// host object.
        /// </summary>
        public override byte BorderStyle
        {
            get
            { return 0; }
        }
        public override byte BorderWidth
        {
            get
            { return 0; }
        }
        public override int BorderColor
        {
            get
            { return 0; }
        }
        /// <summary>
        /// This overrides a SpecialEffect member declared further up the hierarchy; like the border
        /// values it is fixed at zero.
        /// </summary>
        public override byte SpecialEffect
        {
            get
            { return 0; }
        }
        #endregion
    }

    /// <summary>
    /// Rectangle control wrapper class.
    /// </summary>
    internal class RectangleControl : StyledControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public RectangleControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }
    }

    /// <summary>
    /// Subform control wrapper class.
    /// </summary>
    internal class SubformControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SubformControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public SubformControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the name of the source object displayed in the subform.
        /// </summary>
        /// <value>The source object name.</value>
        public string SourceObjectName
        {
            get
            {
                // Late binding ignores case, so "sourceObject" reaches the SourceObject property;
                // the result names the report shown in the subreport.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "sourceObject");
            }
        }
        #endregion
    }

    /// <summary>
    /// Common subclass for text controls, having font-related properties:
    /// TextBox and Label
    /// </summary>
    internal abstract class TextControl : StyledControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextControl" /> class.
        /// </summary>
        /// <param name="unmanagedTextControlObject">The wrapped object.</param>
        public TextControl(object unmanagedTextControlObject)
            :
            base(unmanagedTextControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the label ForeColor property.
        /// </summary>
        public int ForeColor
        {
            get
            {
                // Converted rather than unboxed, so any numeric colour variant is accepted.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "ForeColor"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets text FontWeight attribute.
        /// </summary>
        /// <value>text font weight.</value>
        public short FontWeight
        {
            get
            {
                // Unboxed as short; the host must return a 16-bit value or this read throws.
                return (short)AccessHelper.GetProperty(UnmanagedObject, "FontWeight");
            }
        }


        /// <summary>
        /// Gets text FontUnderline attribute.
        /// </summary>
        /// <value>text underline attribute.</value>
        public bool FontUnderline
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "FontUnderline");
            }
        }


        /// <summary>
        /// Gets text FontName attribute.
        /// </summary>
        /// <value>text font name.</value>
        public string FontName
        {
            get
            {
                // A null font name passes through unchanged.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "FontName");
            }
        }


        /// <summary>
        /// Gets text FontSize attribute.
        /// </summary>
        /// <value>text font size.</value>
        public short FontSize
        {
            get
            {
                // Unboxed as short, so fractional font sizes cannot be represented by this
                // property.
                return (short)AccessHelper.GetProperty(UnmanagedObject, "FontSize");
            }
        }


        /// <summary>
        /// Gets text FontItalic attribute.
        /// </summary>
        /// <value>text italic attribute.</value>
        public bool FontItalic
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "FontItalic");
            }
        }


        /// <summary>
        /// Gets label TextAlign property.
        /// </summary>
        /// <value>The text align.</value>
        public byte TextAlign
        {
            get
            {
                // Unboxed as byte; any other variant type throws.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "TextAlign");
            }
        }


        /// <summary>
        /// Gets label Vertical property.
        /// </summary>
        /// <value>The vertical property.</value>
        public bool Vertical
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "Vertical");
            }
        }


        /// <summary>
        /// Gets the top margin of the label.
        /// </summary>
        /// <value>The top margin.</value>
        public short TopMargin
        {
            get
            {
                // The inner text margins are read as short, unlike the printer page margins, which
                // are converted to int.
                return (short)AccessHelper.GetProperty(UnmanagedObject, "TopMargin");
            }
        }


        /// <summary>
        /// Gets the bottom margin of the label.
        /// </summary>
        /// <value>The bottom margin.</value>
        public short BottomMargin
        {
            get
            {
                return (short)AccessHelper.GetProperty(UnmanagedObject, "BottomMargin");
            }
        }


        /// <summary>
        /// Gets the left margin of the label.
        /// </summary>
        /// <value>The left margin.</value>
        public short LeftMargin
        {
            get
            {
                return (short)AccessHelper.GetProperty(UnmanagedObject, "LeftMargin");
            }
        }


        /// <summary>
        /// Gets the right margin of the label.
        /// </summary>
        /// <value>The right margin.</value>
        public short RightMargin
        {
            get
            {
                return (short)AccessHelper.GetProperty(UnmanagedObject, "RightMargin");
            }
        }
        #endregion
    }

    /// <summary>
    ///  TextBox Control wrapper class
    /// </summary>
    internal class TextBoxControl : TextControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxControl"/> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public TextBoxControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the ControlSource.
        /// </summary>
        /// <value>The displayed formula.</value>
        public string ControlSource
        {
            get
            {
                // The value may be a field name or an expression; it is passed through unparsed.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "ControlSource");
            }
        }


        /// <summary>
        /// Gets a value indicating whether control contains RunningSum.
        /// </summary>
        /// <value>RunningSum value.</value>
        public byte RunningSum
        {
            get
            {
                // A byte rather than a bool, because the host distinguishes more than two
                // running-sum modes.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "RunningSum");
            }
        }


        /// <summary>
        /// Gets the CanGrow in text control.
        /// </summary>
        /// <value>The CanGrow value.</value>
        public bool CanGrow
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "CanGrow");
            }
        }


        /// <summary>
        /// Gets the CanShrink in text control.
        /// </summary>
        /// <value>The CanShrink value.</value>
        public bool CanShrink
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "CanShrink");
            }
        }


        /// <summary>
        /// Gets the format for displaying value.
        /// </summary>
        /// <value>The format string.</value>
        public string Format
        {
            get
            {
                // The host's format string is returned as is; mapping it to another format is left
                // to the caller.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "Format");
            }
        }


        /// <summary>
        /// Gets the number of decimal places to be displayed in the specified text.
        /// </summary>
        /// <value>The number of decimal places.</value>
        public byte DecimalPlaces
        {
            get
            {
                // Unboxed as byte; any other variant type throws.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "DecimalPlaces");
            }
        }
        #endregion
    }

    /// <summary>
    /// Wrapper class for controls without specific support.
    /// </summary>
    internal sealed class GenericControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericControl"/> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public GenericControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the string representing real class of the Control.
        /// </summary>
        /// <value>The Control class name.</value>
        public string AccessItemName
        {
            get
            {
                // Gives the runtime type name of the COM object, for use in reporting controls
                // that have no dedicated wrapper.
                return UnmanagedObject.GetType().FullName;
            }
        }
        #endregion
    }
}

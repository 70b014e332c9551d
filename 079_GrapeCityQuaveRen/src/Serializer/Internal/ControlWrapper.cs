using System;
using System.Globalization;
using GrapeCity.QuaveRen.Imports.Access.CustomControls;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Class represents wrapper for controls having background attributes.
    /// </summary>
    internal abstract class StyledControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StyledControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        protected StyledControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers


        /// <summary>
        /// Gets back color attribute.
        /// </summary>
        public int BackColor
        {
            get
            {
                // COM property names are matched case-insensitively by late binding, so
                // "backColor" reaches the BackColor property.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "backColor"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets back style attribute.
        /// </summary>
        public byte BackStyle
        {
            get
            {
                // Unboxed as byte; any other variant type throws.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "backStyle");
            }
        }
        #endregion
    }

    /// <summary>
    /// Class represents wrapper for CheckBox control.
    /// </summary>
    internal class CheckBoxControl : ControlBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxControl" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        public CheckBoxControl(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #endregion

        #region Property Wrappers

        /// <summary>
        /// Gets the control source attribute.
        /// </summary>
        public string ControlSource
        {
            get
            {
                return (string)AccessHelper.GetProperty(UnmanagedObject, "ControlSource");
            }
        }
        #endregion
    }

    /// <summary>
    /// Abstract class represents wrapper for Control object.
    /// </summary>
    internal abstract class ControlBase : AccessObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlBase" /> class.
        /// </summary>
        /// <param name="unmanagedControlObject">The wrapped object.</param>
        protected ControlBase(object unmanagedControlObject)
            :
            base(unmanagedControlObject)
        {
        }

        #region Property Wrappers

        /// <summary>
        /// Gets the section index of the control.
        /// </summary>
        public ReportSection2 Section
        {
            get
            {
                // The numeric section index is wrapped so it can be passed back to
                // ReportObject.OpenSection.
                return new ReportSection2(Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Section"), CultureInfo.InvariantCulture));
            }
        }


        /// <summary>
        /// Gets control Tag property.
        /// </summary>
        /// <value>The tag string.</value>
        public virtual string Tag
        {
            get
            {
                return (string)AccessHelper.GetProperty(UnmanagedObject, "Tag");
            }
        }


        /// <summary>
        /// Gets the left position of the control.
        /// </summary>
        /// <value>The left position.</value>
        public short Left
        {
            get
            {
                // Unboxed as short, so the position must fit the host's 16-bit value; an int
                // variant would throw.
                return (short)AccessHelper.GetProperty(UnmanagedObject, "Left");
            }
        }


        /// <summary>
        /// Gets the top position of the control.
        /// </summary>
        /// <value>The top position.</value>
        public short Top
        {
            get
            {
                return (short)AccessHelper.GetProperty(UnmanagedObject, "Top");
            }
        }


        /// <summary>
        /// Gets a width of the control.
        /// </summary>
        public virtual short Width
        {
            get
            {
                // This is virtual so that PageBreakControl can supply a fixed size without
                // querying the host.
                return (short)AccessHelper.GetProperty(UnmanagedObject, "Width");
            }
        }


        /// <summary>
        /// Gets a height of the control.
        /// </summary>
        public virtual short Height
        {
            get
            {
                return (short)AccessHelper.GetProperty(UnmanagedObject, "Height");
            }
        }


        /// <summary>
        /// Gets the border style of the control.
        /// </summary>
        public virtual byte BorderStyle
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "BorderStyle");
            }
        }


        /// <summary>
        /// Gets the border width of the control.
        /// </summary>
        public virtual byte BorderWidth
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "BorderWidth");
            }
        }


        /// <summary>
        /// Gets the border color of the control.
        /// </summary>
        public virtual int BorderColor
        {
            get
            {
                // Converted rather than unboxed, so any numeric colour variant is accepted.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "borderColor"), CultureInfo.InvariantCulture);
            }
        }
        #endregion
    }
}

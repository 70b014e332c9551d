using System;
using System.ComponentModel;
using System.Text;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
// using GrapeCity.QuaveRen.Rendering.Components.Barcode; (the page barcode namespace, which waits for the page renderer; nothing here needs it)
using System.Xml;

namespace GrapeCity.QuaveRen.BarCodes
{
    /// <summary>
    /// Base class of the barcode options.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class BarCodeOptionsBase : ICloneable
    {
        /// <summary>
        /// The default encoding of the barcodes.
        /// </summary>
        public static readonly Encoding DEFAULT_ENCODING;

        /// <summary>
        /// The single owner told about changes; it is null until SetNotify runs, and changes are
        /// then ignored.
        /// </summary>
        IBarCodeNotifier m_Notify;

        static BarCodeOptionsBase()
        {
            // The page barcode's default encoding (BarcodeUtils.BarcodeConstants.BarCodeEncodingDefault,
            // which waits for the page renderer): code page 65001, UTF-8.
            DEFAULT_ENCODING = Encoding.GetEncoding(65001);
        }

        /// <summary>
        /// Returns a deep copy of the object.
        /// </summary>
        /// <returns>Deep copy of the object</returns>
        public abstract object Clone();

        internal void SetNotify(IBarCodeNotifier notify)
        {
            m_Notify = notify;
        }

        /// <summary>
        /// Notifies the owner that a value has changed.
        /// </summary>
        protected void NotifyChangeValue()
        {
            if (m_Notify != null)
                m_Notify.ChangeValue(this);
        }
    }

    /// <summary>
    /// Code49 模式
    /// </summary>
    public class Code49Options : BarCodeOptionsBase
    {
        bool m_Grouping; // grouping flag
        int m_GroupNo;

        /// <summary>
        /// Initializes a new instance of the <see cref="Code49Options"/> class using the
        /// default values.
        /// </summary>
        public Code49Options()
        {
            m_Grouping = false;
            m_GroupNo = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Code49Options"/> class using the value
        /// defined in the string. The string is normally created with the ToString operation of
        /// this object.
        /// </summary>
        /// <param name="str">A valid Code49Options string</param>
        public Code49Options(string str)
            : this()
        {
            if (string.IsNullOrEmpty(str))
                return;
            // Only the "group=N" form, in any case, turns grouping on; any other text leaves the
            // defaults.
            if (str.Length <= 6 || !str.StartsWith("group=", StringComparison.OrdinalIgnoreCase))
                return;
            m_Grouping = true;
            // Grouping is set first because the Group setter resets to 0 while grouping is off. A
            // non-number throws FormatException, and a value outside 0-8 throws BarCodeException.
            Group = int.Parse(str.Substring(6), System.Globalization.CultureInfo.CurrentCulture); //group is range (0-8) 
        }

        /// <summary>
        /// Determines if objects are the same
        /// </summary>
        /// <param name="obj">the object to compare</param>
        /// <returns>True if the same</returns>
        public override bool Equals(object obj)
        {
            // Equality compares the string forms, so all ungrouped options are equal.
            if (obj != null && obj.ToString() == this.ToString()) // compare string values
                return true;
            return false;
        }

        /// <summary>
        /// A string representation of the object
        /// </summary>
        /// <returns>string value of the object</returns>
        public override string ToString()
        {
            // Ungrouped options serialize to empty text, which the string constructor reads back
            // as defaults.
            if (!m_Grouping)
                return string.Empty;
            return "Group=" + m_GroupNo.ToString();
        }

        /// <summary>
        /// Gets or sets the grouping flag. DefaultValue = False.
        /// </summary>
        [DefaultValue(false)]
        [NotifyParentProperty(true)]
        public bool Grouping
        {
            get
            {
                return m_Grouping;
            }
            set
            {
                if (m_Grouping == value)
                    return;
                m_Grouping = value;
                // Turning grouping off also clears the group number.
                if (m_Grouping == false)
                    m_GroupNo = 0;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the group number to be encoded. DefaultValue = 0
        /// </summary>
        /// <exception cref="BarCodeException">BarCodeException with ErrorCode=Code49GroupNo
        /// if value is less than 0 or greater than 8</exception>
        [DefaultValue(0)]
        [NotifyParentProperty(true)]
        public int Group
        {
            get
            {
                return m_GroupNo;
            }
            set
            {
                // While grouping is off, any assignment forces the number to 0 instead of storing
                // it.
                if (m_Grouping == false)
                {
                    if (m_GroupNo == 0)
                        return;
                    m_GroupNo = 0;
                    NotifyChangeValue();
                    return;
                }
                if (m_GroupNo == value)
                    return;
                if (value < 0 || value > 8)
                    throw new BarCodeException(BarCodeException.ErrorCodes.Code49GroupNo);
                m_GroupNo = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Returns a deep copy of the object.
        /// </summary>
        /// <returns>Deep copy of the object</returns>
        public override object Clone()
        {
            Code49Options c = new Code49Options();
            // Grouping must be copied before Group, or the copy would drop the group number.
            c.Grouping = this.Grouping;
            c.Group = this.Group;

            return c;
        }
    }

    /// <summary>
    /// Code128 模式
    /// </summary>
    public class Code128Options : BarCodeOptionsBase
    {
        internal const string CODE128 = "CODE128";
        internal const char FUNC1 = '\u2000';   //Code128 FNC1 function
        internal const char FUNC2 = '\u2001';   //Code128 FNC2 function
        internal const char FUNC3 = '\u2002';   //Code128 FNC3 function
        internal const char FUNC4 = '\u2003';   //Code128 FNC4 function

        int m_Dpi;//分辨率
        int m_BarAdjust;//宽条调整，若为０则不进行宽条调整
        int m_ModuleSize;//条码基本模块大小

        /// <summary>
        /// Initializes a new instance of the <see cref="Code128Options"/> class using the default values.
        /// </summary>
        public Code128Options()
        {
            m_Dpi = 0;
            m_BarAdjust = 0;
            m_ModuleSize = 0;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Code128Options"/> class using the settings
        /// defined by the designated string value.
        /// </summary>
        /// <param name="options">A semicolon delimited list of values for Dpi, BarAdjust and ModuleSize.</param>
        public Code128Options(string options)
            : this()
        {
            PopulateOptions(options);
        }

        /// <summary>
        /// Appends the option information to a given XmlNode.
        /// </summary>
        /// <param name="controlNode">The XmlNode to extend</param>
        public void WriteXml(XmlElement controlNode)
        {
            XmlAttribute a = controlNode.OwnerDocument.CreateAttribute(CODE128);
            a.Value = this.ToString();
            controlNode.Attributes.Append(a);
        }

        /// <summary>
        /// Reads information from the XmlNode and applies the settings to the
        /// appropriate fields.
        /// </summary>
        /// <param name="controlNode">The XmlNode containing the information</param>
        public void ReadXml(XmlNode controlNode)
        {
            // Reset first, so a missing attribute leaves all values at 0 rather than at their old
            // values.
            m_Dpi = 0;
            m_BarAdjust = 0;
            m_ModuleSize = 0;
            if (controlNode == null || controlNode.Attributes == null)
                return;
            controlNode = controlNode.Attributes.GetNamedItem(CODE128);
            if (controlNode == null)
                return;
            string s = controlNode.Value;
            if (s == null)
                return;

            PopulateOptions(s);
        }

        /// <summary>
        /// Gets or sets the Dpi, if Dpi equals 0, a resolution of 96 is used when rendering
        /// </summary>
        [DefaultValue(0)]
        public int Dpi
        {
            get
            {
                return m_Dpi;
            }

            set
            {
                if (m_Dpi == value)
                    return;
                m_Dpi = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the barAdjust used to horizontal adjust the graphics of bars.
        /// </summary>
        [DefaultValue(0)]
        public int BarAdjust
        {
            get
            {
                return m_BarAdjust;
            }

            set
            {
                if (m_BarAdjust == value)
                    return;
                m_BarAdjust = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Gets or sets the moduleSize used to horizontal adjust the graphics of bars
        /// </summary>
        [DefaultValue(0)]
        public int ModuleSize
        {
            get
            {
                return m_ModuleSize;
            }

            set
            {
                if (m_ModuleSize == value)
                    return;
                m_ModuleSize = value;
                NotifyChangeValue();
            }
        }

        /// <summary>
        /// Reads "Dpi;BarAdjust;ModuleSize". Parsing is in order and stops silently at the first
        /// bad or missing part, keeping the fields already read: "300;x" sets only Dpi to 300.
        /// </summary>
        private void PopulateOptions(string options)
        {
            if (string.IsNullOrEmpty(options))
                return;

            // Setting fields directly here sends no change notification.
            string[] array = options.Split(';');
            try
            {
                m_Dpi = int.Parse(array[0]);
                m_BarAdjust = int.Parse(array[1]);
                m_ModuleSize = int.Parse(array[2]);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns a semicolon delimited string value of the Dpi, BarAdjust and ModuleSize
        /// that have been defined.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // All zero gives empty text, so the XML attribute is empty and reads back as defaults.
            if (m_Dpi == 0 && m_BarAdjust == 0 && m_ModuleSize == 0)
                return string.Empty;

            System.Text.StringBuilder sb = new StringBuilder();
            sb.Append(m_Dpi);
            sb.Append(";");
            sb.Append(m_BarAdjust);
            sb.Append(";");
            sb.Append(m_ModuleSize);

            return sb.ToString();
        }

        /// <summary>
        /// True if the objects are identical.
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>True if objects are the same</returns>
        public override bool Equals(object obj)
        {
            // String comparison: options differing only in values that give the same text are
            // equal.
            if (obj != null && obj.ToString() == this.ToString()) // compare string values
                return true;
            return false;
        }

        /// <summary>
        /// Returns a deep copy of the object.
        /// </summary>
        /// <returns>Deep copy of the object</returns>
        public override object Clone()
        {
            Code128Options c = new Code128Options();
            // The setters notify only m_Notify, which is null on the new copy, so nothing is
            // signalled.
            c.BarAdjust = BarAdjust;
            c.Dpi = Dpi;
            c.ModuleSize = ModuleSize;

            return c;
        }
    }
}

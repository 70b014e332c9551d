/*
 * Represents a style color: a DML color carrying a val attribute whose text may be a number, a
 * known style color name or any other string. Read builds a new instance from the current
 * element's attributes. Save calls ChartStyleUtils.Write_CT_StyleColor with the styleClr name,
 * then writes any modifiers from the inherited Group, then an end tag. SetProperty forwards to
 * Group when one exists.
 */
using System;
using System.Linq;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class CT_StyleColor : CT_DMLColorBase, ISupportSetProperty
    {
        #region CT_StyleColor()

        /// <summary>
        /// Initializes a new instance of the <see cref="CT_StyleColor"/> class.
        /// </summary>
        public CT_StyleColor()
            : base()
        {
        }

        #endregion //CT_StyleColor()

        /// <summary>
        /// Null when the element had no val attribute or when nothing was assigned.
        /// </summary>
        ST_StyleColorVal attributeVal;
        #region attribute_val

        /// <summary>
        /// Gets or sets val
        /// XML representation: val
        /// </summary>
        public ST_StyleColorVal Val
        {
            get
            {
                return this.attributeVal;
            }

            set
            {
                this.attributeVal = value;
            }
        }

        #endregion attribute Val

        #region CT_StyleColor Read(XmlPartManagerBase partManager)

        /// <summary>
        /// Creates a CT_StyleColor object from XML.
        /// </summary>
        /// <param name="partManager">Part manager to use for reading.</param>
        /// <returns>A CT_StyleColor with all its members and subtype members deserialized from XML.</returns>
        internal static CT_StyleColor Read(XmlPartManagerBase partManager)
        {
            // Stays null if no val attribute is found, so the returned color then has a null Val.
            ST_StyleColorVal valMember = null;

            foreach (AttributeValue attr in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attrName = attr.AttributeName;
                string strictAttribName = attrName.GetStrictQualifiedName(partManager.DocumentManager);

                // Only val is recognised; other attributes are skipped, and if val repeats, the
                // last one read wins.
                if (ChartStyleAttributes.val == strictAttribName) //Val [Primitive, RestrictionBase, Required]
                {
                    // Parse does not fail on odd text: "3" becomes a number, a known name becomes
                    // an enum value, and anything else is kept verbatim.
                    valMember = ST_StyleColorVal.Parse(attr.Value);
                }
            }
            // Each call returns a new instance; Read sets only Val and leaves the inherited Group
            // untouched.
            CT_StyleColor result = new CT_StyleColor()
            {
                Val = valMember
            };

            return result;
        }

        #endregion // CT_StyleColor Read(XmlPartManagerBase partManager)

        #region Save

        public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
        {
            // Write_CT_StyleColor receives the partManager, the styleClr name and Val. This method
            // writes no start tag itself, only Group content and an end tag through writer.
            ChartStyleUtils.Write_CT_StyleColor(partManager, ChartStyleElements.styleClr, this.Val);

            if (this.Group != null)
            {
                this.Group.Save(partManager, saveManager, writer, null);
            }

            writer.WriteEndElement();
        }

        #endregion Save

        #region ISupportSetProperty Members

        /// <summary>
        /// Same forwarding as in the variation type: with a null Group, the change is dropped.
        /// </summary>
        public void SetProperty(ElementPropertyIds propId, object value)
        {
            if (this.Group != null)
            {
                this.Group.SetProperty(propId, value);
            }
        }

        #endregion

        #region ToString

        /// <summary>
        /// Returns the runtime type's simple name, e.g. "CT_StyleColor".
        /// </summary>
        public override string ToString()
        {
            Type type = this.GetType();
            if (type != null)
            {
                return type.Name;
            }

            return base.ToString();
        }

        #endregion ToString
    }
}

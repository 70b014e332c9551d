/*
 * Represents one variation of a color style: a DML color saved as a "cs"-prefixed variation
 * element that wraps the modifiers held in its inherited Group. Saving and SetProperty both
 * forward to Group and skip it when it is null.
 */
using System;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class CT_ColorStyleVariation : CT_DMLColorBase, ISupportSetProperty
    {
        #region CT_ColorStyleVariation()

        /// <summary>
        /// Initializes a new instance of the <see cref="CT_ColorStyleVariation"/> class.
        /// </summary>
        public CT_ColorStyleVariation()
            : base()
        {
        }

        #endregion //CT_ColorStyleVariation()

        #region Save

        /// <summary>
        /// Writes the start tag, then Group's content with a null final argument, then closes the
        /// same element, so the modifiers nest inside variation.
        /// </summary>
        public override void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer)
        {
            writer.WriteStartElement(ChartStyleElements.variation, "cs");

            // With no Group, the output is an empty variation element.
            if (this.Group != null)
            {
                this.Group.Save(partManager, saveManager, writer, null);
            }

            writer.WriteEndElement();
        }

        #endregion Save

        #region ISupportSetProperty Members

        /// <summary>
        /// Property changes go only to Group; with a null Group they are dropped without error.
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

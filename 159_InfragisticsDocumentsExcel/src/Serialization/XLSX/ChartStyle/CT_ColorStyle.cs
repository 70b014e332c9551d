/*
 * Models a chart color style as a method value, a numeric id, an ordered list of colors, a list of
 * luminance variations and an optional extension list. Read scans the attributes of the element
 * the read manager is positioned on and hands back meth and id through out parameters. Write opens
 * a "cs"-prefixed element under a name the caller gives and writes id and then meth as attributes.
 * CreateDefault builds a ready-made style with the cycle method, id 100, the six accent scheme
 * colors and nine variations. The constructor creates the two lists and their setters are private,
 * so callers fill them rather than replace them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.ChartStyle
{
    internal class CT_ColorStyle
    {
        #region CT_ColorStyle()

        /// <summary>
        /// Initializes a new instance of the <see cref="CT_ColorStyle"/> class.
        /// </summary>
        public CT_ColorStyle()
            : base()
        {
            // Both lists must exist before any object initializer runs, because CreateDefault's
            // Colors = { ... } form calls Add on the list already held here instead of assigning a
            // new one; with a null list that initializer would throw NullReferenceException.
            this.Colors = new List<CT_DMLColorBase>();
            this.Variations = new List<CT_ColorStyleVariation>();
        }
        #endregion //CT_ColorStyle()

        #region Colors

        List<CT_DMLColorBase> elementColors;
        /// <summary>
        /// Gets collection of Colors.
        /// XML representation: colorMapping
        /// </summary>
        public List<CT_DMLColorBase> Colors
        {
            get
            {
                return this.elementColors;
            }

            private set
            {
                this.elementColors = value;
            }
        }

        #endregion element Colors

        #region Variations

        List<CT_ColorStyleVariation> elementVariations ;
        /// <summary>
        /// Gets collection of Variations.
        /// XML representation: variation
        /// </summary>
        public List<CT_ColorStyleVariation> Variations
        {
            get
            {
                return this.elementVariations;
            }

            private set
            {
                this.elementVariations = value;
            }
        }

        #endregion element Variations

        #region ExtLst

        /// <summary>
        /// Stays null unless a caller assigns it; the constructor does not create one.
        /// </summary>
        CT_OfficeArtExtensionList elementExtLst;
        /// <summary>
        /// Gets or sets ExtLst
        /// XML representation: extLst
        /// </summary>
        public CT_OfficeArtExtensionList ExtLst
        {
            get
            {
                return this.elementExtLst;
            }

            set
            {
                this.elementExtLst = value;
            }
        }

        #endregion element ExtLst

        /// <summary>
        /// Null until set; Write skips the meth attribute while the value passed to it is null.
        /// </summary>
        ST_ColorStyleMethod attributeMeth;
        #region attribute_meth

        /// <summary>
        /// Gets or sets meth
        /// XML representation: meth
        /// </summary>
        public ST_ColorStyleMethod Meth
        {
            get
            {
                return this.attributeMeth;
            }

            set
            {
                this.attributeMeth = value;
            }
        }

        #endregion attribute Meth

        /// <summary>
        /// Nullable so that a missing id can be told apart from an id of 0.
        /// </summary>
        uint? attributeId;
        #region attribute_id

        /// <summary>
        /// Gets or sets id
        /// XML representation: id
        /// </summary>
        public uint? Id
        {
            get
            {
                return this.attributeId;
            }

            set
            {
                this.attributeId = value;
            }
        }

        #endregion attribute Id

        #region CT_ColorStyle Read(XmlPartManagerBase partManager)

        /// <summary>
        /// Reads the attributes of a color style element.
        /// </summary>
        /// <param name="partManager">Part manager to use for reading.</param>
        internal static void Read(XmlPartManagerBase partManager, out ST_ColorStyleMethod meth, out uint? id)
        {
            // Both outputs start null, so an element that lacks an attribute reports null for it
            // rather than a default such as 0.
            meth = null;
            id = null;
            foreach (AttributeValue attr in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attrName = attr.AttributeName;
                // The switch compares against the strict qualified name produced with the document
                // manager, so a case label matches only when that form equals the plain constant,
                // e.g. "meth".
                string strictAttribName = attrName.GetStrictQualifiedName(partManager.DocumentManager);

                // Attributes with any other name fall through and are ignored; if the same name
                // appears twice, the later value overwrites the earlier one.
                switch (strictAttribName)
                {
                    case ChartStyleAttributes.meth://Meth [Primitive, RestrictionBase, Required]
                        {
                            meth = ST_ColorStyleMethod.Parse(attr.Value);
                        }
                        break;

                    case ChartStyleAttributes.id://Id [Primitive, Primitive, Required]
                        {
                            // uint.Parse throws on text it cannot read: "abc" gives
                            // FormatException and "4294967296", one above uint.MaxValue, gives
                            // OverflowException. A bad id therefore aborts the read instead of
                            // leaving id null.
                            id = uint.Parse(attr.Value, CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }
        }

        #endregion // CT_ColorStyle Read(XmlPartManagerBase partManager)

        /// <summary>
        /// Writes only the start tag and its attributes; no child content or end tag is written
        /// here. Colors, Variations and ExtLst are not consulted, because the values come in as
        /// arguments.
        /// </summary>
        internal static void Write(XmlPartManagerBase partManager, string elementName, uint? id, ST_ColorStyleMethod meth)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, "cs");

            string converted_id = null;
            string attrName_id = ChartStyleAttributes.id;
            if (id != null)
            {
                // Invariant culture keeps the digits independent of the current thread's
                // formatting, so an id of 100 is written as "100".
                converted_id = ((uint)id).ToString(CultureInfo.InvariantCulture);

                partManager.XmlWriteManager.WriteAttribute(attrName_id, converted_id);
            }

            string converted_meth = null;
            string attrName_meth = ChartStyleAttributes.meth;
            if (meth != null)
            {
                // ToXLSX yields the enum member name when one was parsed, otherwise the raw text
                // that was read.
                converted_meth = meth.ToXLSX();

                partManager.XmlWriteManager.WriteAttribute(attrName_meth, converted_meth);
            }
        }

        /// <summary>
        /// Variations are appended in a fixed order, five in the first region and four in the
        /// second, so they occupy indices 0 through 8 of Variations.
        /// </summary>
        public static CT_ColorStyle CreateDefault()
        {
            CT_ColorStyle retVal = new CT_ColorStyle()
            {
                Meth = new ST_ColorStyleMethod() { Value1 = ST_ColorStyleMethodEnum.cycle },
                Id = 100,
                Colors =
                {
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent1 },
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent2 },
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent3 },
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent4 },
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent5 },
                    new CT_SchemeColor_DML() { Val = ST_SchemeColorVal.accent6 },
                }
            };

            // Add all the CT_ColorStyleVariation's
            CT_ColorStyleVariation variation = null;

            #region Variation Entries
            // Entry 0 sets neither LumMod nor LumOff, so the group it saves carries no luminance
            // modifiers.
            variation = new CT_ColorStyleVariation();
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)60d };
            retVal.Variations.Add(variation);

            // In DrawingML a lumMod and lumOff pair maps luminance L to L × mod + off. Here 80 and
            // 20 take L = 50% to 50 × 0.8 + 20 = 60%, and because the pair sums to 100, full
            // luminance stays full.
            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)80d };
            variation.Group.LumOff = new CT_Percentage() { Value = (ST_Percentage)20d };
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)80d };
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)60d };
            variation.Group.LumOff = new CT_Percentage() { Value = (ST_Percentage)40d };
            retVal.Variations.Add(variation);

            #endregion // Variation Entries

            #region variation: Minor

            // Entries 5 to 8 continue the same list. Where both values are set, this region's
            // pairs again sum to 100, e.g. 70 and 30, or 50 and 50.
            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)50d };
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)70d };
            variation.Group.LumOff = new CT_Percentage() { Value = (ST_Percentage)30d };
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)70d };
            retVal.Variations.Add(variation);

            variation = new CT_ColorStyleVariation();
            variation.Group.LumMod = new CT_Percentage() { Value = (ST_Percentage)50d };
            variation.Group.LumOff = new CT_Percentage() { Value = (ST_Percentage)50d };
            retVal.Variations.Add(variation);

            #endregion // variation: Minor

            return retVal;
        }

        #region ToString

        /// <summary>
        /// Returns the runtime type's simple name, e.g. "CT_ColorStyle", so a subclass reports its
        /// own name.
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

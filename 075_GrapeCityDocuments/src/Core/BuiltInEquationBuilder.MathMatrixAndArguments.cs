/*
 * Converts matrix, column, argument and math-run formatting in both directions between the DC
 * document model and Open XML math elements. Build methods read model objects and produce Open XML
 * property elements; Read methods walk Open XML children and fill model objects. Build methods
 * create their container only when the first property is present and return null when none is, so
 * callers can leave the element out. Matrix columns are written as runs: neighbouring columns with
 * the same alignment share one mc entry with a count of at most 255, and reading expands each
 * entry back into single columns.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using DC = GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        // Upper bound of m:count (ST_Integer255) in the Office Open XML math schema.
        private const int MaxMatrixColumnCount = 255;

        /// <summary>
        /// Each matrix property is written only when its Has flag is set, and null comes back when
        /// no flag applies. The enum casts convert by numeric value, so the DC and Open XML enums
        /// must share the same numbering.
        /// </summary>
        private MatrixProperties BuildMatrixProperties(DC.OMathMatrix mElem)
        {
            MatrixProperties prop = null;

            if (mElem.HasVerticalAlignment)
            {
                prop ??= new MatrixProperties();

                prop.BaseJustification = new BaseJustification
                {
                    Val = (VerticalAlignmentValues)mElem.VerticalAlignment
                };
            }

            if (mElem.HasRowSpacingRule)
            {
                prop ??= new MatrixProperties();
                prop.RowSpacingRule = new RowSpacingRule
                {
                    Val = (int)mElem.RowSpacingRule
                };
            }

            if (mElem.HasRowSpacing)
            {
                // The unit of the stored spacing follows the rule: Exactly stores twips, Multiple
                // stores half-points, and any other rule writes no value even when HasRowSpacing
                // is set.
                if (mElem.RowSpacingRule == DC.OMathSpacingRule.Exactly)
                {
                    prop ??= new MatrixProperties();

                    prop.RowSpacing = new RowSpacing
                    {
                        Val = (ushort)PointsToTwips(mElem.RowSpacing)
                    };
                }
                else if (mElem.RowSpacingRule == DC.OMathSpacingRule.Multiple)
                {
                    prop ??= new MatrixProperties();

                    prop.RowSpacing = new RowSpacing
                    {
                        Val = (ushort)PointsToHalfPoints(mElem.RowSpacing)
                    };
                }
            }

            if (mElem.HasColumnGapRule)
            {
                prop ??= new MatrixProperties();
                prop.ColumnGapRule = new ColumnGapRule
                {
                    Val = (int)mElem.ColumnGapRule
                };
            }

            if (mElem.HasColumnGap)
            {
                // Same unit choice as row spacing: twips for Exactly, half-points for Multiple,
                // nothing for other rules.
                if (mElem.ColumnGapRule == DC.OMathSpacingRule.Exactly)
                {
                    prop ??= new MatrixProperties();

                    prop.ColumnGap = new ColumnGap
                    {
                        Val = (ushort)PointsToTwips(mElem.ColumnGap)
                    };
                }
                else if (mElem.ColumnGapRule == DC.OMathSpacingRule.Multiple)
                {
                    prop ??= new MatrixProperties();

                    prop.ColumnGap = new ColumnGap
                    {
                        Val = (ushort)PointsToHalfPoints(mElem.ColumnGap)
                    };
                }
            }

            if (mElem.HasColumnMinWidth)
            {
                prop ??= new MatrixProperties();

                prop.ColumnSpacing = new ColumnSpacing
                {
                    Val = (uint)PointsToTwips(mElem.ColumnMinWidth)
                };
            }

            if (mElem.HasHidePlaceholder)
            {
                prop ??= new MatrixProperties();

                // An empty element already means the placeholder is hidden, so Zero is written
                // only when the model value is false.
                var prop1 = prop.HidePlaceholder = new HidePlaceholder();
                if (!mElem.HidePlaceholder)
                    prop1.Val = BooleanValues.Zero;
            }

            if (mElem.Columns.Count > 0)
            {
                prop ??= new MatrixProperties();
                prop.MatrixColumns = BuildMatrixColumns(mElem.Columns);
            }

            // RunFormat is read through the OMathStruct base type, and its element becomes the
            // matrix's ctrlPr.
            if (((DC.OMathStruct)mElem).RunFormat != null)
            {
                prop ??= new MatrixProperties();

                prop.ControlProperties =
                    (ControlProperties)((DC.OMathStruct)mElem).RunFormat.Clone().Element;
            }

            return prop;
        }

        /// <summary>
        /// Fills mElem.Columns from the mc children in order. An mc with no mcPr adds one default
        /// column; an mc with mcPr may add several columns. Children with other names are ignored.
        /// </summary>
        private void ReadMatrixColumns(MatrixColumns element, DC.OMathMatrix mElem, DC.Body body)
        {
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "mc":
                        {
                            var mc = ((MatrixColumn)child).MatrixColumnProperties;
                            if (mc == null)
                            {
                                mElem.Columns.AppendColumn(new DC.OMathMatrixColumn(mElem));
                            }
                            else
                            {
                                ReadMatrixColumnProperties(mc, mElem, body);
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Groups consecutive columns by alignment, where null stands for an alignment that was
        /// never set. For example, the alignments [unset, Left, Left, Right] give three mc entries:
        /// (1, unset), (2, Left) and (1, Right). Returns null for an empty collection.
        /// </summary>
        private MatrixColumns BuildMatrixColumns(DC.OMathMatrixColumnCollection columns)
        {
            int count = 0;
            MatrixColumns cs = null;

            DC.OMathHorizontalAlignment? hAlign = null;

            for (int i = 0; i < columns.Count; i++)
            {
                var col = columns[i];

                DC.OMathHorizontalAlignment? h = null;
                if (col.HasHorizontalAlignment)
                    h = col.HorizontalAlignment;

                // The first column needs no special case: hAlign and h both start as null, or
                // differ, so count either grows from 0 or the flush is skipped. Reaching the 255
                // cap goes to the else branch and starts a new run, so 300 equal columns give 255
                // plus 45.
                if (hAlign == h && count < MaxMatrixColumnCount)
                    count++;
                else
                {
                    // count is 0 only before the first column, so nothing is written for the empty
                    // run at the start.
                    if (count != 0)
                    {
                        cs = cs ?? new MatrixColumns();
                        cs.AppendChild(new MatrixColumn()).MatrixColumnProperties
                            = BuildMatrixColumnProperties(count, hAlign);
                    }
                    hAlign = h;
                    count = 1;
                }
            }
            // Writes the last run, which the loop never writes itself.
            if (count != 0)
            {
                cs = cs ?? new MatrixColumns();
                cs.AppendChild(new MatrixColumn()).MatrixColumnProperties
                    = BuildMatrixColumnProperties(count, hAlign);
            }

            return cs;
        }

        /// <summary>
        /// Reads count and mcJc and then appends that many columns. A missing count element or
        /// value means 1, larger values are capped at 255, and a count of zero or less adds no
        /// columns.
        /// </summary>
        private void ReadMatrixColumnProperties(MatrixColumnProperties prop, DC.OMathMatrix mElem, DC.Body body)
        {
            long count = 1;
            DC.OMathHorizontalAlignment? align = null;

            foreach (OpenXmlElement child in prop.Elements())
            {
                switch (child.LocalName)
                {
                    case "count":
                        {
                            var c = (MatrixColumnCount)child;
                            count = c.Val != null ? c.Val.Value : 1;
                            if (count > MaxMatrixColumnCount)
                                count = MaxMatrixColumnCount;
                            break;
                        }
                    case "mcJc":
                        {
                            var m = (MatrixColumnJustification)child;
                            // mcJc without a value is treated as Center. When mcJc is absent,
                            // align stays null and the new columns keep no explicit alignment.
                            var v = m.Val != null ? m.Val.Value : HorizontalAlignmentValues.Center;
                            align = (DC.OMathHorizontalAlignment)v;
                            break;
                        }
                }
            }

            for (int i = 0; i < count; i++)
            {
                var c = new DC.OMathMatrixColumn(mElem);
                mElem.Columns.AppendColumn(c);
                if (align.HasValue)
                    c.HorizontalAlignment = align.Value;
            }
        }

        /// <summary>
        /// Inverse of ReadMatrixColumnProperties. A count of 1 is left out because reading defaults
        /// to 1, so one column with no alignment returns null and produces a bare mc.
        /// </summary>
        private MatrixColumnProperties BuildMatrixColumnProperties(long count, DC.OMathHorizontalAlignment? align)
        {
            if (count == 0)
                return null;

            MatrixColumnProperties prop = null;

            if (count > 1)
            {
                prop = new MatrixColumnProperties
                {
                    MatrixColumnCount = new MatrixColumnCount
                    {
                        Val = count
                    }
                };
            }

            if (align.HasValue)
            {
                prop ??= new MatrixColumnProperties();

                prop.MatrixColumnJustification = new MatrixColumnJustification
                {
                    Val = (HorizontalAlignmentValues)align.Value
                };
            }

            return prop;
        }

        /// <summary>
        /// Walks the children of a math argument: argPr sets the size, ctrlPr is kept as layout
        /// data, and every other child is converted as content into mElem.
        /// </summary>
        private void ReadArgumentProperties(OfficeMathArgumentType element, DC.OMathElement mElem, DC.Body body)
        {
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "argPr":
                        {
                            var p = (ArgumentProperties)child;
                            // argSz is stored relative to the element's default size. A value of
                            // -1 gives a RelativeSize one below DefaultRelativeSize.
                            if (p.ArgumentSize is ArgumentSize size && size.Val != null)
                                mElem.RelativeSize = (int)size.Val.Value + mElem.DefaultRelativeSize;
                            break;
                        }
                    case "ctrlPr":
                        {
                            // The whole ctrlPr subtree is deep-cloned and kept, so
                            // BuildArgumentElement can write it back.
                            mElem.LayoutData = new AdjustValueCollection(child.CloneNode(true));
                            break;
                        }
                    default:
                        ConvertElement(child, mElem, body, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the Open XML argument element for mElem's type, appends it to parent and fills
        /// it in order: the size, the converted children, then ctrlPr. Base, Item and Cell all map
        /// to the same base element. Any other type throws NotSupportedException after nothing has
        /// been appended.
        /// </summary>
        private OfficeMathArgumentType BuildArgumentElement(OpenXmlElement parent, DC.OMathElement mElem)
        {
            OfficeMathArgumentType element;

            var t = mElem.ElementType;
            switch (t)
            {
                case DC.OMathElementType.Base:
                case DC.OMathElementType.Item:
                case DC.OMathElementType.Cell:
                    element = new Base();
                    break;
                case DC.OMathElementType.Superscript:
                    element = new SuperArgument();
                    break;
                case DC.OMathElementType.Subscript:
                    element = new SubArgument();
                    break;
                case DC.OMathElementType.Degree:
                    element = new Degree();
                    break;
                case DC.OMathElementType.Numerator:
                    element = new Numerator();
                    break;
                case DC.OMathElementType.Denominator:
                    element = new Denominator();
                    break;
                case DC.OMathElementType.FunctionName:
                    element = new FunctionName();
                    break;
                case DC.OMathElementType.Limit:
                    element = new Limit();
                    break;
                default:
                    throw new NotSupportedException();
            }

            // The element is attached before its content is converted, so child conversion works
            // on an element that is already in the tree.
            parent.AppendChild(element);

            // Writes the size as an offset from the default, which is the reverse of the addition
            // in ReadArgumentProperties.
            if (mElem.HasRelativeSizeOverride)
                element.ArgumentProperties = new ArgumentProperties
                {
                    ArgumentSize = new ArgumentSize
                    {
                        Val = (int)(mElem.RelativeSize - mElem.DefaultRelativeSize)
                    }
                };
            foreach (var child in mElem.Children)
            {
                ConvertContent(element, child);
            }

            // ctrlPr is appended after all the content, so it ends up as the last child of the
            // argument.
            if (mElem.LayoutData != null)
                element.AppendChild((ControlProperties)mElem.LayoutData.Clone().Element);

            return element;
        }

        /// <summary>
        /// Copies run-level math formatting into format. sty or scr without a value is skipped with
        /// continue, which leaves the previous format value unchanged.
        /// </summary>
        private void ReadRunProperties(RunProperties element, DC.OMathFormat format, DC.Body body)
        {
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "lit":
                        format.IsLiteral = IsOnOffEnabled(((Literal)child).Val, true);
                        break;
                    case "aln":
                        format.IsAlignmentPoint = IsOnOffEnabled(((Alignment)child).Val, true);
                        break;
                    case "nor":
                        format.IsNormalText = IsOnOffEnabled(((NormalText)child).Val, true);
                        break;
                    case "sty":
                        {
                            var p = (Style)child;
                            if (p.Val == null)
                                continue;
                            format.MathStyle = (GrapeCity.Documents.Word.OMathStyle)(p.Val.Value);
                            break;
                        }
                    case "scr":
                        {
                            var p = (Script)child;
                            if (p.Val == null)
                                continue;
                            format.Script = (GrapeCity.Documents.Word.OMathScript)(p.Val.Value);
                            break;
                        }
                    case "brk":
                        {
                            var p = (Break)child;
                            // A brk without alignAt stores 0. BuildRunProperties reads 0 as a bare
                            // break and -1 as no break.
                            format.BreakAt = p.AlignAt != null ? (int)p.AlignAt.Value : 0;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Inverse of ReadRunProperties, appending child elements in a fixed order: lit, nor or scr
        /// and sty, brk, aln. Returns null when no property applies.
        /// </summary>
        private RunProperties BuildRunProperties(DC.OMathFormat fmt)
        {
            RunProperties prop = null;

            if (fmt.HasLiteral)
            {
                prop ??= new RunProperties();

                // Like HidePlaceholder, an empty lit means true, so only a false value writes
                // Zero.
                var lit = prop.AppendChild(new Literal());
                if (!fmt.IsLiteral)
                    lit.Val = BooleanValues.Zero;
            }

            // Normal text leaves out script and style, so a format marked as normal text loses any
            // script or style it has.
            if (fmt.IsNormalText)
            {
                prop ??= new RunProperties();

                prop.AppendChild(new NormalText());
            }
            else
            {
                if (fmt.HasScript)
                {
                    prop ??= new RunProperties();

                    prop.AppendChild(new Script { Val = (ScriptValues)fmt.Script });
                }

                if (fmt.HasStyle)
                {
                    prop ??= new RunProperties();

                    prop.AppendChild(new Style { Val = (StyleValues)fmt.MathStyle });
                }
            }

            // -1 means no break, 0 gives brk with no alignAt, and any other value is written as
            // alignAt.
            if (fmt.BreakAt != -1)
            {
                prop ??= new RunProperties();

                var b = prop.AppendChild(new Break());
                if (fmt.BreakAt != 0)
                    b.AlignAt = fmt.BreakAt;
            }

            if (fmt.IsAlignmentPoint)
            {
                prop ??= new RunProperties();

                var p = prop.AppendChild(new Alignment());
                if (!fmt.IsAlignmentPoint)
                    p.Val = BooleanValues.Zero;
            }

            return prop;
        }
    }
}

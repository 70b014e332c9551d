/*
 * Converts the properties of Office Math structures between Open XML property elements and the
 * document model: group characters, delimiters, equation arrays and matrices. Each Read method
 * walks the direct children of a property container and switches on each element's local name. It
 * copies each value onto the model object, substituting a fixed default when an attribute is
 * absent. Each Create method goes the other way, adding one child element per property the model
 * reports as set, and returning null when nothing is set. Control properties travel as deep clones
 * in both directions, and spacing values are converted between points and the unit their spacing
 * rule implies.
 */
using System;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using GrapeCity.Documents.Word;
using Position = DocumentFormat.OpenXml.Math.Position;
using Shape = DocumentFormat.OpenXml.Math.Shape;
using VerticalJustification = DocumentFormat.OpenXml.Math.VerticalJustification;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Copies each recognised child of a group-character property element onto groupChar.
        /// Unrecognised local names are ignored, and a repeated child overwrites what an earlier
        /// one set.
        /// </summary>
        private void ReadGroupCharProperties(GroupCharProperties properties, OMathGroupCharacter groupChar, Body body)
        {
            // Elements() yields direct children in document order, so the last occurrence of a
            // property wins.
            foreach (OpenXmlElement openXmlElement in properties.Elements())
            {
                switch (openXmlElement.LocalName)
                {
                    case "chr":
                        // The chr child is read through the AccentChar type. A chr with no val
                        // attribute assigns an empty string rather than leaving Character
                        // untouched.
                        groupChar.Character = (((openXmlElement as AccentChar).Val == null) ? string.Empty : (openXmlElement as AccentChar).Val.Value);
                        break;
                    case "pos":
                        {
                            Position position = openXmlElement as Position;
                            // A pos element that is not the Math Position type is skipped, leaving
                            // groupChar.Position as it was.
                            if (position == null)
                            {
                                break;
                            }
                            // The SDK value is cast to the model enum by its numeric value, so the
                            // two enums have to list their members in the same order. An absent
                            // val becomes Bottom.
                            groupChar.Position = (OMathVerticalJustification)((position.Val == null) ? VerticalJustificationValues.Bottom : position.Val.Value);
                            break;
                        }
                    case "vertJc":
                        {
                            VerticalJustification verticalJustification = openXmlElement as VerticalJustification;
                            if (verticalJustification == null)
                            {
                                break;
                            }
                            // This uses the same numeric mapping and Bottom default as pos, but
                            // applies them to the group's vertical justification.
                            groupChar.VerticalJustification = (OMathVerticalJustification)((verticalJustification.Val == null) ? VerticalJustificationValues.Bottom : verticalJustification.Val.Value);
                            break;
                        }
                    // The ctrlPr element is deep-cloned with CloneNode(true) before it is wrapped,
                    // so later edits to the source tree do not reach the stored run format.
                    case "ctrlPr":
                        ((OMathStruct)groupChar).RunFormat = new AdjustValueCollection(((OpenXmlElement)(openXmlElement as ControlProperties)).CloneNode(true));
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the property element lazily: result stays null until the first property flagged
        /// as set, and every later block reuses the instance created so far. A group character with
        /// no flags and no RunFormat therefore yields null rather than an empty element.
        /// </summary>
        private GroupCharProperties CreateGroupCharProperties(OMathGroupCharacter groupChar)
        {
            GroupCharProperties result = null;
            if (groupChar.HasCharacter)
            {
                // As the first block, result is still null here, so this branch always creates the
                // element. In later blocks the same check reuses whatever an earlier block
                // created.
                GroupCharProperties groupCharProperties = result;
                if (groupCharProperties == null)
                {
                    groupCharProperties = new GroupCharProperties();
                }
                result = groupCharProperties;
                GroupCharProperties groupCharProperties2 = result;
                AccentChar accentChar = new AccentChar();
                accentChar.Val = groupChar.Character;
                groupCharProperties2.AccentChar = accentChar;
            }
            if (groupChar.HasPosition)
            {
                GroupCharProperties groupCharProperties3 = result;
                if (groupCharProperties3 == null)
                {
                    groupCharProperties3 = new GroupCharProperties();
                }
                result = groupCharProperties3;
                GroupCharProperties groupCharProperties4 = result;
                Position position = new Position();
                // The model's Position is cast back to VerticalJustificationValues by numeric
                // value, mirroring the cast in ReadGroupCharProperties.
                position.Val = (VerticalJustificationValues)groupChar.Position;
                groupCharProperties4.Position = position;
            }
            if (groupChar.HasVerticalJustification)
            {
                GroupCharProperties groupCharProperties5 = result;
                if (groupCharProperties5 == null)
                {
                    groupCharProperties5 = new GroupCharProperties();
                }
                result = groupCharProperties5;
                GroupCharProperties groupCharProperties6 = result;
                VerticalJustification verticalJustification = new VerticalJustification();
                verticalJustification.Val = (VerticalJustificationValues)groupChar.VerticalJustification;
                groupCharProperties6.VerticalJustification = verticalJustification;
            }
            // RunFormat has no Has flag. A non-null RunFormat alone is enough to force the element
            // into existence.
            if (((OMathStruct)groupChar).RunFormat != null)
            {
                GroupCharProperties groupCharProperties7 = result;
                if (groupCharProperties7 == null)
                {
                    groupCharProperties7 = new GroupCharProperties();
                }
                result = groupCharProperties7;
                // The stored run format is cloned again and its Element is cast to
                // ControlProperties. The written element is therefore separate from the model's
                // copy.
                result.ControlProperties = (ControlProperties)((OMathStruct)groupChar).RunFormat.Clone().Element;
            }
            return result;
        }

        /// <summary>
        /// Reads the begin, end and separator characters, growth, shape and control properties of a
        /// delimiter in document order. Later duplicates overwrite earlier ones, and unrecognised
        /// children are ignored.
        /// </summary>
        private void ReadDelimiterProperties(DelimiterProperties properties, OMathDelimiter delimiter, Body body)
        {
            foreach (OpenXmlElement openXmlElement in properties.Elements())
            {
                switch (openXmlElement.LocalName)
                {
                    case "begChr":
                        {
                            BeginChar beginChar = openXmlElement as BeginChar;
                            // A begChr with no val is assigned as an empty begin character rather
                            // than skipped. The end and separator characters below follow the same
                            // rule.
                            delimiter.BeginCharacter = ((beginChar.Val == null) ? string.Empty : beginChar.Val.Value);
                            break;
                        }
                    case "endChr":
                        {
                            EndChar endChar = openXmlElement as EndChar;
                            delimiter.EndCharacter = ((endChar.Val == null) ? string.Empty : endChar.Val.Value);
                            break;
                        }
                    case "sepChr":
                        {
                            SeparatorChar separatorChar = openXmlElement as SeparatorChar;
                            delimiter.SeparatorCharacter = ((separatorChar.Val == null) ? string.Empty : separatorChar.Val.Value);
                            break;
                        }
                    case "grow":
                        // The grow flag is resolved by IsOnOffEnabled with true as its second
                        // argument. CreateDelimiterProperties mirrors this by writing Val only
                        // when Grow is false.
                        delimiter.Grow = IsOnOffEnabled((openXmlElement as GrowOperators).Val, true);
                        break;
                    case "shp":
                        {
                            Shape shape = openXmlElement as Shape;
                            // An absent val maps to Centered. A present value is cast numerically
                            // onto the model's shape enum.
                            delimiter.Shape = (OMathShapeDelimiter)((shape.Val == null) ? ShapeDelimiterValues.Centered : shape.Val.Value);
                            break;
                        }
                    // The control properties are deep-cloned before wrapping, as for group
                    // characters.
                    case "ctrlPr":
                        ((OMathStruct)delimiter).RunFormat = new AdjustValueCollection((openXmlElement as ControlProperties).CloneNode(true));
                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors ReadDelimiterProperties with the same lazy creation as
        /// CreateGroupCharProperties: each set property adds one child, and the method returns null
        /// when nothing is set. For example, a delimiter with only HasBeginCharacter and
        /// HasEndCharacter set produces an element holding just begChr and endChar.
        /// </summary>
        private DelimiterProperties CreateDelimiterProperties(OMathDelimiter delimiter)
        {
            DelimiterProperties result = null;
            if (delimiter.HasBeginCharacter)
            {
                DelimiterProperties delimiterProperties = result;
                if (delimiterProperties == null)
                {
                    delimiterProperties = new DelimiterProperties();
                }
                result = delimiterProperties;
                DelimiterProperties delimiterProperties2 = result;
                BeginChar beginChar = new BeginChar();
                beginChar.Val = delimiter.BeginCharacter;
                delimiterProperties2.BeginChar = beginChar;
            }
            if (delimiter.HasEndCharacter)
            {
                DelimiterProperties delimiterProperties3 = result;
                if (delimiterProperties3 == null)
                {
                    delimiterProperties3 = new DelimiterProperties();
                }
                result = delimiterProperties3;
                DelimiterProperties delimiterProperties4 = result;
                EndChar endChar = new EndChar();
                endChar.Val = delimiter.EndCharacter;
                delimiterProperties4.EndChar = endChar;
            }
            if (delimiter.HasSeparatorCharacter)
            {
                DelimiterProperties delimiterProperties5 = result;
                if (delimiterProperties5 == null)
                {
                    delimiterProperties5 = new DelimiterProperties();
                }
                result = delimiterProperties5;
                DelimiterProperties delimiterProperties6 = result;
                SeparatorChar separatorChar = new SeparatorChar();
                separatorChar.Val = delimiter.SeparatorCharacter;
                delimiterProperties6.SeparatorChar = separatorChar;
            }
            if (delimiter.HasGrow)
            {
                DelimiterProperties delimiterProperties7 = result;
                if (delimiterProperties7 == null)
                {
                    delimiterProperties7 = new DelimiterProperties();
                }
                result = delimiterProperties7;
                // The grow element is attached before its value is decided. growOperators2 and
                // item refer to the same object, so setting item.Val changes the attached element.
                // For true it keeps no Val; for false Val becomes BooleanValues.Zero.
                GrowOperators growOperators = new GrowOperators();
                DelimiterProperties delimiterProperties8 = result;
                GrowOperators growOperators2 = growOperators;
                delimiterProperties8.GrowOperators = growOperators;
                GrowOperators item = growOperators2;
                if (!delimiter.Grow)
                {
                    item.Val = BooleanValues.Zero;
                }
            }
            // Shape is written only when Grow is also true, so a shape set on a non-growing
            // delimiter is not emitted. The check reads the Grow value itself, not HasGrow.
            if (delimiter.HasShape && delimiter.Grow)
            {
                DelimiterProperties delimiterProperties9 = result;
                if (delimiterProperties9 == null)
                {
                    delimiterProperties9 = new DelimiterProperties();
                }
                result = delimiterProperties9;
                DelimiterProperties delimiterProperties10 = result;
                Shape shape = new Shape();
                shape.Val = (ShapeDelimiterValues)delimiter.Shape;
                delimiterProperties10.Shape = shape;
            }
            // As with the group character, RunFormat alone can create the element, and it is
            // written from a fresh clone.
            if (((OMathStruct)delimiter).RunFormat != null)
            {
                DelimiterProperties delimiterProperties11 = result;
                if (delimiterProperties11 == null)
                {
                    delimiterProperties11 = new DelimiterProperties();
                }
                result = delimiterProperties11;
                result.ControlProperties = (ControlProperties)((OMathStruct)delimiter).RunFormat.Clone().Element;
            }
            return result;
        }

        /// <summary>
        /// Reads an equation array's base alignment, row spacing, distribution flags and control
        /// properties. Row spacing is collected during the loop but converted only afterwards,
        /// because its unit depends on rSpRule, which may follow rSp among the children.
        /// </summary>
        private void ReadEquationArrayProperties(EquationArrayProperties properties, OMathEquationArray equationArray, Body body)
        {
            // Null means no rSp child was seen. An rSp without val is recorded as 0, so the two
            // cases stay distinct.
            ushort? rowSpacingValue = null;
            foreach (OpenXmlElement openXmlElement in properties.Elements())
            {
                switch (openXmlElement.LocalName)
                {
                    case "baseJc":
                        {
                            BaseJustification baseJustification = openXmlElement as BaseJustification;
                            // A missing val defaults to Center.
                            VerticalAlignmentValues verticalAlignmentValues = (baseJustification.Val == null) ? VerticalAlignmentValues.Center : baseJustification.Val.Value;
                            // SDK alignment members ordered after Bottom are folded into Bottom
                            // before the numeric cast, so only members up to Bottom reach the
                            // model's alignment enum.
                            if (verticalAlignmentValues > VerticalAlignmentValues.Bottom)
                            {
                                verticalAlignmentValues = VerticalAlignmentValues.Bottom;
                            }
                            equationArray.VerticalAlignment = (GrapeCity.Documents.Word.OMathVerticalAlignment)(verticalAlignmentValues);
                            break;
                        }
                    case "rSpRule":
                        {
                            RowSpacingRule rowSpacingRule = openXmlElement as RowSpacingRule;
                            // A missing val sets the rule to the model enum's zero member. A
                            // present value is mapped through its integer value.
                            equationArray.RowSpacingRule = ((rowSpacingRule.Val != null) ? ((OMathSpacingRule)(int)rowSpacingRule.Val.Value) : default(OMathSpacingRule));
                            break;
                        }
                    case "rSp":
                        {
                            RowSpacing rowSpacing = openXmlElement as RowSpacing;
                            rowSpacingValue = new ushort?((rowSpacing.Val == null) ? (ushort)0 : rowSpacing.Val.Value);
                            break;
                        }
                    case "maxDist":
                        // Both distribution flags use IsOnOffEnabled with true as the second
                        // argument. On write this is mirrored by leaving Val unset for true.
                        equationArray.MaxDistribution = IsOnOffEnabled((openXmlElement as MaxDistribution).Val, true);
                        break;
                    case "objDist":
                        equationArray.ObjectDistribution = IsOnOffEnabled((openXmlElement as ObjectDistribution).Val, true);
                        break;
                    // The control properties are deep-cloned before wrapping, as in the other
                    // readers.
                    case "ctrlPr":
                        ((OMathStruct)equationArray).RunFormat = new AdjustValueCollection((openXmlElement as ControlProperties).CloneNode(true));
                        break;
                }
            }
            // Conversion waits until every child is read. Example: rSp val 5 followed by rSpRule
            // Multiple leaves rowSpacingValue at 5 and the rule at Multiple, so RowSpacing becomes
            // HalfPointsToPoints(5). Under Exactly, the same 5 would go through TwipsToPoints
            // instead.
            if (rowSpacingValue != null)
            {
                // Only Exactly and Multiple are converted. Under any other rule, the rSp value is
                // dropped and RowSpacing is not assigned.
                if (equationArray.RowSpacingRule == OMathSpacingRule.Exactly)
                {
                    equationArray.RowSpacing = TwipsToPoints(rowSpacingValue.Value);
                    return;
                }
                if (equationArray.RowSpacingRule == OMathSpacingRule.Multiple)
                {
                    equationArray.RowSpacing = HalfPointsToPoints(rowSpacingValue.Value);
                    return;
                }
            }
        }

        /// <summary>
        /// Writes an equation array's set properties into an EquationArrayProperties created
        /// lazily. It returns null when no Has flag is set and RunFormat is null.
        /// </summary>
        private EquationArrayProperties CreateEquationArrayProperties(OMathEquationArray equationArray)
        {
            EquationArrayProperties result = null;
            if (equationArray.HasVerticalAlignment)
            {
                EquationArrayProperties equationArrayProperties = result;
                if (equationArrayProperties == null)
                {
                    equationArrayProperties = new EquationArrayProperties();
                }
                result = equationArrayProperties;
                EquationArrayProperties equationArrayProperties2 = result;
                BaseJustification baseJustification = new BaseJustification();
                // The model alignment is cast directly to the SDK enum by numeric value, without
                // the clamping applied when reading.
                baseJustification.Val = (DocumentFormat.OpenXml.Math.VerticalAlignmentValues)(equationArray.VerticalAlignment);
                equationArrayProperties2.BaseJustification = baseJustification;
            }
            if (equationArray.HasRowSpacingRule)
            {
                EquationArrayProperties equationArrayProperties3 = result;
                if (equationArrayProperties3 == null)
                {
                    equationArrayProperties3 = new EquationArrayProperties();
                }
                result = equationArrayProperties3;
                EquationArrayProperties equationArrayProperties4 = result;
                RowSpacingRule rowSpacingRule = new RowSpacingRule();
                // The rule is written as its integer value, matching the (int) cast used by
                // ReadEquationArrayProperties.
                rowSpacingRule.Val = (int)equationArray.RowSpacingRule;
                equationArrayProperties4.RowSpacingRule = rowSpacingRule;
            }
            // Row spacing is converted back with the helper that matches its rule: PointsToTwips
            // for Exactly, PointsToHalfPoints for Multiple. Under any other rule HasRowSpacing
            // alone writes nothing, and the converted value is narrowed to ushort for the
            // attribute.
            if (equationArray.HasRowSpacing)
            {
                if (equationArray.RowSpacingRule == OMathSpacingRule.Exactly)
                {
                    EquationArrayProperties equationArrayProperties5 = result;
                    if (equationArrayProperties5 == null)
                    {
                        equationArrayProperties5 = new EquationArrayProperties();
                    }
                    result = equationArrayProperties5;
                    EquationArrayProperties equationArrayProperties6 = result;
                    RowSpacing rowSpacing = new RowSpacing();
                    rowSpacing.Val = (ushort)PointsToTwips(equationArray.RowSpacing);
                    equationArrayProperties6.RowSpacing = rowSpacing;
                }
                else if (equationArray.RowSpacingRule == OMathSpacingRule.Multiple)
                {
                    EquationArrayProperties equationArrayProperties7 = result;
                    if (equationArrayProperties7 == null)
                    {
                        equationArrayProperties7 = new EquationArrayProperties();
                    }
                    result = equationArrayProperties7;
                    EquationArrayProperties equationArrayProperties8 = result;
                    RowSpacing rowSpacing2 = new RowSpacing();
                    rowSpacing2.Val = (ushort)PointsToHalfPoints(equationArray.RowSpacing);
                    equationArrayProperties8.RowSpacing = rowSpacing2;
                }
            }
            if (equationArray.HasMaxDistribution)
            {
                EquationArrayProperties equationArrayProperties9 = result;
                if (equationArrayProperties9 == null)
                {
                    equationArrayProperties9 = new EquationArrayProperties();
                }
                result = equationArrayProperties9;
                // The element is attached first, then given Val Zero through the item alias only
                // when MaxDistribution is false. A true value leaves Val absent, matching the
                // reader's on/off handling.
                MaxDistribution maxDistribution = new MaxDistribution();
                EquationArrayProperties equationArrayProperties10 = result;
                MaxDistribution maxDistribution2 = maxDistribution;
                equationArrayProperties10.MaxDistribution = maxDistribution;
                MaxDistribution item = maxDistribution2;
                if (!equationArray.MaxDistribution)
                {
                    item.Val = BooleanValues.Zero;
                }
            }
            if (equationArray.HasObjectDistribution)
            {
                EquationArrayProperties equationArrayProperties11 = result;
                if (equationArrayProperties11 == null)
                {
                    equationArrayProperties11 = new EquationArrayProperties();
                }
                result = equationArrayProperties11;
                // Same pattern as max distribution: Val is written only when ObjectDistribution is
                // false.
                ObjectDistribution objectDistribution = new ObjectDistribution();
                EquationArrayProperties equationArrayProperties12 = result;
                ObjectDistribution objectDistribution2 = objectDistribution;
                equationArrayProperties12.ObjectDistribution = objectDistribution;
                ObjectDistribution item2 = objectDistribution2;
                if (!equationArray.ObjectDistribution)
                {
                    item2.Val = BooleanValues.Zero;
                }
            }
            // A non-null RunFormat alone is enough to create the element, and it is written from a
            // fresh clone.
            if (((OMathStruct)equationArray).RunFormat != null)
            {
                EquationArrayProperties equationArrayProperties13 = result;
                if (equationArrayProperties13 == null)
                {
                    equationArrayProperties13 = new EquationArrayProperties();
                }
                result = equationArrayProperties13;
                result.ControlProperties = (ControlProperties)((OMathStruct)equationArray).RunFormat.Clone().Element;
            }
            return result;
        }

        /// <summary>
        /// Reads a matrix's alignment, row and column spacing rules and values, minimum column
        /// width, placeholder hiding, column definitions and control properties. Like the
        /// equation-array reader, it defers rSp and cGp until the loop ends. Each value is then
        /// converted by whichever rule was read, whatever the element order.
        /// </summary>
        private void ReadMatrixProperties(MatrixProperties properties, OMathMatrix matrix, Body body)
        {
            // Null means the corresponding element was absent. A present element without val is
            // recorded as 0.
            ushort? rowSpacingValue = null;
            ushort? columnGapValue = null;
            foreach (OpenXmlElement openXmlElement in properties.Elements())
            {
                switch (openXmlElement.LocalName)
                {
                    // Alignment defaults to Center, and members after Bottom are folded into
                    // Bottom, exactly as for equation arrays.
                    case "baseJc":
                    {
                        var baseJustification = openXmlElement as BaseJustification;
                        var verticalAlignmentValues =
                            baseJustification.Val == null
                                ? VerticalAlignmentValues.Center
                                : baseJustification.Val.Value;
                        if (verticalAlignmentValues > VerticalAlignmentValues.Bottom)
                        {
                            verticalAlignmentValues = VerticalAlignmentValues.Bottom;
                        }
                        matrix.VerticalAlignment = (GrapeCity.Documents.Word.OMathVerticalAlignment)(verticalAlignmentValues);
                        break;
                    }
                    case "rSpRule":
                    {
                        var rowSpacingRule = openXmlElement as RowSpacingRule;
                        // A missing val gives the spacing rule enum's zero member. Otherwise the
                        // SDK value is mapped through its integer value; cGpRule below does the
                        // same.
                        matrix.RowSpacingRule = rowSpacingRule.Val == null
                            ? default(OMathSpacingRule)
                            : (OMathSpacingRule)(int)rowSpacingRule.Val.Value;
                        break;
                    }
                    case "rSp":
                    {
                        var rowSpacing = openXmlElement as RowSpacing;
                        rowSpacingValue = rowSpacing.Val == null ? (ushort)0 : rowSpacing.Val.Value;
                        break;
                    }
                    case "cGpRule":
                    {
                        var columnGapRule = openXmlElement as ColumnGapRule;
                        matrix.ColumnGapRule = columnGapRule.Val == null
                            ? default(OMathSpacingRule)
                            : (OMathSpacingRule)(int)columnGapRule.Val.Value;
                        break;
                    }
                    case "cGp":
                    {
                        var columnGap = openXmlElement as ColumnGap;
                        columnGapValue = columnGap.Val == null ? (ushort)0 : columnGap.Val.Value;
                        break;
                    }
                    case "cSp":
                    {
                        var columnSpacing = openXmlElement as ColumnSpacing;
                        // cSp has no accompanying rule and is converted with TwipsToPoints as soon
                        // as it is read. A missing val sets ColumnMinWidth to 0.
                        matrix.ColumnMinWidth = columnSpacing.Val == null ? 0f : TwipsToPoints(columnSpacing.Val.Value);
                        break;
                    }
                    case "plcHide":
                    {
                        // Placeholder hiding uses the same on/off reading, with true as the second
                        // argument, as the other flags.
                        matrix.HidePlaceholder = IsOnOffEnabled((openXmlElement as HidePlaceholder).Val, true);
                        break;
                    }
                    case "mcs":
                    {
                        // Column definitions are delegated to ReadMatrixColumns, which receives
                        // the same matrix and body.
                        ReadMatrixColumns(openXmlElement as MatrixColumns, matrix, body);
                        break;
                    }
                    // The control properties are deep-cloned before wrapping, as for the other
                    // structures.
                    case "ctrlPr":
                        ((OMathStruct) matrix).RunFormat = new AdjustValueCollection(((OpenXmlElement) (openXmlElement as ControlProperties)).CloneNode(true));
                        break;
                }
            }
            // Row spacing is converted by the final row-spacing rule. A rule other than Exactly or
            // Multiple leaves RowSpacing unassigned.
            if (rowSpacingValue != null)
            {
                if (matrix.RowSpacingRule == OMathSpacingRule.Exactly)
                {
                    matrix.RowSpacing = TwipsToPoints(rowSpacingValue.Value);
                }
                else if (matrix.RowSpacingRule == OMathSpacingRule.Multiple)
                {
                    matrix.RowSpacing = HalfPointsToPoints(rowSpacingValue.Value);
                }
            }
            // Column gap follows the same rule-dependent conversion, keyed on ColumnGapRule and
            // independent of the row spacing rule. For example, cGp 10 with cGpRule Exactly yields
            // TwipsToPoints(10).
            if (columnGapValue != null)
            {
                if (matrix.ColumnGapRule == OMathSpacingRule.Exactly)
                {
                    matrix.ColumnGap = TwipsToPoints(columnGapValue.Value);
                }
                else if (matrix.ColumnGapRule == OMathSpacingRule.Multiple)
                {
                    matrix.ColumnGap = HalfPointsToPoints(columnGapValue.Value);
                }
            }
        }
    }
}

/*
 * Converts Office Math structures such as n-ary operators, radicals, phantoms, accents, bars,
 * boxes, fractions, functions, group characters, limits, delimiters and equation arrays between
 * Open XML elements and the document's OMath objects. Each Read method builds the model object,
 * inserts it under the parent, creates its argument slots, then walks the element's children by
 * local name, applying property elements and filling each slot through ReadArgumentProperties.
 * Each Write method appends a new Open XML element to the parent, adds a properties element only
 * for values the source has, then emits arguments through ConvertContent in schema order. Run
 * formatting travels as a control properties element in both directions.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Builds an n-ary model from an m:nary element; property and argument children may come in
        /// any order because each is matched by local name, and unrecognised children are ignored.
        /// </summary>
        OMathNary ReadNary(Nary element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathNary result;
            // The object is inserted at the requested location before its children are created and
            // filled, so argument content is read into an object that is already attached to the
            // parent.
            result = new OMathNary(body);
            result.Insert(parent, location);
            // The loop below writes into result.Subscript, result.Superscript and result.Base, so
            // those argument objects are created first.
            result.CreateChildren();
            // If no naryPr child is present, the result keeps whatever property values the
            // constructor gave it.
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "naryPr":
                        // Operator character, limit placement and similar settings are handled by
                        // ApplyNaryProperties rather than inline, unlike the simpler structures
                        // further down.
                        ApplyNaryProperties(child as NaryProperties, result, body);
                        break;
                    case "sub":
                        ReadArgumentProperties(child as SubArgument, result.Subscript, body);
                        break;
                    case "sup":
                        ReadArgumentProperties(child as SuperArgument, result.Superscript, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the n-ary model back as an m:nary element and returns that element, which is
        /// already attached to the parent.
        /// </summary>
        Nary WriteNary(OpenXmlElement parent, OMathNary source)
        {
            Nary result;

            result = new Nary();
            // The new element is attached before it is filled, so the properties and arguments
            // added below go straight into the output tree.
            parent.AppendChild(result);

            // Properties are set before any argument is appended; BuildNaryProperties decides what
            // goes into naryPr.
            result.NaryProperties = BuildNaryProperties(source);
            // The Office Math schema expects sub, then sup, then e after the properties, so these
            // three calls must stay in this order.
            ConvertContent(result, source.Subscript);
            ConvertContent(result, source.Superscript);
            ConvertContent(result, source.Base);

            return result;
        }

        /// <summary>
        /// Reads an m:rad element; the degree and radicand are filled from deg and e, and radPr
        /// supplies the hide-degree flag and run formatting.
        /// </summary>
        OMathRadical ReadRadical(Radical element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathRadical result;


            result = new OMathRadical(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "radPr":
                        RadicalProperties rp = child as RadicalProperties;
                        // An m:degHide element with no val attribute counts as on in the OOXML
                        // on/off convention, so true is passed as the default for that case.
                        // Without the element, HideDegree keeps its initial value.
                        if (rp.HideDegree != null)
                            result.HideDegree = IsOnOffEnabled(rp.HideDegree.Val, true);
                        // CloneNode(true) is the SDK's deep copy, so the model holds its own
                        // control properties rather than a node that belongs to the input
                        // document.
                        if (rp.ControlProperties != null)
                            result.RunFormat = new AdjustValueCollection(rp.ControlProperties.CloneNode(true));
                        break;

                    case "deg":
                        ReadArgumentProperties(child as Degree, result.Degree, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Radicand, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes an m:rad element, adding radPr only when the source has an explicit hide-degree
        /// value or run formatting.
        /// </summary>
        Radical WriteRadical(OpenXmlElement parent, OMathRadical source)
        {
            Radical result;


            result = new Radical();
            parent.AppendChild(result);

            RadicalProperties rp = null;
            // HasHideDegreeValue separates an explicitly set flag from the default, so a radical
            // that never had the flag set produces no degHide element.
            if (source.HasHideDegreeValue)
            {
                rp = result.RadicalProperties = new RadicalProperties();
                var hd = rp.HideDegree = new HideDegree();
                // An empty degHide means true, so val is written only for false. For example,
                // HideDegree false gives degHide with val zero, while true gives a bare degHide.
                if (!source.HideDegree)
                    hd.Val = BooleanValues.Zero;
            }
            if (source.RunFormat != null)
            {
                // The properties object from the hide-degree branch is reused if it exists;
                // creating a new one here would replace it and lose degHide.
                rp = result.RadicalProperties = rp ?? new RadicalProperties();
                // The element obtained through RunFormat.Clone() is cast to ControlProperties, and
                // the cast throws if that element is of any other type.
                rp.ControlProperties = (ControlProperties)source.RunFormat.Clone().Element;
            }
            // Degree comes before the radicand because the schema orders deg before e.
            ConvertContent(result, source.Degree);
            ConvertContent(result, source.Radicand);

            return result;
        }

        /// <summary>
        /// Reads an m:phant element into a phantom model with a single argument taken from e.
        /// </summary>
        OMathPhantom ReadPhantom(Phantom element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathPhantom result;
            result = new OMathPhantom(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "phantPr":
                        // Phantom show, zero-width and similar flags are handled by
                        // ApplyPhantomProperties; if phantPr is absent the model keeps its
                        // defaults.
                        ApplyPhantomProperties(child as PhantomProperties, result, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Argument, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes the phantom as m:phant, with properties from BuildPhantomProperties followed by
        /// its single argument.
        /// </summary>
        Phantom WritePhantom(OpenXmlElement parent, OMathPhantom source)
        {
            Phantom result;


            result = new Phantom();
            parent.AppendChild(result);

            // Properties are assigned before ConvertContent so that phantPr comes before e in the
            // output.
            result.PhantomProperties = BuildPhantomProperties(source);
            ConvertContent(result, source.Argument);

            return result;
        }

        /// <summary>
        /// Reads an m:acc element; the accent character and run formatting come from accPr and the
        /// accented base comes from e.
        /// </summary>
        OMathAccent ReadAccent(Accent element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathAccent result;

            result = new OMathAccent(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "accPr":
                        AccentProperties ap = child as AccentProperties;
                        if (ap.AccentChar != null)
                        {
                            // An accent character element that has no val attribute is stored as
                            // an empty string instead of being left unset.
                            result.Character = ap.AccentChar.Val != null ? ap.AccentChar.Val.Value : string.Empty;
                        }
                        if (ap.ControlProperties != null)
                        {
                            // The control properties are deep-copied so the model does not share a
                            // node with the source document.
                            result.RunFormat = new AdjustValueCollection(ap.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:acc, adding accPr only when the source has a character or run formatting.
        /// </summary>
        Accent WriteAccent(OpenXmlElement parent, OMathAccent source)
        {
            Accent result;

            result = new Accent();
            parent.AppendChild(result);

            AccentProperties ap = null;
            // HasCharacter controls whether chr is written at all, so an accent with no character
            // set produces no chr element.
            if (source.HasCharacter)
            {
                ap = result.AccentProperties = new AccentProperties();
                ap.AccentChar = new AccentChar() { Val = source.Character };
            }
            if (source.RunFormat != null)
            {
                // Reuses accPr from the character branch so that chr and ctrlPr end up in one
                // properties element.
                ap = result.AccentProperties = ap ?? new AccentProperties();
                ap.ControlProperties = (ControlProperties)source.RunFormat.Clone().Element;
            }

            ConvertContent(result, source.Base);

            return result;
        }

        /// <summary>
        /// Reads an m:bar element; barPr supplies the bar position and run formatting and e
        /// supplies the base.
        /// </summary>
        OMathBar ReadBar(Bar element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathBar result;

            result = new OMathBar(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "barPr":
                        BarProperties bp = child as BarProperties;
                        if (bp.Position != null)
                        {
                            // A pos element with no val maps to enum value 1; otherwise the SDK
                            // enum's integer value is cast directly, so the model enum and the SDK
                            // enum must keep the same numbering.
                            result.Position = (OMathVerticalJustification)(bp.Position.Val == null ? 1 : (int)bp.Position.Val.Value);
                        }
                        if (bp.ControlProperties != null)
                        {
                            result.RunFormat = new AdjustValueCollection(bp.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:bar, adding barPr only when a position is set or run formatting exists.
        /// </summary>
        Bar WriteBar(OpenXmlElement parent, OMathBar source)
        {
            Bar result;

            result = new Bar();
            parent.AppendChild(result);

            BarProperties bp = null;
            // HasPosition keeps a defaulted position from being written as an explicit pos
            // element.
            if (source.HasPosition)
            {
                // The model position is cast straight to VerticalJustificationValues, relying on
                // the same numbering that ReadBar uses in the other direction.
                result.BarProperties = bp = new BarProperties()
                {
                    Position = new Position() { Val = (VerticalJustificationValues)source.Position }
                };
            }
            if (source.RunFormat != null)
            {
                // Reuses barPr from the position branch so both settings share one properties
                // element.
                result.BarProperties = bp = bp ?? new BarProperties();
                bp.ControlProperties = (ControlProperties)source.RunFormat.Clone().Element;
            }

            ConvertContent(result, source.Base);

            return result;
        }


        /// <summary>
        /// Reads an m:borderBox element; border flags come from borderBoxPr through
        /// ApplyBorderBoxProperties and the enclosed content comes from e.
        /// </summary>
        OMathBorderBox ReadBorderBox(BorderBox element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathBorderBox result;

            result = new OMathBorderBox(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "borderBoxPr":
                        // Without a borderBoxPr child the model keeps the defaults it was
                        // constructed with.
                        ApplyBorderBoxProperties(child as BorderBoxProperties, result, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:borderBox, building its properties before the base so that the element order
        /// matches the schema.
        /// </summary>
        BorderBox WriteBorderBox(OpenXmlElement parent, OMathBorderBox source)
        {
            BorderBox result;


            result = new BorderBox();
            parent.AppendChild(result);

            result.BorderBoxProperties = BuildBorderBoxProperties(source);
            ConvertContent(result, source.Base);

            return result;
        }

        /// <summary>
        /// Reads an m:box element; box settings are applied by ApplyBoxProperties and the content
        /// comes from e.
        /// </summary>
        OMathBox ReadBox(Box element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathBox result;
            result = new OMathBox(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "boxPr":
                        ApplyBoxProperties(child as BoxProperties, result, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:box, with properties from BuildBoxProperties followed by the base argument.
        /// </summary>
        Box WriteBox(OpenXmlElement parent, OMathBox source)
        {
            Box result;


            result = new Box();
            parent.AppendChild(result);

            result.BoxProperties = BuildBoxProperties(source);
            ConvertContent(result, source.Base);

            return result;
        }

        /// <summary>
        /// Reads an m:f element; fPr supplies the fraction type and run formatting, num the
        /// numerator and den the denominator.
        /// </summary>
        OMathFraction ReadFraction(Fraction element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathFraction result;

            result = new OMathFraction(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "fPr":
                        FractionProperties fp = child as FractionProperties;
                        if (fp.FractionType != null)
                        {
                            // A type element with no val becomes enum value 0; otherwise the SDK
                            // value's integer is cast to OMathFractionType, so both enums need
                            // matching numbering.
                            result.FractionType = (OMathFractionType)(fp.FractionType.Val != null ? (int)fp.FractionType.Val.Value : 0);
                        }
                        if (fp.ControlProperties != null)
                        {
                            result.RunFormat = new AdjustValueCollection(fp.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "num":
                        ReadArgumentProperties(child as Numerator, result.Numerator, body);
                        break;
                    case "den":
                        ReadArgumentProperties(child as Denominator, result.Denominator, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:f, adding fPr only for an explicit fraction type or run formatting.
        /// </summary>
        Fraction WriteFraction(OpenXmlElement parent, OMathFraction source)
        {
            Fraction result;

            result = new Fraction();
            parent.AppendChild(result);

            FractionProperties fp = null;
            // The model type is cast to FractionTypeValues by number, mirroring the cast in
            // ReadFraction.
            if (source.HasFractionType)
            {
                result.FractionProperties = fp = new FractionProperties()
                {
                    FractionType = new FractionType() { Val = (FractionTypeValues)source.FractionType }
                };
            }
            if (source.RunFormat != null)
            {
                // Reuses fPr from the type branch so type and ctrlPr end up in one element.
                result.FractionProperties = fp = fp ?? new FractionProperties();
                fp.ControlProperties = (ControlProperties)source.RunFormat.Clone().Element;
            }
            // Numerator must come before denominator; swapping these calls would flip the fraction
            // when it is read back.
            ConvertContent(result, source.Numerator);
            ConvertContent(result, source.Denominator);

            return result;
        }

        /// <summary>
        /// Reads an m:func element; fName fills the function name, e fills its argument, and only
        /// run formatting is taken from funcPr.
        /// </summary>
        OMathFunction ReadFunction(MathFunction element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathFunction result;

            result = new OMathFunction(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "funcPr":
                        FunctionProperties fp = child as FunctionProperties;
                        // Control properties are the only part of funcPr that is read, so any
                        // other child of funcPr is dropped.
                        if (fp.ControlProperties != null)
                        {
                            result.RunFormat = new AdjustValueCollection(fp.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "fName":
                        ReadArgumentProperties(child as FunctionName, result.Name, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Argument, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:func; funcPr is created only to carry run formatting, which is why no
        /// properties element appears without it.
        /// </summary>
        MathFunction WriteFunction(OpenXmlElement parent, OMathFunction source)
        {
            MathFunction result;


            result = new MathFunction();
            parent.AppendChild(result);

            // With RunFormat null the function is written with no funcPr at all, matching what
            // ReadFunction keeps.
            if (source.RunFormat != null)
            {
                result.FunctionProperties = new FunctionProperties()
                {
                    ControlProperties = (ControlProperties)source.RunFormat.Clone().Element
                };
            }
            ConvertContent(result, source.Name);
            ConvertContent(result, source.Argument);

            return result;
        }

        /// <summary>
        /// Reads an m:groupChr element; the group character's properties are handled by
        /// ReadGroupCharProperties and the grouped content comes from e.
        /// </summary>
        OMathGroupCharacter ReadGroupCharacter(GroupChar element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathGroupCharacter result;
            result = new OMathGroupCharacter(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "groupChrPr":
                        // Character, position and vertical alignment settings are left to
                        // ReadGroupCharProperties.
                        ReadGroupCharProperties(child as GroupCharProperties, result, body);
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:groupChr, with its properties built by CreateGroupCharProperties before the
        /// base argument.
        /// </summary>
        GroupChar WriteGroupCharacter(OpenXmlElement parent, OMathGroupCharacter source)
        {
            GroupChar result;


            result = new GroupChar();
            parent.AppendChild(result);

            result.GroupCharProperties = CreateGroupCharProperties(source);
            ConvertContent(result, source.Base);

            return result;
        }

        /// <summary>
        /// Reads an m:limLow element; e holds the main expression and lim the lower limit, and only
        /// run formatting is kept from limLowPr.
        /// </summary>
        OMathLimitLower ReadLimitLower(LimitLower element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathLimitLower result;


            result = new OMathLimitLower(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    // As with functions, run formatting is the only content taken from the
                    // properties element here.
                    case "limLowPr":
                        LimitLowerProperties llp = child as LimitLowerProperties;
                        if (llp.ControlProperties != null)
                        {
                            result.RunFormat = new AdjustValueCollection(llp.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                    case "lim":
                        ReadArgumentProperties(child as Limit, result.Limit, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:limLow, adding limLowPr only when run formatting exists.
        /// </summary>
        LimitLower WriteLimitLower(OpenXmlElement parent, OMathLimitLower source)
        {
            LimitLower result;

            result = new LimitLower();
            parent.AppendChild(result);

            if (source.RunFormat != null)
            {
                result.LimitLowerProperties = new LimitLowerProperties()
                {
                    ControlProperties = (ControlProperties)source.RunFormat.Clone().Element
                };
            }
            // The base is written before the limit because the schema places e before lim.
            ConvertContent(result, source.Base);
            ConvertContent(result, source.Limit);

            return result;
        }

        /// <summary>
        /// Reads an m:limUpp element exactly like the lower-limit case, except that the properties
        /// element is limUppPr.
        /// </summary>
        OMathLimitUpper ReadLimitUpper(LimitUpper element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathLimitUpper result;


            result = new OMathLimitUpper(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "limUppPr":
                        LimitUpperProperties lup = child as LimitUpperProperties;
                        if (lup.ControlProperties != null)
                        {
                            result.RunFormat = new AdjustValueCollection(lup.ControlProperties.CloneNode(true));
                        }
                        break;
                    case "e":
                        ReadArgumentProperties(child as Base, result.Base, body);
                        break;
                    case "lim":
                        ReadArgumentProperties(child as Limit, result.Limit, body);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:limUpp, with limUppPr present only when there is run formatting and then e
        /// followed by lim.
        /// </summary>
        LimitUpper WriteLimitUpper(OpenXmlElement parent, OMathLimitUpper source)
        {
            LimitUpper result;

            result = new LimitUpper();
            parent.AppendChild(result);

            if (source.RunFormat != null)
            {
                result.LimitUpperProperties = new LimitUpperProperties()
                {
                    ControlProperties = (ControlProperties)source.RunFormat.Clone().Element
                };
            }
            ConvertContent(result, source.Base);
            ConvertContent(result, source.Limit);

            return result;
        }

        /// <summary>
        /// Reads an m:d element; dPr is handled separately, and every other child becomes a
        /// delimiter item.
        /// </summary>
        OMathDelimiter ReadDelimiter(Delimiter element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathDelimiter result;


            result = new OMathDelimiter(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "dPr":
                        ReadDelimiterProperties(child as DelimiterProperties, result, body);
                        break;
                    // Every non-property child is passed to ConvertElement with this delimiter as
                    // parent and no location, so items are added in the order they appear, and a
                    // child that is not e is also sent through general conversion.
                    default:
                        ConvertElement(child, result, body, null);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:d with properties first, then one child per model item.
        /// </summary>
        Delimiter WriteDelimiter(OpenXmlElement parent, OMathDelimiter source)
        {
            Delimiter result;


            result = new Delimiter();
            parent.AppendChild(result);

            result.DelimiterProperties = CreateDelimiterProperties(source);

            // Items are emitted in list order, so their order in Items decides their order between
            // the delimiter characters.
            foreach (OMathElement e in source.Items)
                ConvertContent(result, e);

            return result;
        }

        /// <summary>
        /// Reads an m:eqArr element; eqArrPr is handled by ReadEquationArrayProperties and each
        /// remaining child, usually an e row, goes through ConvertElement.
        /// </summary>
        OMathEquationArray ReadEquationArray(EquationArray element, ContentObject parent, Body body, InsertLocation? location)
        {
            OMathEquationArray result;

            result = new OMathEquationArray(body);
            result.Insert(parent, location);
            result.CreateChildren();
            foreach (OpenXmlElement child in element.Elements())
            {
                switch (child.LocalName)
                {
                    case "eqArrPr":
                        ReadEquationArrayProperties(child as EquationArrayProperties, result, body);
                        break;
                    // As with delimiters, rows are added with no location, so their order follows
                    // the source element.
                    default:
                        ConvertElement(child, result, body, null);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Writes m:eqArr with properties first, then each row from Items through ConvertContent.
        /// </summary>
        EquationArray WriteEquationArray(OpenXmlElement parent, OMathEquationArray source)
        {
            EquationArray result;

            result = new EquationArray();
            parent.AppendChild(result);

            result.EquationArrayProperties = CreateEquationArrayProperties(source);

            // Each item becomes one row of the array, in the order held by Items.
            foreach (OMathElement e in source.Items)
                ConvertContent(result, e);

            return result;
        }
    }
}

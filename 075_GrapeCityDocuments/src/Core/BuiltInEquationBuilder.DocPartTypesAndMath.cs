/*
 * Maps Word building-block metadata and math content between the document model and Open XML.
 * Building-block type flags become a DocPartTypes list. Behaviors are read into insert options and
 * written back from them. Category name and gallery are copied across, with the gallery converted
 * by a numeric enum cast. Built-in equations are taken from an embedded XML resource by index and
 * handed to the shared element insertion routines. Read methods create a model object, insert it
 * at addFlag or the given location, and then walk the source children by local name. Write methods
 * append the Open XML element to its parent before filling it through ConvertContent, and
 * WriteStruct picks the writer for each math structure.
 */
using System;
using System.Linq;
using System.Xml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using Body = GrapeCity.Documents.Word.Body;
using Paragraph = DocumentFormat.OpenXml.Math.Paragraph;
using Justification = DocumentFormat.OpenXml.Math.Justification;
using JustificationValues = DocumentFormat.OpenXml.Math.JustificationValues;
using BooleanValues = DocumentFormat.OpenXml.Math.BooleanValues;
using OfficeMath = DocumentFormat.OpenXml.Math.OfficeMath;

namespace GrapeCity.Documents.Core
{
  // The spreadsheet engine's ParagraphProperties stands in the global namespace, which outranks this file's usings.
  using ParagraphProperties = DocumentFormat.OpenXml.Math.ParagraphProperties;

  internal partial class BuiltInEquationBuilder
  {
    #region Contents
    #region Content

    /// <summary>
    /// Returns null for None so that the caller can leave the element out. All is written as the
    /// single All attribute instead of a list. Any other value produces one DocPartType for each
    /// set flag, in a fixed order. For example, AutoExp|Normal yields two children: AutoExp and
    /// then Normal.
    /// </summary>
    private DocPartTypes CreateDocPartTypes(BuildingBlock content)
    {
      if (content.Type == BuildingBlockType.None)
      {
        return null;
      }
      var result = new DocPartTypes();
      // This is an equality test, not HasFlag, so only a value exactly equal to All takes this
      // path. Any other combination is listed flag by flag.
      if (content.Type == BuildingBlockType.All)
      {
        result.All = true;
      }
      else
      {
        if (content.Type.HasFlag(BuildingBlockType.AutoExp))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.AutoExp });
        }
        if (content.Type.HasFlag(BuildingBlockType.FormField))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.FormField });
        }
        if (content.Type.HasFlag(BuildingBlockType.ContentControlPlaceholder))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.SdtPlaceholder });
        }
        if (content.Type.HasFlag(BuildingBlockType.Normal))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.Normal });
        }
        if (content.Type.HasFlag(BuildingBlockType.Speller))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.Speller });
        }
        if (content.Type.HasFlag(BuildingBlockType.Toolbar))
        {
          result.AppendChild(new DocPartType() { Val = DocPartValues.Toolbar });
        }
      }
      return result;
    }

    /// <summary>
    /// Merges the behavior elements into content.InsertOptions with a bitwise OR, so flags that are
    /// already set stay set. Only Paragraph and Page values change anything; Content and
    /// unrecognised values are skipped. A null element leaves the options untouched.
    /// </summary>
    private void ReadBehaviors(Behaviors b, BuildingBlock content)
    {
      if (b == null)
      {
        return;
      }
      foreach (var e in b.Elements())
      {
        // The local name is checked first, and then the type test guards the cast. A behavior
        // without a Val contributes nothing.
        if (e.LocalName == "behavior")
        {
          if (e is Behavior behavior && behavior.Val != null)
          {
            switch (behavior.Val.Value)
            {
              case DocPartBehaviorValues.Paragraph:
                content.InsertOptions |= BuildingBlockInsertOptions.Paragraph;
                break;
              case DocPartBehaviorValues.Page:
                content.InsertOptions |= BuildingBlockInsertOptions.Page;
                break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Always returns a Behaviors element, which is empty when none of the three flags is set.
    /// Children are emitted in the order Content, Page, Paragraph, whatever order the flags were
    /// set in.
    /// </summary>
    private Behaviors CreateBehaviors(BuildingBlock content)
    {
      var result = new Behaviors();
      if (content.InsertOptions.HasFlag(BuildingBlockInsertOptions.Content))
      {
        result.AppendChild(new Behavior() { Val = DocPartBehaviorValues.Content });
      }
      if (content.InsertOptions.HasFlag(BuildingBlockInsertOptions.Page))
      {
        result.AppendChild(new Behavior() { Val = DocPartBehaviorValues.Page });
      }
      if (content.InsertOptions.HasFlag(BuildingBlockInsertOptions.Paragraph))
      {
        result.AppendChild(new Behavior() { Val = DocPartBehaviorValues.Paragraph });
      }
      return result;
    }

    #endregion
    #region Category

    /// <summary>
    /// Copies the name and gallery values onto the model category. If an element repeats, the later
    /// one overwrites the earlier. Entries without a Val, and unrecognised children, leave the
    /// category unchanged.
    /// </summary>
    private void ReadCategory(DocumentFormat.OpenXml.Wordprocessing.Category openXmlCategory, GrapeCity.Documents.Word.Category category)
    {
      if (openXmlCategory == null)
      {
        return;
      }
      foreach (var e in openXmlCategory.Elements())
      {
        switch (e.LocalName)
        {
          case "name":
            if (e is DocumentFormat.OpenXml.Wordprocessing.Name name && name.Val != null)
            {
              category.Name = name.Val.Value;
            }
            break;
          case "gallery":
            if (e is Gallery gallery && gallery.Val != null)
            {
              // The gallery is converted by a numeric cast, so the model enum and the Open XML
              // enum must keep matching member values.
              category.Gallery = (GrapeCity.Documents.Word.BuildingBlockGallery)(gallery.Val.Value);
            }
            break;
        }
      }
    }

    /// <summary>
    /// A null category name is written as an empty string, so the Name element always carries a
    /// Val.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.Category CreateCategory(GrapeCity.Documents.Word.Category category)
    {
      return new DocumentFormat.OpenXml.Wordprocessing.Category()
      {
        Name = new DocumentFormat.OpenXml.Wordprocessing.Name() { Val = category.Name ?? string.Empty },
        Gallery = new Gallery() { Val = (DocumentFormat.OpenXml.Wordprocessing.DocPartGalleryValues)(category.Gallery) },
      };
    }

    #endregion
    #endregion
    #region Equation

    #region EquationContent

    /// <summary>
    /// Serves as the insertion callback for InsertElements. It tries the OMaths collection first
    /// and falls back to OMathElements. Exceptions from both attempts are swallowed, so the method
    /// returns null when neither insertion succeeds.
    /// </summary>
    internal static ContentObject TryInsertOMath(RangeBase range, InsertLocation location)
    {
      ContentObject result = null;
      try
      {
        result = range.OMaths.Insert(location);
      }
      catch
      {
        //It may not work, but that is okay.
        try
        {
          result = range.OMathElements.Insert(location);
        }
        catch
        {
        }
      }
      return result;
    }

    /// <summary>
    /// Rebuilds the selected oMath node as an OfficeMath from its outer XML. Its child elements,
    /// not the wrapper itself, are inserted at the location through TryInsertOMath. The call
    /// depends on LoadBuiltInEquationXml finding a node for the equation value.
    /// </summary>
    internal ContentObject[] ConvertBuiltInEquation(OMathBuiltInEquation equation, RangeBase range, InsertLocation location)
    {
      var mathDoc = new OfficeMath(LoadBuiltInEquationXml(equation).OuterXml);
      return InsertElements(mathDoc.Elements(), range, TryInsertOMath, location);
    }



    /// <summary>
    /// Unlike ConvertBuiltInEquation, this appends the equation's children into an existing target
    /// object. The target's ParentBody serves as the body the new content belongs to.
    /// </summary>
    internal void AppendBuiltInEquation(OMathBuiltInEquation equation, ContentObject target)
    {
      var mathDoc = new OfficeMath(LoadBuiltInEquationXml(equation).OuterXml);
      InsertElementsCore(mathDoc.Elements(), target, target.ParentBody, null);
    }



    #endregion
    #region Structs

    #region Base

    /// <summary>
    /// Reloads the embedded resource on every call. XPath positions start at 1, so the enum value
    /// is shifted by one. For example, (int)equation 3 builds "//m:oMath[4]", which selects the
    /// fourth m:oMath among its siblings. SelectSingleNode returns the first such match, or null
    /// when there is none.
    /// </summary>
    private static XmlNode LoadBuiltInEquationXml(OMathBuiltInEquation equation)
    {
      var doc = new XmlDocument();
      using (var stream = typeof(MathMLConverter).Assembly.GetManifestResourceStream("GrapeCity.Documents.Word.Converters.OpenXml.Resources.BuiltInEquation.xml"))
      {
        doc.Load(stream);
      }
      var nsmgr = new XmlNamespaceManager(doc.NameTable);
      // The XPath needs the m prefix bound to a namespace. It reuses the URI that the resource's
      // root element declares for m, so the query matches however the namespace is spelled in the
      // file.
      nsmgr.AddNamespace("m", doc.DocumentElement.GetAttribute("xmlns:m"));
      return doc.SelectSingleNode(string.Format("//m:oMath[{0}]", (int)equation + 1), nsmgr);
    }

    #endregion
    #region Paragraph

    /// <summary>
    /// The paragraph is inserted into the model before its children are read, so that
    /// ConvertElement attaches each child to an object already placed in the tree. Every source
    /// child passes through ReadParagraphChild, which pulls out paragraph properties.
    /// </summary>
    private OMathParagraph ReadOMathParagraph(Paragraph mathParagraph, ContentObject addFlag, Body localBody, InsertLocation? insertLocation = null)
    {
      var mathObj = new OMathParagraph(localBody);
      mathObj.Insert(addFlag, insertLocation);
      foreach (var m in mathParagraph.Elements())
      {
        ReadParagraphChild(m, mathObj, localBody);
      }
      return mathObj;
    }

    /// <summary>
    /// The paragraph is appended to el before its children are converted into it. Justification is
    /// written only when the model says one is set, and it is converted by a numeric enum cast.
    /// </summary>
    private Paragraph WriteParagraph(OpenXmlElement el, OMathParagraph op)
    {
      var mp = new Paragraph();
      if (op.HasJustification)
      {
        mp.ParagraphProperties = new ParagraphProperties
        {
          Justification = new Justification { Val = (JustificationValues)op.Justification }
        };
      }
      el.Append(mp);
      foreach (var obj in op.Children)
      {
        ConvertContent(mp, obj);
      }
      return mp;
    }

    #endregion
    #region OMath

    /// <summary>
    /// oMathParaPr only sets the paragraph justification. A Justification element without a Val
    /// defaults to CenterGroup, and the value is cast through int into the model enum. Every other
    /// child is converted as normal math content, with the paragraph as its parent.
    /// </summary>
    private void ReadParagraphChild(OpenXmlElement e, OMathParagraph op, Body localBody)
    {
      switch (e.LocalName)
      {
        case "oMathParaPr":
          if ((e as ParagraphProperties).Justification is Justification j)
          {
            op.Justification = (OMathJustification)(int)(j.Val?.Value ?? JustificationValues.CenterGroup);
          }
          break;
        default:
          ConvertElement(e, op, localBody, null);
          break;
      }
    }
    #endregion
    #region OfficeMath

    /// <summary>
    /// Follows the same pattern as ReadOMath: create the object, insert it first, then convert each
    /// child element into it in document order.
    /// </summary>
    private OMath ReadOMath(DocumentFormat.OpenXml.Math.OfficeMath officeMath, ContentObject addFlag, Body localBody, InsertLocation? insertLocation = null)
    {
      var mathObj = new OMath(localBody);
      mathObj.Insert(addFlag, insertLocation);
      foreach (var m in officeMath.Elements())
      {
        ConvertElement(m, mathObj, localBody, null);
      }
      return mathObj;
    }

    /// <summary>
    /// The OfficeMath element is appended to el before its children are converted, so nested
    /// writers always add to an attached element.
    /// </summary>
    private DocumentFormat.OpenXml.Math.OfficeMath WriteOMath(OpenXmlElement el, OMath om)
    {
      var om2 = new OfficeMath();
      el.Append(om2);
      foreach (var obj in om.Children)
      {
        ConvertContent(om2, obj);
      }
      return om2;
    }


    #endregion
    #region STRUCT

    /// <summary>
    /// Each case casts with as, so StructType must agree with the object's runtime type, or the
    /// chosen writer receives null. An unhandled StructType throws ArgumentOutOfRangeException. The
    /// return value is the element appended to el.
    /// </summary>
    private OpenXmlElement WriteStruct(OpenXmlElement el, OMathStruct es)
    {
      switch (es.StructType)
      {
        case OMathStructType.Superscript:
          return WriteSuperscript(el, es as OMathSuperscript);
        case OMathStructType.Subscript:
          return WriteSubscript(el, es as OMathSubscript);
        case OMathStructType.SubSuperscript:
          return WriteSubSuperscript(el, es as OMathSubSuperscript);
        case OMathStructType.PreSubSuperscript:
          return WritePreSubSuperscript(el, es as OMathPreSubSuperscript);
        case OMathStructType.Nary:
          return WriteNary(el, es as OMathNary);
        case OMathStructType.Radical:
          return WriteRadical(el, es as OMathRadical);
        case OMathStructType.Phantom:
          return WritePhantom(el, es as OMathPhantom);
        case OMathStructType.Accent:
          return WriteAccent(el, es as OMathAccent);
        case OMathStructType.Bar:
          return WriteBar(el, es as OMathBar);
        case OMathStructType.BorderBox:
          return WriteBorderBox(el, es as OMathBorderBox);
        case OMathStructType.Box:
          return WriteBox(el, es as OMathBox);
        case OMathStructType.Fraction:
          return WriteFraction(el, es as OMathFraction);
        case OMathStructType.Function:
          return WriteFunction(el, es as OMathFunction);
        case OMathStructType.GroupCharacter:
          return WriteGroupCharacter(el, es as OMathGroupCharacter);
        case OMathStructType.LimitLower:
          return WriteLimitLower(el, es as OMathLimitLower);
        case OMathStructType.LimitUpper:
          return WriteLimitUpper(el, es as OMathLimitUpper);
        case OMathStructType.Delimiter:
          return WriteDelimiter(el, es as OMathDelimiter);
        case OMathStructType.EquationArray:
          return WriteEquationArray(el, es as OMathEquationArray);
        case OMathStructType.Matrix:
          return WriteMatrix(el, es as OMathMatrix);
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    #region Superscript

    /// <summary>
    /// CreateChildren runs before the loop, so the Base and Superscript arguments already exist for
    /// ReadArgumentProperties to fill. Control properties are deep-cloned so the model holds no
    /// node from the source tree. A properties element without ControlProperties leaves RunFormat
    /// unset.
    /// </summary>
    private OMathSuperscript ReadSuperscript(Superscript superscript, ContentObject addFlag, Body localBody, InsertLocation? insertLocation = null)
    {
      var sObj = new OMathSuperscript(localBody);
      sObj.Insert(addFlag, insertLocation);
      sObj.CreateChildren();
      foreach (var m in superscript.Elements())
      {
        switch (m.LocalName)
        {
          case "sSupPr":
            var sPr = m as SuperscriptProperties;
            if (sPr.ControlProperties == null)
            {
              break;
            }
            sObj.RunFormat = new AdjustValueCollection(sPr.ControlProperties.CloneNode(true));
            break;
          case "e":
            ReadArgumentProperties(m as Base, sObj.Base, localBody);
            break;
          case "sup":
            ReadArgumentProperties(m as SuperArgument, sObj.Superscript, localBody);
            break;
        }
      }
      return sObj;
    }

    /// <summary>
    /// Properties are written only when RunFormat is set, using a clone so the model's copy stays
    /// separate from the output. The base is written before the superscript, in that fixed order.
    /// </summary>
    private Superscript WriteSuperscript(OpenXmlElement el, OMathSuperscript es)
    {
      var superscript = new Superscript();
      el.AppendChild(superscript);
      if (es.RunFormat != null)
      {
        superscript.SuperscriptProperties = new SuperscriptProperties() { ControlProperties = (ControlProperties)es.RunFormat.Clone().Element };
      }
      ConvertContent(superscript, es.Base);
      ConvertContent(superscript, es.Superscript);
      return superscript;
    }

    #endregion
    #region Subscript

    /// <summary>
    /// Follows the same pattern as ReadSuperscript, with sSubPr and sub in place of sSupPr and sup.
    /// Children are matched by name, so their source order does not matter.
    /// </summary>
    private OMathSubscript ReadSubscript(Subscript subscript, ContentObject addFlag, Body localBody, InsertLocation? insertLocation = null)
    {
      var subObj = new OMathSubscript(localBody);
      subObj.Insert(addFlag, insertLocation);
      subObj.CreateChildren();
      foreach (var m in subscript.Elements())
      {
        switch (m.LocalName)
        {
          case "sSubPr":
            var sPr = m as SubscriptProperties;
            if (sPr.ControlProperties == null)
            {
              break;
            }
            subObj.RunFormat = new AdjustValueCollection(sPr.ControlProperties.CloneNode(true));
            break;
          case "e":
            ReadArgumentProperties(m as Base, subObj.Base, localBody);
            break;
          case "sub":
            ReadArgumentProperties(m as SubArgument, subObj.Subscript, localBody);
            break;
        }
      }
      return subObj;
    }

    /// <summary>
    /// Writes the optional properties, then the base, then the subscript.
    /// </summary>
    private Subscript WriteSubscript(OpenXmlElement el, OMathSubscript es)
    {
      var subscript = new Subscript();
      el.AppendChild(subscript);
      if (es.RunFormat != null)
      {
        subscript.SubscriptProperties = new SubscriptProperties() { ControlProperties = (ControlProperties)es.RunFormat.Clone().Element };
      }
      ConvertContent(subscript, es.Base);
      ConvertContent(subscript, es.Subscript);
      return subscript;
    }

    #endregion
    #region SubSuperscript

    /// <summary>
    /// AlignScripts is read only when its element is present, through IsOnOffEnabled with true
    /// passed as the second argument. Run formatting is read the same way as for the other script
    /// structures.
    /// </summary>
    private OMathSubSuperscript ReadSubSuperscript(SubSuperscript subSuperscript, ContentObject addFlag, Body localBody, InsertLocation? insertLocation)
    {
      var ssObj = new OMathSubSuperscript(localBody);
      ssObj.Insert(addFlag, insertLocation);
      ssObj.CreateChildren();
      foreach (var m in subSuperscript.Elements())
      {
        switch (m.LocalName)
        {
          case "sSubSupPr":
            var sssPr = m as SubSuperscriptProperties;
            if (sssPr.AlignScripts != null)
            {
              ssObj.AlignScripts = IsOnOffEnabled(sssPr.AlignScripts.Val, true);
            }
            if (sssPr.ControlProperties == null)
            {
              break;
            }
            ssObj.RunFormat = new AdjustValueCollection(sssPr.ControlProperties.CloneNode(true));
            break;
          case "e":
            ReadArgumentProperties(m as Base, ssObj.Base, localBody);
            break;
          case "sub":
            ReadArgumentProperties(m as SubArgument, ssObj.Subscript, localBody);
            break;
          case "sup":
            ReadArgumentProperties(m as SuperArgument, ssObj.Superscript, localBody);
            break;
        }
      }
      return ssObj;
    }

    /// <summary>
    /// One properties element serves both the alignment setting and the run formatting. It is
    /// created by whichever of the two needs it first. When AlignScripts is true, the element is
    /// written without a Val. Only false gets an explicit Zero.
    /// </summary>
    private SubSuperscript WriteSubSuperscript(OpenXmlElement el, OMathSubSuperscript es)
    {
      var ss = new SubSuperscript();
      el.AppendChild(ss);
      SubSuperscriptProperties ssPr = null;
      if (es.HasAlignScriptsValue)
      {
        ssPr = ss.SubSuperscriptProperties = new SubSuperscriptProperties();
        var as2 = ssPr.AlignScripts = new AlignScripts();
        if (!es.AlignScripts)
        {
          as2.Val = BooleanValues.Zero;
        }
      }
      if (es.RunFormat != null)
      {
        // Reuses the properties element the alignment branch may already have attached. Otherwise
        // that element would be replaced and the AlignScripts setting lost.
        var x = ss.SubSuperscriptProperties = ssPr ?? new SubSuperscriptProperties();
        ssPr = x;
        ssPr.ControlProperties = (ControlProperties)es.RunFormat.Clone().Element;
      }
      // Children are written in the order base, subscript, superscript.
      ConvertContent(ss, es.Base);
      ConvertContent(ss, es.Subscript);
      ConvertContent(ss, es.Superscript);
      return ss;
    }

    #endregion
    #region PreSubSuperscript

    /// <summary>
    /// Children are matched by name, so their order in the source does not affect the result.
    /// </summary>
    private OMathPreSubSuperscript ReadPreSubSuperscript(PreSubSuper preSubSuper, ContentObject addFlag, Body localBody, InsertLocation? insertLocation)
    {
      var psObj = new OMathPreSubSuperscript(localBody);
      psObj.Insert(addFlag, insertLocation);
      psObj.CreateChildren();
      foreach (var m in preSubSuper.Elements())
      {
        switch (m.LocalName)
        {
          case "sPrePr":
            var psPr = m as PreSubSuperProperties;
            if (psPr.ControlProperties == null)
            {
              break;
            }
            psObj.RunFormat = new AdjustValueCollection(psPr.ControlProperties.CloneNode(true));
            break;
          case "sub":
            ReadArgumentProperties(m as SubArgument, psObj.Subscript, localBody);
            break;
          case "sup":
            ReadArgumentProperties(m as SuperArgument, psObj.Superscript, localBody);
            break;
          case "e":
            ReadArgumentProperties(m as Base, psObj.Base, localBody);
            break;
        }
      }
      return psObj;
    }

    /// <summary>
    /// Unlike the other script writers, this one writes the subscript and superscript before the
    /// base.
    /// </summary>
    private PreSubSuper WritePreSubSuperscript(OpenXmlElement el, OMathPreSubSuperscript es)
    {
      var ss = new PreSubSuper();
      el.AppendChild(ss);
      if (es.RunFormat != null)
      {
        ss.PreSubSuperProperties = new PreSubSuperProperties() { ControlProperties = (ControlProperties)es.RunFormat.Clone().Element };
      }
      ConvertContent(ss, es.Subscript);
      ConvertContent(ss, es.Superscript);
      ConvertContent(ss, es.Base);
      return ss;
    }

    #endregion
    #endregion
    #endregion
    #endregion
  }
}

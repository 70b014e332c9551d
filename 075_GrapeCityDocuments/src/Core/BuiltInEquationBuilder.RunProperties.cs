/*
 * Converts between Open XML run-property child elements and the library's font and
 * style-formatting model, in both directions. Reading dispatches on each element's local name:
 * ApplyRunPropertyToFont handles the run style, Office 2010 typography, text fill, outline and
 * effects, and revision records, and passes every other name, plus a shadow outside the effects
 * namespace, to ApplyRunPropertyToFontBase. That method covers toggles, sizes, spacing and
 * scaling, and hands borders, colors, languages, fonts, shading, underline and East Asian layout
 * to helper readers. Writing goes the other way: BuildRunProperties merges BuildFontRunProperties
 * output with a run style reference and returns null when nothing was set, so callers can omit an
 * empty properties element.
 */
namespace GrapeCity.Documents.Core
{
  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Applies one run-property child element to a FontBase, keyed only on the element's local
    /// name. Names it does not list, and elements that fail the typed cast, leave the font
    /// unchanged. Each call sets at most one property group, so a whole property set is applied by
    /// calling it once per child element.
    /// </summary>
    private void ApplyRunPropertyToFontBase(DocumentFormat.OpenXml.OpenXmlElement element,GrapeCity.Documents.Word.FontBase font)
    {
      DocumentFormat.OpenXml.Wordprocessing.Bold bold;
      DocumentFormat.OpenXml.Wordprocessing.BoldComplexScript boldBi;
      DocumentFormat.OpenXml.Wordprocessing.Caps caps;
      DocumentFormat.OpenXml.Wordprocessing.CharacterScale characterScale;
      DocumentFormat.OpenXml.Wordprocessing.DoubleStrike doubleStrike;
      DocumentFormat.OpenXml.Wordprocessing.Emboss emboss;
      DocumentFormat.OpenXml.Wordprocessing.Emphasis emphasis;
      DocumentFormat.OpenXml.Wordprocessing.FontSize fontSize;
      DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript fontSizeBi;
      DocumentFormat.OpenXml.Wordprocessing.Imprint imprint;
      DocumentFormat.OpenXml.Wordprocessing.Italic italic;
      DocumentFormat.OpenXml.Wordprocessing.ItalicComplexScript italicBi;
      DocumentFormat.OpenXml.Wordprocessing.Kern kern;
      DocumentFormat.OpenXml.Wordprocessing.NoProof noProof;
      DocumentFormat.OpenXml.Wordprocessing.Outline outline;
      DocumentFormat.OpenXml.Wordprocessing.Position position;
      DocumentFormat.OpenXml.Wordprocessing.Shadow shadow;
      DocumentFormat.OpenXml.Wordprocessing.SmallCaps smallCaps;
      DocumentFormat.OpenXml.Wordprocessing.SnapToGrid snapToGrid;
      DocumentFormat.OpenXml.Wordprocessing.Spacing spacing;
      DocumentFormat.OpenXml.Wordprocessing.SpecVanish specVanish;
      DocumentFormat.OpenXml.Wordprocessing.Strike strike;
      DocumentFormat.OpenXml.Wordprocessing.TextEffect textEffect;
      DocumentFormat.OpenXml.Wordprocessing.Vanish vanish;
      DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment verticalAlignment;
      DocumentFormat.OpenXml.Wordprocessing.WebHidden webHidden;
      DocumentFormat.OpenXml.Wordprocessing.FitText fitText;
      // The switch ignores the namespace, so any element with a matching local name is routed
      // here; callers that must tell same-named elements apart, as with shadow, decide before
      // calling.
      string localName=element.LocalName;
      switch(localName)
      {
        case"cs":
          bool hasBidi,bidiValue;
          // The complex-script flag is read as a raw boolean attribute, not through a typed
          // element. A missing or unreadable val is treated as on, so a bare cs element turns Bidi
          // on.
          hasBidi=this.TryGetBoolAttribute(element,"val",out bidiValue);
          font.Bidi=hasBidi?bidiValue:true;
        break;
        case"b":
          bold=element as DocumentFormat.OpenXml.Wordprocessing.Bold;
          // The as-cast yields null when the element is not the typed SDK class, and the property
          // is then skipped. The same guard protects every typed case below.
          if(bold==null)
          break;
          DocumentFormat.OpenXml.OnOffValue boldValue=bold.Val;
          // Toggle rule used by every on/off case here: a present val is taken as given, and an
          // absent val means on. A bare b element sets Bold to true, while a b element with val
          // false sets it to false.
          font.Bold=boldValue!=null?boldValue.Value:true;
        break;
        case"bCs":
          boldBi=element as DocumentFormat.OpenXml.Wordprocessing.BoldComplexScript;
          if(boldBi==null)
          break;
          DocumentFormat.OpenXml.OnOffValue boldBiValue=boldBi.Val;
          font.BoldBi=boldBiValue!=null?boldBiValue.Value:true;
        break;
        case"bdr":
          ReadBorder(element as DocumentFormat.OpenXml.Wordprocessing.Border,font.Border);
        break;
        case"caps":
          caps=element as DocumentFormat.OpenXml.Wordprocessing.Caps;
          if(caps==null)
          break;
          DocumentFormat.OpenXml.OnOffValue capsValue=caps.Val;
          font.AllCaps=capsValue!=null?capsValue.Value:true;
        break;
        case"w":
          characterScale=element as DocumentFormat.OpenXml.Wordprocessing.CharacterScale;
          // The w element carries the character width scale as an integer. A val of 150 is stored
          // as Scaling 150 with no unit conversion, unlike the size and spacing cases.
          if(characterScale==null)
          break;
          DocumentFormat.OpenXml.IntegerValue scaleValue=characterScale.Val;
          if(scaleValue==null)
          break;
          font.Scaling=(int)scaleValue.Value;
        break;
        case"color":
          ApplyFontColor(element as DocumentFormat.OpenXml.Wordprocessing.Color,font);
        break;
        case"dstrike":
          doubleStrike=element as DocumentFormat.OpenXml.Wordprocessing.DoubleStrike;
          if(doubleStrike==null)
          break;
          DocumentFormat.OpenXml.OnOffValue doubleStrikeValue=doubleStrike.Val;
          font.DoubleStrikeThrough=doubleStrikeValue!=null?doubleStrikeValue.Value:true;
        break;
        case"emboss":
          emboss=element as DocumentFormat.OpenXml.Wordprocessing.Emboss;
          if(emboss==null)
          break;
          DocumentFormat.OpenXml.OnOffValue embossValue=emboss.Val;
          font.Emboss=embossValue!=null?embossValue.Value:true;
        break;
        case"em":
          emphasis=element as DocumentFormat.OpenXml.Wordprocessing.Emphasis;
          if(emphasis==null)
          break;
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.EmphasisMarkValues> emphasisValue=emphasis.Val;
          if(emphasisValue==null)
          break;
          // A C# enum cast maps by underlying integer value, so this is only correct while both
          // enums keep their members in the same numeric order. The same holds for the text
          // effect, vertical alignment, highlight, ligature and number casts further down.
          font.EmphasisMark=(GrapeCity.Documents.Word.EmphasisMark)(emphasisValue.Value);
        break;
        case"sz":
          fontSize=element as DocumentFormat.OpenXml.Wordprocessing.FontSize;
          if(fontSize==null)
          break;
          DocumentFormat.OpenXml.StringValue sizeText=fontSize.Val;
          float size;
          // Size text is parsed with the invariant culture, so "21" or "10.5" reads the same under
          // any thread culture. Text that does not parse leaves Size unchanged instead of
          // throwing.
          if(sizeText==null||!float.TryParse(sizeText.Value,System.Globalization.NumberStyles.Float,(System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture,out size))
          break;
          // sz holds half-points, so the parsed number is converted with HalfPointsToPoints before
          // it is stored. The szCs and position cases below follow the same path into SizeBi and
          // Position.
          font.Size=HalfPointsToPoints(size);
        break;
        case"szCs":
          fontSizeBi=element as DocumentFormat.OpenXml.Wordprocessing.FontSizeComplexScript;
          if(fontSizeBi==null)
          break;
          DocumentFormat.OpenXml.StringValue sizeBiText=fontSizeBi.Val;
          float sizeBi;
          if(sizeBiText==null||!float.TryParse(sizeBiText.Value,System.Globalization.NumberStyles.Float,(System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture,out sizeBi))
          break;
          font.SizeBi=HalfPointsToPoints(sizeBi);
        break;
        case"imprint":
          imprint=element as DocumentFormat.OpenXml.Wordprocessing.Imprint;
          if(imprint==null)
          break;
          DocumentFormat.OpenXml.OnOffValue imprintValue=imprint.Val;
          font.Engrave=imprintValue!=null?imprintValue.Value:true;
        break;
        case"i":
          italic=element as DocumentFormat.OpenXml.Wordprocessing.Italic;
          if(italic==null)
          break;
          DocumentFormat.OpenXml.OnOffValue italicValue=italic.Val;
          font.Italic=italicValue!=null?italicValue.Value:true;
        break;
        case"iCs":
          italicBi=element as DocumentFormat.OpenXml.Wordprocessing.ItalicComplexScript;
          if(italicBi==null)
          break;
          DocumentFormat.OpenXml.OnOffValue italicBiValue=italicBi.Val;
          font.ItalicBi=italicBiValue!=null?italicBiValue.Value:true;
        break;
        case"kern":
          kern=element as DocumentFormat.OpenXml.Wordprocessing.Kern;
          if(kern==null)
          break;
          DocumentFormat.OpenXml.UInt32Value kernValue=kern.Val;
          // An absent kerning value leaves Kerning untouched. A present unsigned value goes
          // through float into the half-point conversion.
          if(kernValue==null)
          break;
          font.Kerning=HalfPointsToPoints((float)kernValue.Value);
        break;
        case"lang":
          ReadLanguages(element as DocumentFormat.OpenXml.Wordprocessing.Languages,font);
        break;
        case"noProof":
          noProof=element as DocumentFormat.OpenXml.Wordprocessing.NoProof;
          if(noProof==null)
          break;
          DocumentFormat.OpenXml.OnOffValue noProofValue=noProof.Val;
          font.NoProofing=noProofValue!=null?noProofValue.Value:true;
        break;
        case"outline":
          outline=element as DocumentFormat.OpenXml.Wordprocessing.Outline;
          if(outline==null)
          break;
          DocumentFormat.OpenXml.OnOffValue outlineValue=outline.Val;
          font.Outline=outlineValue!=null?outlineValue.Value:true;
        break;
        case"position":
          position=element as DocumentFormat.OpenXml.Wordprocessing.Position;
          if(position==null)
          break;
          DocumentFormat.OpenXml.StringValue positionText=position.Val;
          float positionValue;
          if(positionText==null||!float.TryParse(positionText.Value,System.Globalization.NumberStyles.Float,(System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture,out positionValue))
          break;
          font.Position=HalfPointsToPoints(positionValue);
        break;
        case"rFonts":
          ReadRunFonts(element as DocumentFormat.OpenXml.Wordprocessing.RunFonts,font);
        break;
        case"shd":
          ReadShading(element as DocumentFormat.OpenXml.Wordprocessing.Shading,font.Shading);
        break;
        case"shadow":
          shadow=element as DocumentFormat.OpenXml.Wordprocessing.Shadow;
          if(shadow==null)
          break;
          DocumentFormat.OpenXml.OnOffValue shadowValue=shadow.Val;
          font.Shadow=shadowValue!=null?shadowValue.Value:true;
        break;
        case"smallCaps":
          smallCaps=element as DocumentFormat.OpenXml.Wordprocessing.SmallCaps;
          if(smallCaps==null)
          break;
          DocumentFormat.OpenXml.OnOffValue smallCapsValue=smallCaps.Val;
          font.SmallCaps=smallCapsValue!=null?smallCapsValue.Value:true;
        break;
        case"snapToGrid":
          snapToGrid=element as DocumentFormat.OpenXml.Wordprocessing.SnapToGrid;
          if(snapToGrid==null)
          break;
          DocumentFormat.OpenXml.OnOffValue snapToGridValue=snapToGrid.Val;
          // snapToGrid is inverted against the stored flag: an explicit val of false sets
          // DisableCharacterSpaceGrid to true, and explicit true sets it to false. When val is
          // missing the flag becomes false, unlike the other toggles, which default to true.
          font.DisableCharacterSpaceGrid=snapToGridValue!=null?!snapToGridValue.Value:false;
        break;
        case"spacing":
          spacing=element as DocumentFormat.OpenXml.Wordprocessing.Spacing;
          if(spacing==null)
          break;
          // Spacing is a signed twips value, so a negative val (condensed text) passes through
          // TwipsToPoints as a negative point amount.
          DocumentFormat.OpenXml.Int32Value spacingValue=spacing.Val;
          if(spacingValue==null)
          break;
          font.Spacing=TwipsToPoints((float)spacingValue.Value);
        break;
        case"specVanish":
          specVanish=element as DocumentFormat.OpenXml.Wordprocessing.SpecVanish;
          if(specVanish==null)
          break;
          DocumentFormat.OpenXml.OnOffValue specVanishValue=specVanish.Val;
          font.AlwaysHidden=specVanishValue!=null?specVanishValue.Value:true;
        break;
        case"strike":
          strike=element as DocumentFormat.OpenXml.Wordprocessing.Strike;
          if(strike==null)
          break;
          DocumentFormat.OpenXml.OnOffValue strikeValue=strike.Val;
          font.StrikeThrough=strikeValue!=null?strikeValue.Value:true;
        break;
        case"effect":
          textEffect=element as DocumentFormat.OpenXml.Wordprocessing.TextEffect;
          if(textEffect==null)
          break;
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.TextEffectValues> textEffectValue=textEffect.Val;
          if(textEffectValue==null)
          break;
          font.Animation=(GrapeCity.Documents.Word.TextAnimation)(textEffectValue.Value);
        break;
        case"u":
          ApplyUnderline(element as DocumentFormat.OpenXml.Wordprocessing.Underline,font);
        break;
        case"vanish":
          vanish=element as DocumentFormat.OpenXml.Wordprocessing.Vanish;
          if(vanish==null)
          break;
          DocumentFormat.OpenXml.OnOffValue vanishValue=vanish.Val;
          font.Hidden=vanishValue!=null?vanishValue.Value:true;
        break;
        case"vertAlign":
          verticalAlignment=element as DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment;
          if(verticalAlignment==null)
          break;
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues> verticalPositionValue=verticalAlignment.Val;
          if(verticalPositionValue==null)
          break;
          font.VerticalPosition=(GrapeCity.Documents.Word.VerticalTextPosition)(verticalPositionValue.Value);
        break;
        case"webHidden":
          webHidden=element as DocumentFormat.OpenXml.Wordprocessing.WebHidden;
          if(webHidden==null)
          break;
          DocumentFormat.OpenXml.OnOffValue webHiddenValue=webHidden.Val;
          font.WebHidden=webHiddenValue!=null?webHiddenValue.Value:true;
        break;
        case"eastAsianLayout":
          ReadEastAsianLayout(element as DocumentFormat.OpenXml.Wordprocessing.EastAsianLayout,font);
        break;
        case"fitText":
          fitText=element as DocumentFormat.OpenXml.Wordprocessing.FitText;
          if(fitText!=null)
          {
            // Width and id are only applied together, width first. An id with no width is ignored,
            // and a width with no id leaves FitTextId unchanged.
            if(fitText.Val!=null)
            {
              font.FitTextWidth=TwipsToPoints((float)fitText.Val.Value);
              if(fitText.Id!=null)
              {
                font.FitTextId=fitText.Id.Value;
              }
            }
          }
        break;
      }
    }
    /// <summary>
    /// Extends the base reader with properties that belong only to a full Font or to style
    /// formatting. Each recognised local name is consumed here, and any other name falls through to
    /// ApplyRunPropertyToFontBase. The formatting argument is only used for rStyle and may be null.
    /// </summary>
    private void ApplyRunPropertyToFont(DocumentFormat.OpenXml.OpenXmlElement element,GrapeCity.Documents.Word.Font font,IStyleFormatting formatting)
    {
      DocumentFormat.OpenXml.Wordprocessing.RunStyle runStyle;
      byte namespaceId;
      string localName=element.LocalName;
      switch(localName)
      {
        // The Office 2010 elements are obtained through CopyElement as their typed classes before
        // Val is read, and this is done the same way for each of them below.
        case"cntxtAlts":
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Office2010.Word.OnOffValues> contextualAlternates=this.CopyElement<DocumentFormat.OpenXml.Office2010.Word.ContextualAlternatives>(element).Val;
          // Contextual alternates count as on unless val is explicitly False or Zero. A missing
          // val, or any other value, enables them.
          font.ContextualAlternates=contextualAlternates==null||(contextualAlternates.Value!=DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False&&contextualAlternates.Value!=DocumentFormat.OpenXml.Office2010.Word.OnOffValues.Zero);
        break;
        case"highlight":
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues> highlight=this.CopyElement<DocumentFormat.OpenXml.Wordprocessing.Highlight>(element).Val;
          if(highlight==null)
          break;
          font.HighlightColor=(GrapeCity.Documents.Word.HighlightColor)(highlight.Value);
        break;
        case"ligatures":
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Office2010.Word.LigaturesValues> ligatures=this.CopyElement<DocumentFormat.OpenXml.Office2010.Word.Ligatures>(element).Val;
          if(ligatures==null)
          break;
          font.Ligatures=(GrapeCity.Documents.Word.Ligatures)(ligatures.Value);
        break;
        case"numForm":
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Office2010.Word.NumberFormValues> numberForm=this.CopyElement<DocumentFormat.OpenXml.Office2010.Word.NumberingFormat>(element).Val;
          if(numberForm==null)
          break;
          font.NumberForm=(GrapeCity.Documents.Word.NumberForm)(numberForm.Value);
        break;
        case"numSpacing":
          DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Office2010.Word.NumberSpacingValues> numberSpacing=this.CopyElement<DocumentFormat.OpenXml.Office2010.Word.NumberSpacing>(element).Val;
          if(numberSpacing==null)
          break;
          font.NumberSpacing=(GrapeCity.Documents.Word.NumberSpacing)(numberSpacing.Value);
        break;
        case"rtl":
          DocumentFormat.OpenXml.OnOffValue rightToLeft=this.CopyElement<DocumentFormat.OpenXml.Wordprocessing.RightToLeftText>(element).Val;
          // As with the base toggles, an rtl element with no val turns right-to-left on.
          font.RightToLeft=rightToLeft!=null?rightToLeft.Value:true;
        break;
        case"rStyle":
          runStyle=element as DocumentFormat.OpenXml.Wordprocessing.RunStyle;
          if(runStyle==null)
          break;
          DocumentFormat.OpenXml.StringValue styleName=runStyle.Val;
          // The run style name goes onto the style formatting, not the font. It is dropped when
          // the element has no val or when no formatting object was supplied.
          if(styleName==null||formatting==null)
          break;
          formatting.StyleName=styleName.Value;
        break;
        case"stylisticSets":
          ApplyStylisticSets(this.CopyElement<DocumentFormat.OpenXml.Office2010.Word.StylisticSets>(element),font);
        break;
        case"textFill":
          ReadFillFormat(element,font.Fill);
        break;
        case"textOutline":
          this.ReadLineFormatBase(element,font.Line);
        break;
        case"glow":
          this.ReadGlow(element,font.Effects.Glow);
        break;
        case"props3d":
          this.ReadThreeDFormat(element,font.Effects.ThreeDFormat);
        break;
        case"reflection":
          this.ReadReflection(element,font.Effects.Reflection);
        break;
        case"scene3d":
          this.ReadThreeDScene(element,font.Effects.ThreeDScene);
        break;
        case"shadow":
          if(GrapeCity.Documents.Core.ElementComparer.TryGetNamespaceId(element.NamespaceUri,out namespaceId)&&namespaceId==(byte)52)
          {
            this.ReadOuterShadow(element,font.Effects.Shadow);
          }
          else
          {
            this.ApplyRunPropertyToFontBase(element,font);
          }
        break;
        case"rPrChange":
          font.RunPropertiesChange=new AdjustValueCollection(element.CloneNode(true));
        break;
        default:
          this.ApplyRunPropertyToFontBase(element,font);
        break;
      }
    }
    /// <summary>
    /// Returns the properties element for a formatting object, or null when it has neither its own
    /// font nor a non-blank style name.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.RunProperties BuildRunProperties(IStyleFormatting formatting)
    {
      DocumentFormat.OpenXml.Wordprocessing.RunProperties properties=null;
      if(formatting.HasOwnFont)
      {
        // BuildFontRunProperties may itself return null when the font produces no children, so the
        // style branch below has to be ready to create the element.
        properties=BuildFontRunProperties(formatting.Font);
      }
      // A style name that is null, empty or only whitespace writes no rStyle. When both font and
      // style are present, the style reference is added to the same element the font produced.
      if(!string.IsNullOrWhiteSpace(formatting.StyleName))
      {
        properties=properties??new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
        DocumentFormat.OpenXml.Wordprocessing.RunProperties target=properties;
        DocumentFormat.OpenXml.Wordprocessing.RunStyle runStyle=new DocumentFormat.OpenXml.Wordprocessing.RunStyle();
        runStyle.Val=formatting.StyleName;
        target.RunStyle=runStyle;
      }
      return properties;
    }
    private DocumentFormat.OpenXml.Wordprocessing.RunProperties BuildFontRunProperties(GrapeCity.Documents.Word.Font font)
    {
      // CreateRunProperties may return null; an empty element is substituted so the optional parts
      // below always have somewhere to attach.
      DocumentFormat.OpenXml.Wordprocessing.RunProperties created=CreateRunProperties(font);
      if(created==null)
      created=new DocumentFormat.OpenXml.Wordprocessing.RunProperties();
      DocumentFormat.OpenXml.Wordprocessing.RunProperties properties=created;
      // Stylistic sets are assigned on every call, with no direct-flag check like the ones that
      // follow.
      properties.StylisticSets=CreateStylisticSets(font);
      if(font.HasDirectHighlightColor)
      {
        DocumentFormat.OpenXml.Wordprocessing.RunProperties highlightTarget=properties;
        DocumentFormat.OpenXml.Wordprocessing.Highlight highlight=new DocumentFormat.OpenXml.Wordprocessing.Highlight();
        highlight.Val=(DocumentFormat.OpenXml.Wordprocessing.HighlightColorValues)(font.HasDirectEngrave);
        highlightTarget.Highlight=highlight;
      }
      if(font.HasDirectLigatures)
      {
        DocumentFormat.OpenXml.Wordprocessing.RunProperties ligaturesTarget=properties;
        DocumentFormat.OpenXml.Office2010.Word.Ligatures ligatures=new DocumentFormat.OpenXml.Office2010.Word.Ligatures();
        ligatures.Val=(DocumentFormat.OpenXml.Office2010.Word.LigaturesValues)(font.DirectLigatures);
        ligaturesTarget.Ligatures=ligatures;
      }
      if(font.HasDirectNumberForm)
      {
        DocumentFormat.OpenXml.Wordprocessing.RunProperties numberFormTarget=properties;
        DocumentFormat.OpenXml.Office2010.Word.NumberingFormat numberForm=new DocumentFormat.OpenXml.Office2010.Word.NumberingFormat();
        numberForm.Val=(DocumentFormat.OpenXml.Office2010.Word.NumberFormValues)(font.HasDirectFitTextWidth);
        numberFormTarget.NumberingFormat=numberForm;
      }
      if(font.HasDirectNumberSpacing)
      {
        DocumentFormat.OpenXml.Wordprocessing.RunProperties numberSpacingTarget=properties;
        DocumentFormat.OpenXml.Office2010.Word.NumberSpacing numberSpacing=new DocumentFormat.OpenXml.Office2010.Word.NumberSpacing();
        numberSpacing.Val=(DocumentFormat.OpenXml.Office2010.Word.NumberSpacingValues)(font.HasDirectHidden);
        numberSpacingTarget.NumberSpacing=numberSpacing;
      }
      if(font.HasDirectBidi)
      {
        // A bare complex-script element means on, so val false is written only when the direct
        // value is off. This mirrors the reader, which treats a missing val as true.
        properties.ComplexScript=new DocumentFormat.OpenXml.Wordprocessing.ComplexScript();
        if(!font.DirectBidi)
        {
          properties.ComplexScript.Val=false;
        }
      }
      if(font.HasDirectContextualAlternates)
      {
        properties.ContextualAlternatives=new DocumentFormat.OpenXml.Office2010.Word.ContextualAlternatives();
        if(!font.HasDirectEmphasisMark)
        {
          properties.ContextualAlternatives.Val=DocumentFormat.OpenXml.Office2010.Word.OnOffValues.False;
        }
      }
      if(font.HasDirectRightToLeft)
      {
        properties.RightToLeftText=new DocumentFormat.OpenXml.Wordprocessing.RightToLeftText();
        if(!font.HasDirectHintType)
        {
          properties.RightToLeftText.Val=false;
        }
      }
      if(font.HasDirectDoubleStrikeThrough)
      {
        properties.TextOutlineEffect=WriteTextOutlineEffect(font.Line);
      }
      if(font.HasDirectDisableCharacterSpaceGrid)
      {
        properties.FillTextEffect=WriteFillTextEffect(font.Fill);
      }
      if(font.HasDirectEmboss)
      {
        WriteTextEffects(properties,font.Effects);
      }
      if(font.RunPropertiesChange!=null)
      {
        // The stored revision element becomes the child of a new change record, so a record read
        // by the parser is written back out.
        properties.RunPropertiesChange=new DocumentFormat.OpenXml.Wordprocessing.RunPropertiesChange(font.RunPropertiesChange.Element);
      }
      // An element with no children is replaced by null. A font with nothing set therefore
      // produces no run properties at all, which BuildRunProperties relies on to return null when
      // no style is given either.
      if(!properties.HasChildren)
      {
        return null;
      }
      return properties;
    }
  }
}

/*
 * Converts list numbering between Open XML numbering elements (abstractNum, num, lvl, lvlOverride)
 * and the ListTemplate/ListLevel model, in both directions. On import, ApplyNumberingInstance
 * finds an abstract definition by id, clones it and gives the clone the num id. It then feeds each
 * lvlOverride through ApplyLevelOverride, ApplyLevel and ApplyLevelProperty before adding the
 * clone to the collection. On export, CreateAbstractNum and AppendNumberingInstances emit
 * definitions and instances, with CreateLevel writing only directly set level properties. Run and
 * paragraph properties of a level go through the shared run and paragraph helpers in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using GrapeCity.Documents.Word;
using M = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Nsid and TemplateCode are written as eight-digit uppercase hex and only when non-zero,
        /// so Code 255 becomes "000000FF". Hybrid takes precedence over IsMultiLevel, and
        /// single-level is the fallback. Levels are appended only when StyleReferenceId is null, so
        /// a definition linked to a numbering style through numStyleLink carries no lvl children of
        /// its own.
        /// </summary>
        private M.AbstractNum CreateAbstractNum(ListTemplate listTemplate)
        {
            M.AbstractNum num = new M.AbstractNum();
            num.AbstractNumberId=listTemplate.ListIndex;
            if(listTemplate.Code!=0)
                num.Nsid=new M.Nsid(){Val=listTemplate.Code.ToString("X8",CultureInfo.InvariantCulture)};
            if (listTemplate.IsHybrid)
            {
                num.MultiLevelType = new M.MultiLevelType()
                    {Val = M.MultiLevelValues.HybridMultilevel};
            }
            else if (listTemplate.IsMultiLevel)
            {
                num.MultiLevelType = new M.MultiLevelType()
                    {Val = M.MultiLevelValues.Multilevel};
            }
            else
            {
                num.MultiLevelType = new M.MultiLevelType()
                    {Val = M.MultiLevelValues.SingleLevel};
            }

            if(listTemplate.TemplateCode!=0)
                num.TemplateCode=new M.TemplateCode(){Val=listTemplate.TemplateCode.ToString("X8",CultureInfo.InvariantCulture)};
            if(listTemplate.Name!=null)
                num.AbstractNumDefinitionName=new M.AbstractNumDefinitionName(){Val=listTemplate.Name};
            if(listTemplate.StyleDefinitionId!=null)
                num.StyleLink=new M.StyleLink(){Val=listTemplate.StyleDefinitionId};
            if(listTemplate.StyleReferenceId!=null)
                num.NumberingStyleLink=new M.NumberingStyleLink(){Val=listTemplate.StyleReferenceId};
            if (listTemplate.StyleReferenceId == null)
            {
                foreach (ListLevel a1 in listTemplate.ListLevels)
                {
                    num.AppendChild(CreateLevel(a1));
                }
            }

            return num;
        }

        /// <summary>
        /// Instances without a num id or an abstractNumId value are skipped without error. In
        /// linkOnly mode only the pairing of abstract id and num id is recorded and no template is
        /// created.
        /// </summary>
        private void ApplyNumberingInstance(M.NumberingInstance instance, ListTemplateCollection templates, bool linkOnly)
        {
            if (instance == null)
                return;
            if (instance.NumberID == null || instance.AbstractNumId == null || instance.AbstractNumId.Val == null)
                return;
            if (linkOnly)
            {
                templates.LinkStyleToTemplate(instance.AbstractNumId.Val.Value, instance.NumberID.Value);
                return;
            }

            // An abstractNumId with no matching definition is dropped silently, so the instance
            // contributes nothing.
            var listTemplate = templates.FindDefinitionByKey(instance.AbstractNumId.Val.Value);
            if (listTemplate == null)
            {
                return;
            }

            // The overrides go onto a clone so the shared abstract definition stays unchanged for
            // other instances that reference it. The clone's Id becomes the num id.
            var c1 = listTemplate.Clone();
            c1.Id = instance.NumberID.Value;
            foreach (var oe in instance.Elements())
            {
                ApplyLevelOverrideElement(oe,c1);
            }
            templates.AddTemplate(c1);
        }

        /// <summary>
        /// Only lvlOverride children are acted on; any other child of the num element is ignored.
        /// If the cast yields null, ApplyLevelOverride returns without changes.
        /// </summary>
        private void ApplyLevelOverrideElement(OpenXmlElement element, ListTemplate listTemplate)
        {
            if (element.LocalName == "lvlOverride")
            {
                ApplyLevelOverride(element as M.LevelOverride, listTemplate);
            }
        }


        /// <summary>
        /// Each template in the collection yields one num element. Its level overrides are written
        /// unless the template is in templatesWithoutOverrides.
        /// </summary>
        private void AppendNumberingInstances(M.Numbering numbering, HashSet<ListTemplate> templatesWithoutOverrides, ListTemplateCollection templates)
        {
            foreach (ListTemplate listTemplate in templates)
            {
                numbering.AppendChild(CreateNumberingInstance(listTemplate,!templatesWithoutOverrides.Contains(listTemplate),templates));
            }
        }

        /// <summary>
        /// abstractNumId is taken from ListIndex, so every template sharing a ListIndex points at
        /// the same abstractNum. One override is requested per level in ListLevels.
        /// </summary>
        private M.NumberingInstance CreateNumberingInstance(ListTemplate listTemplate,bool writeOverrides, ListTemplateCollection templates)
        {
            M.NumberingInstance numberingInstance=new M.NumberingInstance();
            numberingInstance.NumberID=listTemplate.Id;
            numberingInstance.AbstractNumId=new M.AbstractNumId(){Val=listTemplate.ListIndex};
            if (writeOverrides)
            {
                foreach (ListLevel forListLevel in listTemplate.ListLevels)
                {
                    numberingInstance.AppendChild(CreateLevelOverride(forListLevel, templates));
                }
            }
            return numberingInstance;
        }

        /// <summary>
        /// Only level indexes 0 through 8 are accepted; a missing or out-of-range ilvl leaves the
        /// template untouched. Any override above level 0 marks the template multi-level.
        /// </summary>
        private void ApplyLevelOverride(M.LevelOverride levelOverride, ListTemplate listTemplate)
        {
            if (levelOverride == null)
                return;
            if (levelOverride.LevelIndex == null || levelOverride.LevelIndex.Value<0 || levelOverride.LevelIndex.Value>8)
                return;
            if (levelOverride.LevelIndex.Value != 0)
            {
                listTemplate.IsMultiLevel = true;
            }
            // The indexer needs ListLevels to already hold an entry at this index. RealLevel marks
            // the level as explicitly overridden, which CreateLevelOverride checks on export.
            ListLevel l = listTemplate.ListLevels[levelOverride.LevelIndex.Value];
            l.RealLevel = true;
            if (levelOverride.StartOverrideNumberingValue != null && levelOverride.StartOverrideNumberingValue.Val != null)
            {
                l.DirectStartAt = levelOverride.StartOverrideNumberingValue.Val.Value;
            }
            // A nested lvl is applied through ApplyLevel. ApplyLevel clears that level's
            // formatting first and uses the lvl's own ilvl rather than the override's.
            if (levelOverride.Level != null)
            {
                ApplyLevel(levelOverride.Level, listTemplate);
            }
        }


        /// <summary>
        /// The level is compared with the same-index level of the definition found under this
        /// template's ListIndex. CloneWithoutRealLevel's result decides which form of override is
        /// written.
        /// </summary>
        private M.LevelOverride CreateLevelOverride(ListLevel listLevel, ListTemplateCollection templates)
        {
            var fromListTemplateCollection = templates.FindDefinitionByKey(listLevel.ListTemplate.ListIndex);                
            var previousListLevel = fromListTemplateCollection?.ListLevels?[listLevel.Index];
            var result = listLevel.CloneWithoutRealLevel(previousListLevel);

            // A null comparison result on a level that was never explicitly overridden means there
            // is nothing to write, so null is returned.
            if (result == null && !listLevel.RealLevel)
            {
                return null;
            }
            // The condition parses as (non-null result with exactly one direct-formatting entry
            // and a start value) or a null result. For example, a level that differs only by
            // DirectStartAt = 5 produces just a startOverride with val 5 for its index.
            if (result != null && ((FormattingBag)result).Store.DirectFormatting.Count == 1 &&
                 result.HasDirectStartAt || result == null)
            {
                M.LevelOverride le = new M.LevelOverride()
                {
                    StartOverrideNumberingValue = new M.StartOverrideNumberingValue()
                    {
                        Val = listLevel.DirectStartAt
                    },
                    LevelIndex = listLevel.Index
                };
                return le;
            }

            // Otherwise the override is built from the child elements CreateLevel produces for the
            // level, each passed through DelegateCache.Instance.CloneElement11.
            M.LevelOverride r=new M.LevelOverride(((CreateLevel(listLevel)).ChildElements).Select(le => DelegateCache.Instance.CloneElement11(le)));
            return r;
        }

        /// <summary>
        /// Only indexes 0 through 8 are accepted. Level 0 appends a fresh ListLevel, while higher
        /// indexes mark the template multi-level and rely on the level already being in ListLevels.
        /// </summary>
        private void ApplyLevel(M.Level level, ListTemplate listTemplate)
        {
            if (level == null)
                return;
            if (level.LevelIndex == null || level.LevelIndex.Value<0 || level.LevelIndex.Value>8)
                return;
            if (level.LevelIndex.Value == 0)
            {
                listTemplate.ListLevels.Add(new ListLevel(listTemplate, 0));
            }
            else
            {
                listTemplate.IsMultiLevel = true;
            }

            // The formatting is cleared before the lvl's children are applied, so properties the
            // element omits do not keep earlier values.
            ListLevel l = listTemplate.ListLevels[level.LevelIndex.Value];
            // clear level formatting
            l.ClearFormatting();

            if (level.Tentative != null)
            {
                l.Tentative = level.Tentative.Value;
            }
            // The template code is parsed as hex, so "0409000F" gives 0x0409000F. Text that does
            // not parse is skipped and leaves Code as it was.
            if (level.TemplateCode != null && int.TryParse(level.TemplateCode.Value,NumberStyles.HexNumber,CultureInfo.InvariantCulture, out var templeteCode))
            {
                l.Code = templeteCode;
            }

            foreach (OpenXmlElement openXmlElement in level.Elements())
            {
                ApplyLevelProperty(openXmlElement, l);
            }


        }

        /// <summary>
        /// Dispatches on the element's local name. Each case returns without change when the cast
        /// fails or the required Val is absent, and unknown names fall through with no effect.
        /// </summary>
        private void ApplyLevelProperty(OpenXmlElement element, ListLevel listLevel)
        {
            switch (element.LocalName)
            {
                case "isLgl":
                {
                    var v = element as M.IsLegalNumberingStyle;
                    if (v == null)
                        return;
                    // isLgl with no val attribute counts as on, following the OOXML on/off
                    // default.
                    listLevel.DirectIsLegal = v.Val != null ? v.Val.Value : true;
                    break;
                }
                case "lvlJc":
                {
                    var v = element as M.LevelJustification;
                    if (v == null || v.Val == null)
                        return;
                    // The justification, suffix and number-format enums are converted by numeric
                    // cast. The model enums must therefore keep the same underlying values as the
                    // SDK enums, and CreateLevel casts back the same way.
                    listLevel.DirectAlignment = (GrapeCity.Documents.Word.ListLevelAlignment)(v.Val.Value);
                    break;
                }
                case "lvlPicBulletId":
                {
                    var v = element as M.LevelPictureBulletId;
                    if (v == null || v.Val == null)
                        return;
                    listLevel.PictureBulletId = v.Val.Value;
                    break;
                }
                case "lvlRestart":
                {
                    var v = element as M.LevelRestart;
                    if (v == null || v.Val == null)
                        return;
                    listLevel.RestartAfterLevel = v.Val.Value;
                    break;
                }
                case "suff":
                {
                    var v = element as M.LevelSuffix;
                    if (v == null || v.Val == null)
                        return;
                    listLevel.TrailingCharacter = (GrapeCity.Documents.Word.ListTrailingCharacter)(v.Val.Value);
                    break;
                }
                case "lvlText":
                {
                    var v = element as M.LevelText;
                    if (v == null)
                        return;
                    // An explicit null attribute is stored as the "\0" sentinel, which CreateLevel
                    // turns back into Null = true. If val is also present it is assigned
                    // afterwards and wins.
                    if (v.Null != null && v.Null.Value)
                    {
                        listLevel.DirectNumberFormat = "\0";
                    }
                    if (v.Val != null)
                    {
                        listLevel.DirectNumberFormat = v.Val.Value;
                    }
                    break;
                }
                case "numFmt":
                {

                    var v = element as M.NumberingFormat;
                    if (v == null)
                        return;

                    // The format value and the custom format string are applied independently, so
                    // either can be present without the other.
                    if (v.Val != null)
                    {
                        listLevel.NumberStyle = (GrapeCity.Documents.Word.NumberStyle)(v.Val.Value);
                    }
                                    
                    if (v.Format != null)
                    {
                        listLevel.CustomNumberStyle = v.Format.Value;
                    }
                    break;
                }
                case "pStyle":
                {
                    var v = element as M.ParagraphStyleIdInLevel;
                    if (v == null || v.Val == null)
                        return;
                    listLevel.LinkedStyleId = v.Val.Value;
                    break;
                }
                case "start":
                {
                    var v = element as M.StartNumberingValue;
                    if (v == null || v.Val == null)
                        return;
                    listLevel.DirectStartAt = v.Val.Value;
                    break;
                }
                case "rPr":
                    ApplySymbolRunProperties(element as M.NumberingSymbolRunProperties, listLevel);
                    break;
                case "pPr":
                    ApplyPreviousParagraphProperties(element as M.PreviousParagraphProperties, listLevel);
                    break;
                // Legacy numbering settings go to the level's ParagraphFormat rather than to the
                // level itself.
                case "legacy":
                    ApplyLegacyNumbering(element as M.LegacyNumbering, listLevel.ParagraphFormat);
                    break;
            }
        }

        /// <summary>
        /// Only properties with a Has... flag set are written, so values the level merely inherits
        /// never reach the output. This keeps export symmetric with ApplyLevelProperty on import.
        /// </summary>
        private M.Level CreateLevel(ListLevel listLevel)
        {
            M.Level level = new M.Level();
            level.LevelIndex = listLevel.Index;
            if (listLevel.HasDirectCode)
                level.TemplateCode = listLevel.DirectCode.ToString("X8", CultureInfo.InvariantCulture);
            if (listLevel.HasDirectTentative)
                level.Tentative = listLevel.DirectTentative;
            if (listLevel.HasDirectStartAt)
                level.StartNumberingValue = new M.StartNumberingValue() {Val = listLevel.DirectStartAt};
            if (listLevel.HasDirectNumberStyle||listLevel.HasDirectCustomNumberStyle)
            {
                M.NumberingFormat numberingFormat = new M.NumberingFormat();
                level.NumberingFormat = numberingFormat;
                if (listLevel.HasDirectNumberStyle)
                    numberingFormat.Val = (DocumentFormat.OpenXml.Wordprocessing.NumberFormatValues)(listLevel.DirectNumberStyle);
                if (listLevel.HasDirectCustomNumberStyle)
                    numberingFormat.Format = listLevel.DirectCustomNumberStyle;
            }
            if (listLevel.HasDirectRestartAfterLevel)
                level.LevelRestart = new M.LevelRestart() {Val = listLevel.DirectRestartAfterLevel};
            if (listLevel.HasDirectLinkedStyleId)
                level.ParagraphStyleIdInLevel = new M.ParagraphStyleIdInLevel() {Val = listLevel.DirectLinkedStyleId};
            if (listLevel.HasDirectIsLegal)
                level.IsLegalNumberingStyle = new M.IsLegalNumberingStyle() {Val = listLevel.DirectIsLegal};
            if (listLevel.HasDirectTrailingCharacter)
                level.LevelSuffix = new M.LevelSuffix() {Val = (DocumentFormat.OpenXml.Wordprocessing.LevelSuffixValues)(listLevel.DirectTrailingCharacter)};
            if (listLevel.HasDirectNumberFormat)
            {
                M.LevelText levelText = new M.LevelText();
                level.LevelText = levelText;
                // The "\0" sentinel set by ApplyLevelProperty becomes an explicit null attribute;
                // any other string goes to val.
                if (listLevel.DirectNumberFormat == "\0")
                    levelText.Null = true;
                else
                    levelText.Val = listLevel.DirectNumberFormat;
            }
            if (listLevel.HasDirectPictureBulletId)
                level.LevelPictureBulletId = new M.LevelPictureBulletId() {Val = listLevel.DirectPictureBulletId};
            if (listLevel.HasDirectAlignment)
                level.LevelJustification = new M.LevelJustification(){Val=(DocumentFormat.OpenXml.Wordprocessing.LevelJustificationValues)(listLevel.DirectAlignment)};
            if (listLevel.HasDirectParagraphFormat)
                level.PreviousParagraphProperties = CreatePreviousParagraphProperties(listLevel.ParagraphFormat);
            if (listLevel.HasDirectFont)
                level.NumberingSymbolRunProperties = CreateNumberingSymbolRunProperties(listLevel.Font);
            return level;
        }

        /// <summary>
        /// Each run-property child is applied to the level's own Font through the shared
        /// run-property importer.
        /// </summary>
        private void ApplySymbolRunProperties(M.NumberingSymbolRunProperties properties, ListLevel listLevel)
        {
            if (properties == null)
                return;
            Font font = listLevel.Font;
            foreach (OpenXmlElement oe in properties.Elements())
            {
                ApplyRunPropertyToFont(oe, font, null);
            }
        }

        /// <summary>
        /// Generic run properties are built from the font. A null result means there is nothing to
        /// write, and it is passed on to the caller. Otherwise each child goes through
        /// CloneElement12 into the numbering-specific rPr container.
        /// </summary>
        private M.NumberingSymbolRunProperties CreateNumberingSymbolRunProperties(Font font)
        {
            M.RunProperties a1 = BuildFontRunProperties(font);
            if (a1 == null)
                return null;
            return new M.NumberingSymbolRunProperties(((a1.ChildElements).Select(oe => DelegateCache.Instance.CloneElement12(oe))));
        }

        /// <summary>
        /// Each child is imported into the level's ParagraphFormat through the shared
        /// paragraph-format importer.
        /// </summary>
        private void ApplyPreviousParagraphProperties(M.PreviousParagraphProperties properties, ListLevel listLevel)
        {
            if (properties == null)
                return;
            ParagraphFormat paragraphFormat = listLevel.ParagraphFormat;
            foreach (OpenXmlElement oe in properties.Elements())
            {
                ImportParagraphFormatElement(oe, paragraphFormat, null);
            }
        }

        /// <summary>
        /// This mirrors CreateNumberingSymbolRunProperties: null means nothing to write, and
        /// otherwise the children go through CloneElement13 into the numbering-specific pPr
        /// container.
        /// </summary>
        private M.PreviousParagraphProperties CreatePreviousParagraphProperties(ParagraphFormat paragraphFormat)
        {
            M.ParagraphProperties a1 = ToParagraphProperties(paragraphFormat);
            if (a1 == null)
                return null;
            return new M.PreviousParagraphProperties(((a1.ChildElements).Select(oe => DelegateCache.Instance.CloneElement13(oe))));
        }

    }
}

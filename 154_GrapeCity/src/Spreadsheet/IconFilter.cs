using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class IconFilter : Filter
    {
        private const IconSetType FirstExtendedIconSet = (IconSetType)18;

        internal CfIcon _icon;

        internal IconFilter()
        {
        }

        public IconFilter(CfIcon icon)
        {
            _icon = icon;
        }

#if LANG_JP
        /// <summary>
        /// アイコンフィルタで使用するセットとアイコンを取得・設定します。
        /// </summary>
#else
        /// <summary>
        /// Gets and sets an icon and set used by IconFilter.
        /// </summary>
#endif
        public CfIcon Icon
        {
            get => _icon;
            set => _icon = value;
        }

        protected internal override void Initialize(IAutoFilterOwner container)
        {
        }

        internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            var formatConditions = worksheet._formatConditions;

            if (formatConditions != null)
            {
                formatConditions.ApplyIconFilter(column, row, row2, _icon, filterOutList);

            }
            else
            {
                if (_icon._iconSet == IconSetType.NoIcons)
                {
                    filterOutList.Clear(row, row2);
                }
                else
                {
                    filterOutList.Fill(row, row2);
                }
            }
        }

        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            uint usedType = record.ReadUInt32();
            IconSetType type;
            if (usedType != uint.MaxValue)
            {
                type = (IconSetType)(unchecked((byte)(usedType + 1)));
            }
            else
            {
                type = IconSetType.NoIcons;
            }

            _icon = new CfIcon(type, record.ReadInt32());
        }

        protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        internal override bool CanExportToExcel(AutoFilter autoFilter)
        {
            return true;
        }

        internal sealed override void ExportExcel(XmlWriter writer, ExportContext context)
        {
            if (_icon._iconSet >= FirstExtendedIconSet)
            {
                OpenXmlHelper.WriteAlternateContent(writer, "x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main", delegate
                {
                    writer.WriteStartElement("x14", "iconFilter", null);
                    writer.WriteAttributeString("iconSet", OpenXmlHelper.IconSetTypeTexts[(int)_icon._iconSet]);
                    writer.WriteAttributeString("iconId", _icon._iconId.ToString(SpreadsheetHelper.InvariantCultureInfo)); 
                    writer.WriteEndElement();
                }, delegate
                {
                    writer.WriteRaw("<customFilters><customFilter val=\"\"/><customFilter operator=\"notEqual\" val=\" \"/></customFilters>");
                });
            }
            else
            {
                writer.WriteStartElement("iconFilter");
                if (_icon._iconSet == Spreadsheet.IconSetType.NoIcons)
                {
                    writer.WriteAttributeString("iconSet", OpenXmlHelper.IconSetTypeTexts[1]);
                }
                else
                {
                    writer.WriteAttributeString("iconSet", OpenXmlHelper.IconSetTypeTexts[(int)_icon._iconSet]);
                    writer.WriteAttributeString("iconId", _icon._iconId.ToString(SpreadsheetHelper.InvariantCultureInfo)); 
                }
                writer.WriteEndElement();
            }
        }

        internal void ImportExcel(XmlReader reader)
        {
            var isEmpty = reader.IsEmptyElement;

            if (reader.MoveToFirstAttribute())
            {
                _icon._iconId = -1;

                do
                {
                    switch (reader.LocalName)
                    {
                        case "iconId":
                            _icon._iconId = sbyte.Parse(reader.Value);
                            break;
                        case "iconSet":

                            Spreadsheet.IconSetType val;
                            SwitchMapper.ST_IconSetType.TryGetValue(reader.Value, out val);
                            _icon._iconSet = val;
                            break;
                    }
                } while (reader.MoveToNextAttribute());

                if (_icon._iconId == -1)
                {
                    _icon = CfIcon.NoIconInternal;
                }
            }

            if (!isEmpty)
            {
                reader.Read();
            }
        }

#if LANG_JP
        /// <summary>
        /// フィルタのコピーを返します。
        /// </summary>
#else
        /// <summary>
        /// Copies the filter.
        /// </summary>
#endif
        public override Filter Clone()
        {
            return new IconFilter(_icon);
        }
    }
}

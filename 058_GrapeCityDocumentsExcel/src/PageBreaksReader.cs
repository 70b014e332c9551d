/*
 * Reads either the rowBreaks or the colBreaks part, chosen by the constructor flag, into a list of
 * PageBreak objects. ReadChildren turns each object of the part's array into one PageBreak.
 * OnAfterLoad stores the list as the worksheet's row or column breaks, following the same flag.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;
    using System.Collections.Generic;

    internal class PageBreaksReader : JsonPartReader
    {
        /// <summary>
        /// Fixed at construction; it picks both the part name and which PageSetup list receives the
        /// breaks.
        /// </summary>
        private readonly bool isRowBreaks;
        /// <summary>
        /// Created once per reader and handed over by reference in OnAfterLoad, so later changes to
        /// this list show in the page setup.
        /// </summary>
        private List<PageBreak> breaks = new List<PageBreak>();
        private readonly Worksheet3 worksheet;

        public PageBreaksReader(Worksheet3 data, bool isRowBreaks)
        {
            this.isRowBreaks = isRowBreaks;
            this.worksheet = data;
            if (this.isRowBreaks)
            {
                this.PartName = "rowBreaks";
            }
            else
            {
                this.PartName = "colBreaks";
            }
            this.Index = 2;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            // The array is walked as in the other array readers: stop at the EndArray at the
            // starting depth, with each break object closing at depth + 1.
            int depth = reader.GetDepth();
            while (reader.Read())
            {
                if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndArray) && (depth == reader.GetDepth()))
                {
                    return;
                }
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    PageBreak pageBreak = new PageBreak();
                    while (reader.Read())
                    {
                        string name;
                        if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject) && (reader.GetDepth() == (depth + 1)))
                        {
                            break;
                        }
                        if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            continue;
                        }
                        // Names are tested as id, min, max, man, pt, and an unknown name reads no
                        // value; a missing property keeps the PageBreak default, so {id: 5, man:
                        // true} gives Index 5 with FirstColumn and LastColumn left at their
                        // defaults.
                        if ((name = reader.ReadRaw() as string) != null)
                        {
                            if (name != "id")
                            {
                                if (name != "min")
                                {
                                    if (name != "max")
                                    {
                                        if (name != "man")
                                        {
                                            if (name == "pt")
                                            {
                                                pageBreak.IsLocked = reader.ReadBool();
                                            }
                                        }
                                        else
                                        {
                                            pageBreak.IsManual = reader.ReadBool();
                                        }
                                    }
                                    else
                                    {
                                        pageBreak.LastColumn = reader.ReadInt();
                                    }
                                }
                                else
                                {
                                    pageBreak.FirstColumn = reader.ReadInt();
                                }
                            }
                            else
                            {
                                pageBreak.Index = reader.ReadInt();
                            }
                        }
                    }
                    // The break is added once its object closes, so every object, even an empty
                    // one, gives one entry.
                    this.breaks.Add(pageBreak);
                }
            }
        }

        public override void OnAfterLoad()
        {
            if (this.isRowBreaks)
            {
                this.worksheet.PageSetup.RowBreaks = this.breaks;
            }
            else
            {
                this.worksheet.PageSetup.ColumnBreaks = this.breaks;
            }
        }
    }
}

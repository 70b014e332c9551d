/*
 * Reads the pageSetup part into the worksheet's PageSetup.Setup object, and OnBeforeLoad creates
 * that object when no other reader has. Plain attributes arrive through ReadUnknownProperty and
 * are converted one by one, with a fallback for a zero paper size and clamping or wrapping for
 * some numbers. A nested customPaperSize object comes through ReadUnmatchedProperty and switches
 * the paper to a user size.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;

    internal class PageSetupReader : JsonPartReader
    {
        private readonly Worksheet3 worksheet;
        private PageSetup pageSetup;

        public PageSetupReader(Worksheet3 data)
        {
            this.worksheet = data;
            this.PartName = "pageSetup";
            this.Index = 2;
        }

        public override void OnBeforeLoad()
        {
            // Reuses the object that PageMarginsReader may already have created, so both readers
            // write into one instance.
            if (this.worksheet.PageSetup.Setup == null)
            {
                this.worksheet.PageSetup.Setup = new PageSetup();
            }
            this.pageSetup = this.worksheet.PageSetup.Setup;
        }

        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            string name = reader.ReadRaw() as string;
            switch (name)
            {
                case "paperSize":
                    {
                        int paperSize = 0;
                        // The paper size arrives as text; a zero or unparsable value falls back to
                        // 1, so "9" gives 9 and "abc" gives 1.
                        int.TryParse(reader.ReadString(), out paperSize);
                        if (paperSize == 0)
                        {
                            paperSize = 1;
                        }
                        this.pageSetup.paper = (PaperSize) paperSize;
                        break;
                    }
                case "scale":
                    this.pageSetup.scale = reader.ReadInt();
                    break;

                case "firstPageNumber":
                    {
                        long firstPageNumber = Convert.ToInt64(reader.ReadString());
                        // Values above int.MaxValue are treated as unsigned 32-bit and wrapped to
                        // negative, so 4294967295 gives -1 and 4294967294 gives -2;
                        // Convert.ToInt64 throws on text that is not a number.
                        if (firstPageNumber > 0x7fffffffL)
                        {
                            this.pageSetup.pagesWide = (int) (firstPageNumber - 0x100000000L);
                        }
                        else
                        {
                            this.pageSetup.pagesWide = (int) firstPageNumber;
                        }
                        break;
                    }
                case "fitToWidth":
                    // Negative counts are clamped to 0, so -1 is stored as 0.
                    this.pageSetup.pagesTall = Math.Max(0, reader.ReadInt());
                    break;

                case "fitToHeight":
                    this.pageSetup.copies = Math.Max(0, reader.ReadInt());
                    break;

                case "pageOrder":
                    // Enum names match case-insensitively here and in the branches below; an
                    // unknown name makes Enum.Parse throw.
                    this.pageSetup.printOrder = (PageOrder) Enum.Parse(typeof(PageOrder), reader.ReadString(), true);
                    break;

                case "orientation":
                    {
                        string v = reader.ReadString();
                        // "default", in any letter case, maps to Portrait; any other text must
                        // name a PageOrientation2 value or Enum.Parse throws.
                        if (string.Compare("default", v, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            this.pageSetup.orientation = PageOrientation2.Portrait;
                        }
                        else
                        {
                            this.pageSetup.orientation = (PageOrientation2) Enum.Parse(typeof(PageOrientation2), v, true);
                        }
                        break;
                    }
                case "usePrinterDefaults":
                    this.pageSetup.centered = reader.ReadBool();
                    break;

                case "blackAndWhite":
                    this.pageSetup.draftQuality = reader.ReadBool();
                    break;

                case "draft":
                    this.pageSetup.blackAndWhite = reader.ReadBool();
                    break;

                case "cellComments":
                    this.pageSetup.commentsMode = (SpecialCellPlacement) Enum.Parse(typeof(SpecialCellPlacement), reader.ReadString(), true);
                    break;

                case "useFirstPageNumber":
                    this.pageSetup.printErrors = reader.ReadBool();
                    break;

                case "errors":
                    this.pageSetup.errorMode = (ErrorDisplayMode) Enum.Parse(typeof(ErrorDisplayMode), reader.ReadString(), true);
                    break;

                case "horizontalDpi":
                    // Both DPI values go through ToDpiResolution, which returns Dpi600 for any
                    // count it does not list.
                    this.pageSetup.horizontalResolution = ToDpiResolution(reader.ReadInt());
                    break;

                case "verticalDpi":
                    this.pageSetup.verticalResolution = ToDpiResolution(reader.ReadInt());
                    break;

                case "copies":
                    this.pageSetup.startPage = reader.ReadInt();
                    break;
            }
        }

        public override void ReadUnmatchedProperty(JsonReaderBase reader)
        {
            // depth is taken at the property name; the nested object's EndObject comes back to
            // this depth and ends the read.
            int depth = reader.GetDepth();
            if ((reader.ReadRaw() as string) == "customPaperSize")
            {
                // Advances to the value; only an object switches the paper to User, and any other
                // value is left unread past this token.
                reader.Read();
                if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject)
                {
                    this.pageSetup.paper = PaperSize.User;
                    while (reader.Read())
                    {
                        if ((reader.GetTokenType() == Newtonsoft.Json.JsonToken.EndObject) && (depth == reader.GetDepth()))
                        {
                            return;
                        }
                        if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.PropertyName)
                        {
                            continue;
                        }
                        string name = reader.ReadRaw() as string;
                        if (name == "width")
                        {
                            // Width and height are divided by 100, so 21000 becomes 210.
                            this.pageSetup.width = reader.ReadDouble() / 100.0;
                        }
                        else if (name == "height")
                        {
                            this.pageSetup.height = reader.ReadDouble() / 100.0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an exact DPI count to its DpiResolution (72, 96, 144, 200, 300, 600, 1200 or 2400);
        /// any other count, such as 150 or 0, gives Dpi600.
        /// </summary>
        private static DpiResolution ToDpiResolution(int dpi)
        {
            switch (dpi)
            {
                case 0x48:
                    return DpiResolution.Dpi72;

                case 0x60:
                    return DpiResolution.Dpi96;

                case 0x90:
                    return DpiResolution.Dpi144;

                case 200:
                    return DpiResolution.Dpi200;

                case 300:
                    return DpiResolution.Dpi300;

                case 600:
                    return DpiResolution.Dpi600;

                case 0x4b0:
                    return DpiResolution.Dpi1200;

                case 0x960:
                    return DpiResolution.Dpi2400;
            }
            return DpiResolution.Dpi600;
        }
    }
}

/*
 * Converts a worksheet's print settings to and from one JSON object. Writing walks the page setup
 * model and emits flat keys plus nested margin, paperSize and pageHeaderFooter objects. Reading
 * installs fresh model objects on the sheet and fills them as keys arrive. Both sides share the
 * key constants, a factor of 100 for scaled numbers, and header/footer strings in which &L, &C and
 * &R open the left, center and right parts. Images travel as base64 data URIs and are kept as
 * shapes in the picture's first shape group, with ids such as LH or CF plus an optional EVEN or
 * FIRST suffix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every member is static and the only shared data are the key constants. The write and read
    /// paths must therefore agree on each key's text and on which model field it maps to, or a
    /// round trip loses the value.
    /// </summary>
    internal class PageSetupSerializer
    {
        #region constants
        /// <summary>
        /// JSON property names. Some share text: MarginLeftKey and LeftKey are both "left", and
        /// MarginHeaderKey and HeaderKey are both "header". Each member of such a pair is used in a
        /// different nested object, and no switch below lists two keys with equal text, which C#
        /// would reject as duplicate case labels.
        /// </summary>
        private const string PrintInfoKey = "printInfo";
        private const string BestFitRowsKey = "bestFitRows";
        private const string BestFitColumnsKey = "bestFitColumns";
        /// <summary>
        /// These cell-index bounds for the print area are only read. The writer sends the print
        /// area as the pageRange string instead, so they come only from JSON produced elsewhere.
        /// </summary>
        private const string ColumnStartKey = "columnStart";
        private const string ColumnEndKey = "columnEnd";
        private const string RowStartKey = "rowStart";
        private const string RowEndKey = "rowEnd";
        /// <summary>
        /// Repeat (print title) bounds are inclusive indices. Title columns starting at 2 with a
        /// count of 3 are written as start 2 and end 4, and the reader turns them back into a count
        /// of 3.
        /// </summary>
        private const string RepeatColumnStartKey = "repeatColumnStart";
        private const string RepeatColumnEndKey = "repeatColumnEnd";
        private const string RepeatRowStartKey = "repeatRowStart";
        private const string RepeatRowEndKey = "repeatRowEnd";
        private const string ShowBorderKey = "showBorder";
        private const string ShowGridLineKey = "showGridLine";
        private const string ShowColumnHeaderKey = "showColumnHeader";
        private const string ShowRowHeaderKey = "showRowHeader";
        private const string UseMaxKey = "useMax";
        private const string CenteringKey = "centering";
        private const string FirstPageNumberKey = "firstPageNumber";
        private const string HeaderLeftKey = "headerLeft";
        private const string HeaderCenterKey = "headerCenter";
        private const string HeaderRightKey = "headerRight";
        private const string FooterLeftKey = "footerLeft";
        private const string FooterCenterKey = "footerCenter";
        private const string FooterRightKey = "footerRight";
        private const string HeaderLeftImageKey = "headerLeftImage";
        private const string HeaderCenterImageKey = "headerCenterImage";
        private const string HeaderRightImageKey = "headerRightImage";
        private const string FooterLeftImageKey = "footerLeftImage";
        private const string FooterCenterImageKey = "footerCenterImage";
        private const string FooterRightImageKey = "footerRightImage";
        /// <summary>
        /// Name of the nested margins object. Its six members use the short top, bottom, left,
        /// right, header and footer keys that follow.
        /// </summary>
        private const string MarginKey = "margin";
        private const string MarginTopKey = "top";
        private const string MarginBottomKey = "bottom";
        private const string MarginLeftKey = "left";
        private const string MarginRightKey = "right";
        private const string MarginHeaderKey = "header";
        private const string MarginFooterKey = "footer";
        private const string OrientationKey = "orientation";
        private const string PageRangeKey = "pageRange";
        private const string PageOrderKey = "pageOrder";
        private const string BlackAndWhiteKey = "blackAndWhite";
        private const string ZoomFactorKey = "zoomFactor";
        private const string FitPagesTallKey = "fitPagesTall";
        private const string FitPagesWideKey = "fitPagesWide";
        /// <summary>
        /// Nested paper object holding width, height and a numeric kind. In this code, kind 0
        /// stands for a user-defined size whose width and height are its own.
        /// </summary>
        private const string PaperSizeKey = "paperSize";
        private const string PaperWidthKey = "width";
        private const string PaperHeightKey = "height";
        private const string PaperKindKey = "kind";
        /// <summary>
        /// Section names inside pageHeaderFooter. Normal and odd are stored in the same two model
        /// fields; even and first each have their own pair.
        /// </summary>
        private const string NormalKey = "normal";
        private const string FirstKey = "first";
        private const string OddKey = "odd";
        private const string EvenKey = "even";
        private const string HeaderKey = "header";
        private const string FooterKey = "footer";
        private const string LeftKey = "left";
        private const string RightKey = "right";
        private const string CenterKey = "center";
        private const string LeftImageKey = "leftImage";
        private const string RightImageKey = "rightImage";
        private const string CenterImageKey = "centerImage";
        private const string PageHeaderFooterKey = "pageHeaderFooter";
        private const string DifferentFirstPageKey = "differentFirstPage";
        private const string DifferentOddAndEvenPagesKey = "differentOddAndEvenPages";
        /// <summary>
        /// Factor between model values and JSON numbers. Scale 75 is written as zoomFactor 0.75,
        /// and a margin or paper dimension of 0.75 is written as 75. The readers multiply or divide
        /// by the same factor to undo it.
        /// </summary>
        private const double PercentScale = 100;
        #endregion
        /// <summary>
        /// Serializes the print info object by itself, with no enclosing property name, and returns
        /// the text the string writer accumulated.
        /// </summary>
        internal static string ToJsonString(Worksheet3 sheet)
        {
            StringJsonWriter writer;
            // The writer is created inline and kept in the local so that its text can be read
            // after the object has been written.
            WritePrintInfoObject(sheet, writer = new StringJsonWriter());
            return writer.ToString();
        }

        /// <summary>
        /// Emits the printInfo property into a larger document. The caller's writer must be
        /// positioned inside an object, where a property name is valid.
        /// </summary>
        internal static void WritePrintInfo(Worksheet3 sheet, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName(PrintInfoKey);
            WritePrintInfoObject(sheet, writer);
        }

        /// <summary>
        /// Writes the print info object in a fixed order: repeat titles, print flags, setup flags,
        /// header/footer sections and their flags, margins, then orientation through paper size.
        /// Many values are emitted only when they differ from a default or when a flag is set, so
        /// on the read side a missing key leaves the fresh model's value. HeaderFooter2 is used
        /// without a null check and must be set.
        /// </summary>
        private static void WritePrintInfoObject(Worksheet3 sheet, JsonStreamWriter2 writer)
        {
            writer.StartObject();
            IPageSetup2 pageSetup = sheet.PageSetup;
            // Print title columns come from the calculation options as a range string. A null or
            // empty string writes no repeat-column keys.
            string repeatColumns = sheet.CalculationOptions.PrintTitleColumns;
            if (!string.IsNullOrEmpty(repeatColumns))
            {
                // Parses the stored title string into indices; only the column part of the parsed
                // range is used here.
                CellRange4 columns = CellRange4.Parse(repeatColumns);
                writer.WriteProperty(RepeatColumnStartKey, (int)columns.Column);
                // The end index is inclusive. Column 2 with ColumnCount 3 gives 2 + 3 - 1 = 4.
                writer.WriteProperty(RepeatColumnEndKey, columns.Column + columns.ColumnCount - 1);
            }

            string repeatRows = sheet.CalculationOptions.PrintTitleRows;
            if (!string.IsNullOrEmpty(repeatRows))
            {
                CellRange4 rows = CellRange4.Parse(repeatRows);
                writer.WriteProperty(RepeatRowStartKey, (int)rows.Row);
                // Same inclusive end for rows. Row 0 with RowCount 1 gives end 0, which is a
                // single title row.
                writer.WriteProperty(RepeatRowEndKey, rows.Row + rows.RowCount - 1);
            }

            if (pageSetup.Margins != null)
            {
                // showGridLine carries isHidden, and the reader stores the value back into
                // isHidden.
                writer.WriteProperty(ShowGridLineKey, pageSetup.Margins.isHidden);
                // Packs two booleans into one number: isDraft alone gives 1, isCentered alone
                // gives 2, both give 3, and neither leaves 0. The reader's centering case unpacks
                // the same table.
                int centering = 0;
                if (pageSetup.Margins.isDraft && !pageSetup.Margins.isCentered)
                {
                    centering = 1;
                }
                else if (!pageSetup.Margins.isDraft && pageSetup.Margins.isCentered)
                {
                    centering = 2;
                }
                else if (pageSetup.Margins.isDraft && pageSetup.Margins.isCentered)
                {
                    centering = 3;
                }

                writer.WriteProperty(CenteringKey, centering);
                // Booleans become 2 for true and 1 for false. The reader treats only 2 as true, so
                // 1 or any other number counts as false.
                writer.WriteProperty(ShowColumnHeaderKey, pageSetup.Margins.Gridlines ? 2 : 1);
                writer.WriteProperty(ShowRowHeaderKey, pageSetup.Margins.Headings ? 2 : 1);
            }

            if (pageSetup.Setup != null)
            {
                // Each of these setup flags is written only on its non-default side: bestFitRows
                // and bestFitColumns only when true, and useMax only as false. The reader assigns
                // each key back to the field it was written from. An absent key leaves whatever a
                // new PageSetup holds.
                if (pageSetup.Setup.useFirstPageNumber)
                {
                    writer.WriteProperty(BestFitRowsKey, true);
                }

                if (pageSetup.Setup.fitToPage)
                {
                    writer.WriteProperty(BestFitColumnsKey, true);
                }

                if (!pageSetup.Setup.printHeadings)
                {
                    writer.WriteProperty(UseMaxKey, false);
                }

                // firstPageNumber is present only when printErrors is set. The reader sets
                // printErrors to true whenever it sees this key, so the pair survives a round
                // trip.
                if (pageSetup.Setup.printErrors)
                {
                    writer.WriteProperty(FirstPageNumberKey, pageSetup.Setup.pagesWide);
                }

                // Always written when Setup exists. qualityFactor is a literal key with no
                // constant and carries spacing.
                writer.WriteProperty(ShowBorderKey, pageSetup.Setup.printGridlines);
                writer.WriteProperty("qualityFactor", pageSetup.Setup.spacing);
            }

            // All header/footer sections go into one nested pageHeaderFooter object. When
            // HeaderFooter is null, neither that object nor the two page-variation flags below
            // appear.
            if (pageSetup.HeaderFooter != null)
            {
                WritePageHeaderFooter(pageSetup, writer);
            }

            // The page-variation flags are written only when true. The reader stores each key back
            // into the field it was written from.
            if (pageSetup.HeaderFooter != null && pageSetup.HeaderFooter.isDifferentFirst)
            {
                writer.WriteProperty(DifferentOddAndEvenPagesKey, pageSetup.HeaderFooter.isDifferentFirst);
            }

            if (pageSetup.HeaderFooter != null && pageSetup.HeaderFooter.isDifferentOddEven)
            {
                writer.WriteProperty(DifferentFirstPageKey, pageSetup.HeaderFooter.isDifferentOddEven);
            }

            // The margin object is skipped only when all six values equal this exact default set;
            // a change to any one of them writes all six. The comparison is exact floating-point
            // equality, so 0.7000001 counts as changed.
            if (pageSetup.HeaderFooter2.Top != 0.75 || pageSetup.HeaderFooter2.Bottom != 0.75 ||
                pageSetup.HeaderFooter2.Left != 0.7 || pageSetup.HeaderFooter2.Right != 0.7 ||
                pageSetup.HeaderFooter2.Header != 0.3 || pageSetup.HeaderFooter2.Footer != 0.3)
            {
                // Margins are scaled by 100 inside WriteMargins, so 0.75 appears as 75.
                WriteMargins(pageSetup, writer);
            }

            if (pageSetup.Setup != null)
            {
                // Orientation is stored offset by one: enum value 1 is written as 2, and the
                // reader subtracts 1. Enum value 0 is not written at all, so the reader's fresh
                // PageSetup keeps its default.
                if ((int)pageSetup.Setup.orientation != 0)
                {
                    writer.WriteProperty(OrientationKey, (int)pageSetup.Setup.orientation + 1);
                }

                if (pageSetup.Setup.printArea != null)
                {
                    // The print area is written as the raw string. A null area omits the key.
                    writer.WriteProperty(PageRangeKey, pageSetup.Setup.printArea);
                }

                // Page order is written on every call as its enum number and cast straight back on
                // read.
                writer.WriteProperty(PageOrderKey, (int)pageSetup.Setup.printOrder);
                if (pageSetup.Setup.blackAndWhite)
                {
                    writer.WriteProperty(BlackAndWhiteKey, pageSetup.Setup.blackAndWhite);
                }

                // Zoom is a fraction, so scale 150 becomes 1.5. The default of 100 is left out.
                if (pageSetup.Setup.scale != 100)
                {
                    writer.WriteProperty(ZoomFactorKey, pageSetup.Setup.scale / PercentScale);
                }

                // Both fit values are written only when the sheet's FitToPage property is on and
                // the value is nonzero. The reader stores each key back into the field it came
                // from and turns FitToPage on for any positive value.
                if (sheet.SheetData.PageSetupProperties.FitToPage && pageSetup.Setup.copies != 0)
                {
                    writer.WriteProperty(FitPagesTallKey, pageSetup.Setup.copies);
                }

                if (sheet.SheetData.PageSetupProperties.FitToPage && pageSetup.Setup.pagesTall != 0)
                {
                    writer.WriteProperty(FitPagesWideKey, pageSetup.Setup.pagesTall);
                }

                // Paper size is written whenever a Setup exists, even for the default paper.
                WritePaperSize(pageSetup, writer);
            }

            // Closes the object opened at the top. EndProperty follows EndObject, as in the nested
            // writers below.
            writer.EndObject();
            writer.EndProperty();
        }

        /// <summary>
        /// Parses a standalone JSON string. The reader starts before the first token, so
        /// ReadPageSetup sees depth 0 and stops at the matching top-level end of object.
        /// </summary>
        internal static void ReadFromJson(Worksheet3 sheet, string json)
        {
            Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new StringReader(json));
            ReadPageSetup(sheet, reader);
        }

        /// <summary>
        /// Rebuilds print settings from a print info object. Fresh PrintFlags, PageSetup,
        /// HeaderFooterText and PictureSettings replace the sheet's current ones before any token
        /// is read, because the nested readers fetch these objects from the sheet. ReadMargins
        /// instead writes into the existing HeaderFooter2, so margins absent from the JSON keep
        /// their earlier values. Values that need several keys, such as ranges, flat header text
        /// and flat images, are gathered in locals and applied after the loop.
        /// </summary>
        internal static void ReadPageSetup(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            // The reader must sit on the object's start token, or before it. The loop ends at the
            // end token at this same depth, so end tokens of nested objects do not stop it.
            int depth = reader.Depth;
            PrintFlags printFlags = new PrintFlags();
            PageSetup setup = new PageSetup();
            // Both fit values start at 0 and FitToPage starts off. Only a positive fitPagesTall or
            // fitPagesWide turns FitToPage back on, so JSON without them yields no fit-to-page
            // setting.
            setup.copies = 0;
            setup.pagesTall = 0;
            HeaderFooterText headerFooter = new HeaderFooterText();
            PictureSettings picture = new PictureSettings();
            // Cleared before reading so that a previous fit-to-page setting does not survive a
            // load whose JSON has no positive fit values.
            sheet.SheetData.PageSetupProperties.FitToPage = false;
            // Installed before the loop because the centering, showGridLine and header cases write
            // into these same objects, and the nested readers look them up through the sheet.
            sheet.PageSetup.Margins = printFlags;
            sheet.PageSetup.Setup = setup;
            sheet.PageSetup.HeaderFooter = headerFooter;
            sheet.PageSetup.Picture = picture;
            // Creates the shape group that every image path later fetches as ShapeGroups[0]. Image
            // shapes for all sections are added to this one group.
            picture.Format.ShapeGroups.Add(new VmlDrawing3() {DrawingKind = VmlDrawingKind.GraphicVmlDrawing});
            VmlDrawing3 drawing = picture.Format.ShapeGroups[0];
            // -1 marks a value that never appeared. The range checks after the loop test for it.
            int columnStart = -1;
            int columnEnd = -1;
            int rowStart = -1;
            int rowEnd = -1;
            int repeatColumnStart = -1;
            int repeatColumnEnd = -1;
            int repeatRowStart = -1;
            int repeatRowEnd = -1;
            // -1 keeps both header flags false when their keys are missing, since only 2 means
            // true.
            int showColumnHeader = -1;
            int showRowHeader = -1;
            // Flat header/footer text keys collect here, already prefixed with their section
            // marker. They are joined after the loop only if the nested pageHeaderFooter object
            // did not fill the normal section.
            string headerLeft = "";
            string headerCenter = "";
            string headerRight = "";
            string footerLeft = "";
            string footerCenter = "";
            string footerRight = "";
            // Images from the flat image keys, keyed by shape id (LH, CH, RH, LF, CF or RF).
            // Dictionary.Add throws ArgumentException if the same key is read twice.
            Dictionary<string, StreamEntry> Images = new Dictionary<string, StreamEntry>();

            while (reader.Read())
            {
                // Stops only at the end of this object; end tokens of deeper objects are passed
                // over.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                // Each recognized case first moves onto the value. It either calls Read and then
                // uses reader.Value, or calls a ReadAs method that advances and converts in one
                // step.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case BestFitRowsKey:
                            reader.Read();
                            // Convert.ToBoolean accepts the JSON boolean, and a JSON null converts
                            // to false.
                            setup.useFirstPageNumber = Convert.ToBoolean(reader.Value);
                            break;
                        case BestFitColumnsKey:
                            reader.Read();
                            setup.fitToPage = Convert.ToBoolean(reader.Value);
                            break;
                        case ColumnStartKey:
                            reader.Read();
                            // Convert.ToInt32 of a JSON null gives 0, not -1, so an explicit null
                            // counts as index 0 and passes the -1 checks below.
                            columnStart = Convert.ToInt32(reader.Value);
                            break;
                        case ColumnEndKey:
                            reader.Read();
                            columnEnd = Convert.ToInt32(reader.Value);
                            break;
                        case RowStartKey:
                            reader.Read();
                            rowStart = Convert.ToInt32(reader.Value);
                            break;
                        case RowEndKey:
                            reader.Read();
                            rowEnd = Convert.ToInt32(reader.Value);
                            break;
                        case RepeatColumnStartKey:
                            reader.Read();
                            // Repeat bounds are kept as raw indices here; they become a range with
                            // a count only after the loop.
                            repeatColumnStart = Convert.ToInt32(reader.Value);
                            break;
                        case RepeatColumnEndKey:
                            reader.Read();
                            repeatColumnEnd = Convert.ToInt32(reader.Value);
                            break;
                        case RepeatRowStartKey:
                            reader.Read();
                            repeatRowStart = Convert.ToInt32(reader.Value);
                            break;
                        case RepeatRowEndKey:
                            reader.Read();
                            repeatRowEnd = Convert.ToInt32(reader.Value);
                            break;
                        case ShowGridLineKey:
                            reader.Read();
                            // Restores the flag that the writer emitted as showGridLine.
                            printFlags.isHidden = Convert.ToBoolean(reader.Value);
                            break;
                        case ShowColumnHeaderKey:
                            reader.Read();
                            // Kept as a number until after the loop, where only 2 becomes true.
                            showColumnHeader = Convert.ToInt32(reader.Value);
                            break;
                        case ShowRowHeaderKey:
                            reader.Read();
                            showRowHeader = Convert.ToInt32(reader.Value);
                            break;
                        case ShowBorderKey:
                            // ReadAsBoolean returns a nullable bool. Casting it throws
                            // InvalidOperationException when the JSON value is null, and the same
                            // holds for ReadAsInt32 below.
                            setup.printGridlines = (bool)reader.ReadAsBoolean();
                            break;
                        case "qualityFactor":
                            setup.spacing = (int)reader.ReadAsInt32();
                            break;
                        case UseMaxKey:
                            reader.Read();
                            // Receives the useMax value; the writer emits it only as false.
                            setup.printHeadings = Convert.ToBoolean(reader.Value);
                            break;
                        case CenteringKey:
                            reader.Read();
                            // Unpacks the code written by the serializer. 0 or any other number
                            // leaves both flags at the fresh PrintFlags defaults.
                            int centering = Convert.ToInt32(reader.Value);
                            if (centering == 1)
                            {
                                printFlags.isDraft = true;
                                printFlags.isCentered = false;
                            }
                            else if (centering == 2)
                            {
                                printFlags.isDraft = false;
                                printFlags.isCentered = true;
                            }
                            else if (centering == 3)
                            {
                                printFlags.isDraft = true;
                                printFlags.isCentered = true;
                            }

                            break;
                        case FirstPageNumberKey:
                            reader.Read();
                            // Read as long so that values above int.MaxValue can be folded into
                            // the int range by subtracting 2^32. For example, 4294967295 becomes
                            // -1 and 3000000000 becomes -1294967296.
                            long firstPage = Convert.ToInt64(reader.Value);
                            if (firstPage <= int.MaxValue)
                            {
                                setup.pagesWide = (int)firstPage;
                            }
                            else
                            {
                                setup.pagesWide = (int)(firstPage - 4294967296L);
                            }

                            // Marks the value as present so that the writer emits firstPageNumber
                            // again.
                            setup.printErrors = true;
                            break;
                        case HeaderLeftKey:
                            // Non-empty text gets its section marker, so "Title" becomes
                            // "&LTitle". The six strings are joined in header and footer order
                            // after the loop.
                            headerLeft = reader.ReadAsString();
                            if (headerLeft != string.Empty)
                            {
                                headerLeft = "&L" + headerLeft;
                            }

                            break;
                        case HeaderCenterKey:
                            // The center part gets &C, which is the marker GetSectionText also
                            // falls back to for unmarked text.
                            headerCenter = reader.ReadAsString();
                            if (headerCenter != string.Empty)
                            {
                                headerCenter = "&C" + headerCenter;
                            }

                            break;
                        case HeaderRightKey:
                            // Right part of the flat header, prefixed with &R.
                            headerRight = reader.ReadAsString();
                            if (headerRight != string.Empty)
                            {
                                headerRight = "&R" + headerRight;
                            }

                            break;
                        case FooterLeftKey:
                            // The footer parts use the same markers as the header. They are joined
                            // into a separate string that becomes the normal footer.
                            footerLeft = reader.ReadAsString();
                            if (footerLeft != string.Empty)
                            {
                                footerLeft = "&L" + footerLeft;
                            }

                            break;
                        case FooterCenterKey:
                            footerCenter = reader.ReadAsString();
                            if (footerCenter != string.Empty)
                            {
                                footerCenter = "&C" + footerCenter;
                            }

                            break;
                        case FooterRightKey:
                            footerRight = reader.ReadAsString();
                            if (footerRight != string.Empty)
                            {
                                footerRight = "&R" + footerRight;
                            }

                            break;
                        // Moves onto the nested object's start token so that ReadPageHeaderFooter
                        // records its depth there. It fills the header/footer text and image
                        // shapes directly.
                        case PageHeaderFooterKey:
                            reader.Read();
                            ReadPageHeaderFooter(sheet, reader);
                            break;
                        case HeaderLeftImageKey:
                            // An image value is a data URI. The base64 payload is everything after
                            // the last comma and is decoded only if "base64" appears somewhere in
                            // the string; otherwise the value is dropped. The format is parsed
                            // from the whole string, and Convert.FromBase64String throws
                            // FormatException on a malformed payload.
                            string leftImage = reader.ReadAsString();
                            if (leftImage != string.Empty)
                            {
                                int index = leftImage.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && leftImage.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(Convert.FromBase64String(leftImage.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(leftImage);
                                    // LH becomes the shape id after the loop, and that id is how
                                    // WriteHeaderImages finds the left header image again.
                                    Images.Add("LH", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case HeaderCenterImageKey:
                            // Same data URI handling as the left header image, stored under CH.
                            string centerImage = reader.ReadAsString();
                            if (centerImage != string.Empty)
                            {
                                int index = centerImage.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && centerImage.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(Convert.FromBase64String(centerImage.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(centerImage);
                                    Images.Add("CH", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case HeaderRightImageKey:
                            // Same handling, stored under RH for the right header image.
                            string rightImage = reader.ReadAsString();
                            if (rightImage != string.Empty)
                            {
                                int index = rightImage.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && rightImage.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(Convert.FromBase64String(rightImage.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(rightImage);
                                    Images.Add("RH", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case FooterLeftImageKey:
                            // Footer images follow the same rule, stored under LF, CF and RF,
                            // which the footer writer matches.
                            string leftFooterImage = reader.ReadAsString();
                            if (leftFooterImage != string.Empty)
                            {
                                int index = leftFooterImage.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && leftFooterImage.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(
                                            Convert.FromBase64String(leftFooterImage.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(leftFooterImage);
                                    Images.Add("LF", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case FooterCenterImageKey:
                            // Center footer image, stored under CF.
                            string center = reader.ReadAsString();
                            if (center != string.Empty)
                            {
                                int index = center.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && center.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(Convert.FromBase64String(center.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(center);
                                    Images.Add("CF", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case FooterRightImageKey:
                            // Right footer image, stored under RF.
                            string rightFooterImage = reader.ReadAsString();
                            if (rightFooterImage != string.Empty)
                            {
                                int index = rightFooterImage.LastIndexOf(",", StringComparison.Ordinal);
                                if (index != -1 && rightFooterImage.Contains("base64"))
                                {
                                    MemoryStream imgStream =
                                        new MemoryStream(
                                            Convert.FromBase64String(rightFooterImage.Substring(index + 1)));
                                    ImageFileFormat imageSize = StyleWriter.ParseImageFormat(rightFooterImage);
                                    Images.Add("RF", new StreamEntry()
                                    {
                                        Stream = imgStream, Part = imageSize
                                    });
                                }
                            }

                            break;
                        case DifferentFirstPageKey:
                            // Each page-variation key is stored in the field the writer took it
                            // from. A null value throws when the nullable result is cast.
                            bool hft = (bool)reader.ReadAsBoolean();
                            headerFooter.isDifferentOddEven = hft;
                            break;
                        case DifferentOddAndEvenPagesKey:
                            bool css = (bool)reader.ReadAsBoolean();
                            headerFooter.isDifferentFirst = css;
                            break;
                        case MarginKey:
                            reader.Read();
                            // ReadMargins returns at once on a null value. Otherwise it reads the
                            // object into the sheet's existing margins.
                            ReadMargins(sheet, reader);
                            break;
                        case OrientationKey:
                            reader.Read();
                            // Undoes the writer's +1 offset, so JSON 2 becomes enum value 1.
                            int orientation = Convert.ToInt32(reader.Value) - 1;
                            setup.orientation = (PageOrientation2)orientation;
                            break;
                        case PageRangeKey:
                            // ReadAsString advances and reads in one step; a JSON null stores a
                            // null print area.
                            setup.printArea = reader.ReadAsString();
                            break;
                        case PageOrderKey:
                            reader.Read();
                            var pageOrder = Convert.ToInt32(reader.Value);
                            // The number is cast directly to PageOrder, matching the writer's
                            // plain cast.
                            setup.printOrder = (PageOrder)pageOrder;
                            break;
                        case BlackAndWhiteKey:
                            reader.Read();
                            setup.blackAndWhite = Convert.ToBoolean(reader.Value);
                            break;
                        case ZoomFactorKey:
                            reader.Read();
                            // Converted back to a percentage. The int cast truncates toward zero,
                            // so 0.755 gives 75.
                            double zoom = Convert.ToDouble(reader.Value) * PercentScale;
                            setup.scale = (int)zoom;
                            break;
                        case FitPagesTallKey:
                            reader.Read();
                            // Zero or negative values leave copies at 0 and do not turn FitToPage
                            // on.
                            int ftall = Convert.ToInt32(reader.Value);
                            if (ftall <= 0)
                            {
                                break;
                            }

                            setup.copies = ftall;
                            sheet.SheetData.PageSetupProperties.FitToPage = true;
                            break;
                        case FitPagesWideKey:
                            reader.Read();
                            // Same rule for pagesTall: only a positive value is stored and
                            // switches FitToPage on.
                            int ftwide = Convert.ToInt32(reader.Value);
                            if (ftwide <= 0)
                            {
                                break;
                            }

                            setup.pagesTall = ftwide;
                            sheet.SheetData.PageSetupProperties.FitToPage = true;
                            break;
                        case PaperSizeKey:
                            reader.Read();
                            // ReadPaperSize writes into sheet.PageSetup.Setup, which is the setup
                            // created above.
                            ReadPaperSize(sheet, reader);
                            break;
                    }
                }
            }

            // Inclusive bounds become counts, so rowStart 2 and rowEnd 5 give 4 rows. A missing
            // end (-1) makes the count zero or negative for any start of 0 or more, and the range
            // is then skipped.
            int rowRange = rowEnd - rowStart + 1;
            int columnRange = columnEnd - columnStart + 1;
            int rowRepeatRange = repeatRowEnd - repeatRowStart + 1;
            int columnRepeatRange = repeatColumnEnd - repeatColumnStart + 1;

            if (rowStart != -1 && rowRange > 0 && columnStart != -1 && columnRange > 0)
            {
                // An existing print area on the sheet wins; the cell-index keys only fill an empty
                // one.
                if (string.IsNullOrEmpty(sheet.CalculationOptions.PrintArea))
                {
                    sheet.CalculationOptions.PrintArea = new CellRange4(rowStart, columnStart, rowRange, columnRange).ToString();
                }
            }

            if (repeatRowStart != -1 && rowRepeatRange > 0)
            {
                // Title rows span every column, so the column count is int.MaxValue.
                // repeatRowStart 0 and repeatRowEnd 1 give rows 0 to 1 across the whole sheet.
                sheet.CalculationOptions.SetPrintTitleRows(new CellRange4(repeatRowStart, 0, rowRepeatRange, int.MaxValue).ToString(), true);
            }

            if (repeatColumnStart != -1 && columnRepeatRange > 0)
            {
                // Title columns span every row in the same way, with the row count set to
                // int.MaxValue.
                sheet.CalculationOptions.SetPrintTitleColumns(new CellRange4(0, repeatColumnStart, int.MaxValue, columnRepeatRange).ToString(), true);
            }

            // Only the value 2 means true, so a missing key (-1) or 1 gives false.
            printFlags.Gridlines = showRowHeader == 2;
            printFlags.Headings = showColumnHeader == 2;
            // The flat keys fill the normal header and footer only when the nested
            // pageHeaderFooter object left them empty. In this model leftHeader holds the whole
            // normal header string and centerHeader the whole normal footer. Even and first
            // sections live in rightHeader/leftFooter and centerFooter/rightFooter.
            if (string.IsNullOrEmpty(headerFooter.leftHeader) && string.IsNullOrEmpty(headerFooter.centerHeader))
            {
                // headerLeft "&LA" with headerRight "&RB" and no center gives "&LA&RB".
                headerFooter.leftHeader = headerLeft + headerCenter + headerRight;
                headerFooter.centerHeader = footerLeft + footerCenter + footerRight;
                if (headerFooter.leftHeader == string.Empty && headerFooter.centerHeader == string.Empty)
                {
                    // With no normal text at all, the sheet's header/footer object is dropped.
                    // This also drops any even or first section text and page-variation flags read
                    // into it earlier.
                    sheet.PageSetup.HeaderFooter = null;
                }

                // Flat-key images become shapes whose ids match what the unsuffixed header and
                // footer writers look for. They are added even when the text is empty and
                // HeaderFooter was just cleared.
                foreach (var dic in Images)
                {
                    VmlShape temporaryPicture = new VmlShape();
                    temporaryPicture.Id = dic.Key;
                    temporaryPicture.ImageStream = dic.Value.Stream;
                    temporaryPicture.ImageData.picture.Format = (ImageFileFormat)dic.Value.Part;
                    // Each image shape starts at zero left and top margin and is tagged as a
                    // graphic drawing, the kind the writers' GetShapes call filters on.
                    temporaryPicture.Style.MarginLeft.Value = 0;
                    temporaryPicture.Style.MarginTop.Value = 0;
                    temporaryPicture.ShapeKind = VmlDrawingKind.GraphicVmlDrawing;
                    drawing.Shapes.Add(temporaryPicture);
                }
            }
        }

        /// <summary>
        /// Returns the text of one section from an &amp;L/&amp;C/&amp;R string. It takes the last
        /// occurrence of the marker and reads up to the next &amp;L, &amp;C or &amp;R. For
        /// "&amp;LA&amp;CB&amp;RC" and "&amp;C" it finds the marker at index 3, starts at 5, stops
        /// at the '&amp;' at 6 and returns "B". Other codes such as &amp;P do not end a section.
        /// </summary>
        private static string GetSectionText(string marker, string text)
        {
            int start = 0;
            int end = 0;
            // The last occurrence wins, so "&LA&LB" with "&L" gives "B".
            int position = text.LastIndexOf(marker, StringComparison.Ordinal);
            if (position != -1)
            {
                start = position + marker.Length;
                end = text.Length;
                for (int i = start; i < text.Length; ++i)
                {
                    if (IsSectionMarker(text, i))
                    {
                        end = i;
                        break;
                    }
                }

                // A marker followed directly by another marker, or by the end of the text, gives
                // an empty section and falls through. An example is "&L&CB" with "&L".
                if (end > start)
                {
                    return text.Substring(start, end - start);
                }
            }

            // Text with neither &L nor &R is returned whole as the center part, so "Page" yields
            // center "Page". Text that has &L or &R but no &C gets an empty center.
            if (marker == "&C")
            {
                if (text.LastIndexOf("&L", StringComparison.Ordinal) == -1 &&
                    text.LastIndexOf("&R", StringComparison.Ordinal) == -1)
                {
                    return text;
                }
            }

            return string.Empty;
        }

        private static bool IsSectionMarker(string text, int index)
        {
            // The check index < Length - 1 keeps text[index + 1] in range, so a trailing '&' is
            // never treated as a marker.
            if (index < text.Length - 1 && text[index] == '&')
            {
                if (text[index + 1] == 'L' || text[index + 1] == 'C' || text[index + 1] == 'R')
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the picture as a data URI built from its stored bytes and format. The reader's
        /// image cases expect this form, with a base64 payload after the last comma.
        /// </summary>
        private static void WriteImage(string propertyName, VmlShape shape, JsonStreamWriter2 writer)
        {
            if (shape != null)
            {
                writer.WriteProperty(propertyName, StyleWriter.ToDataUri(shape.ImageData.picture.Bytes, shape.ImageData.picture.Format));
            }
        }

        /// <summary>
        /// Writes all six margins scaled by 100, so 0.75 becomes 75. ReadMarginValue divides them
        /// back.
        /// </summary>
        private static void WriteMargins(IPageSetup2 pageSetup, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName(MarginKey);
            writer.StartObject();
            writer.WriteProperty(MarginTopKey, pageSetup.HeaderFooter2.Top * PercentScale);
            writer.WriteProperty(MarginBottomKey, pageSetup.HeaderFooter2.Bottom * PercentScale);
            writer.WriteProperty(MarginLeftKey, pageSetup.HeaderFooter2.Left * PercentScale);
            writer.WriteProperty(MarginRightKey, pageSetup.HeaderFooter2.Right * PercentScale);
            writer.WriteProperty(MarginHeaderKey, pageSetup.HeaderFooter2.Header * PercentScale);
            writer.WriteProperty(MarginFooterKey, pageSetup.HeaderFooter2.Footer * PercentScale);
            writer.EndObject();
            writer.EndProperty();
        }

        private static void WritePaperSize(IPageSetup2 pageSetup, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName(PaperSizeKey);
            writer.StartObject();
            // A user-defined size writes its own width and height scaled by 100, with kind 0. The
            // reader maps kind 0 back to User.
            if (pageSetup.Setup.paper == PaperSize.User)
            {
                writer.WriteProperty(PaperWidthKey, pageSetup.Setup.width * PercentScale);
                writer.WriteProperty(PaperHeightKey, pageSetup.Setup.height * PercentScale);
                writer.WriteProperty(PaperKindKey, 0);
            }
            else
            {
                // Kinds above 118 are replaced by A4 on the model itself before writing, so this
                // write also changes the sheet's paper setting.
                if ((int)pageSetup.Setup.paper > 118)
                {
                    pageSetup.Setup.paper = PaperSize.A4;
                }

                // Standard sizes take their width and height from GetPaperSizeOf without scaling,
                // and kind carries the enum number that the reader uses to choose the paper.
                writer.WriteProperty(PaperWidthKey, pageSetup.GetPaperSizeOf(pageSetup.Setup.paper, true).Width);
                writer.WriteProperty(PaperHeightKey, pageSetup.GetPaperSizeOf(pageSetup.Setup.paper, true).Height);
                writer.WriteProperty(PaperKindKey, (int)pageSetup.Setup.paper);
            }

            writer.EndObject();
            writer.EndProperty();
        }

        /// <summary>
        /// Reads the margin object into the sheet's existing HeaderFooter2, so only keys present in
        /// the JSON change a margin. The caller has already moved onto the value; a JSON null ends
        /// here without consuming anything further.
        /// </summary>
        private static void ReadMargins(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return;
            }

            PageMargins margins = sheet.PageSetup.HeaderFooter2;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case MarginTopKey:
                            reader.Read();
                            // Each margin key is converted by ReadMarginValue, which treats null
                            // and empty string as 0.
                            margins.Top = ReadMarginValue(reader.Value);
                            break;
                        case MarginBottomKey:
                            reader.Read();
                            margins.Bottom = ReadMarginValue(reader.Value);
                            break;
                        case MarginLeftKey:
                            reader.Read();
                            margins.Left = ReadMarginValue(reader.Value);
                            break;
                        case MarginRightKey:
                            reader.Read();
                            margins.Right = ReadMarginValue(reader.Value);
                            break;
                        case MarginHeaderKey:
                            reader.Read();
                            margins.Header = ReadMarginValue(reader.Value);
                            break;
                        case MarginFooterKey:
                            reader.Read();
                            margins.Footer = ReadMarginValue(reader.Value);
                            break;
                    }
                }
            }
        }

        private static double ReadMarginValue(object value)
        {
            if (value == null || (value is string && string.IsNullOrEmpty(value as string)))
            {
                return 0;
            }

            return Convert.ToDouble(value) / PercentScale;
        }

        /// <summary>
        /// Reads the paper object into the setup that ReadPageSetup installed. Width and height are
        /// divided by 100 whatever the kind is.
        /// </summary>
        private static void ReadPaperSize(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            PageSetup setup = sheet.PageSetup.Setup;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case PaperWidthKey:
                            reader.Read();
                            setup.width = Convert.ToDouble(reader.Value) / PercentScale;
                            break;
                        case PaperHeightKey:
                            reader.Read();
                            setup.height = Convert.ToDouble(reader.Value) / PercentScale;
                            break;
                        case PaperKindKey:
                            reader.Read();
                            // A null kind leaves the paper as it was.
                            if (reader.Value == null)
                            {
                                break;
                            }

                            var kind = Convert.ToInt32(reader.Value);
                            // Kinds above 118 fall back to A4, 0 means a user-defined size, and
                            // any other value is cast directly to PaperSize.
                            if (kind > 118)
                            {
                                setup.paper = PaperSize.A4;
                            }
                            else
                            {
                                if (kind == 0)
                                {
                                    setup.paper = PaperSize.User;
                                    break;
                                }

                                setup.paper = (PaperSize)kind;
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the pageHeaderFooter object. The normal section is written when it has text, the
        /// odd section only when isDifferentFirst is set, and then even and first. Odd is built
        /// from the same fields as normal, so both carry identical text and unsuffixed images. If
        /// every section is empty, an empty object is still written.
        /// </summary>
        private static void WritePageHeaderFooter(IPageSetup2 pageSetup, JsonStreamWriter2 writer)
        {
            writer.WritePropertyName(PageHeaderFooterKey);
            writer.StartObject();
            WriteHeaderFooterSection(pageSetup, writer, NormalKey);
            if (pageSetup.HeaderFooter.isDifferentFirst)
            {
                WriteHeaderFooterSection(pageSetup, writer, OddKey);
            }

            WriteEvenHeaderFooter(pageSetup, writer);
            WriteFirstHeaderFooter(pageSetup, writer);
            writer.EndObject();
            writer.EndProperty();
        }

        /// <summary>
        /// Writes one section named sectionName from leftHeader (its header part) and centerHeader
        /// (its footer part). Nothing is written when both are empty. Otherwise each non-empty part
        /// becomes an object with left, center and right texts split out by GetSectionText, plus
        /// any unsuffixed images.
        /// </summary>
        private static void WriteHeaderFooterSection(IPageSetup2 pageSetup, JsonStreamWriter2 writer, string sectionName)
        {
            if (pageSetup.HeaderFooter != null)
            {
                if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.leftHeader) || !string.IsNullOrEmpty(pageSetup.HeaderFooter.centerHeader))
                {
                    writer.WritePropertyName(sectionName);
                    writer.StartObject();
                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.leftHeader))
                    {
                        writer.WritePropertyName(HeaderKey);
                        writer.StartObject();
                        // Empty parts are omitted. The reader rebuilds the string in key order,
                        // which here is left, center, right.
                        string headerLeft = GetSectionText("&L", pageSetup.HeaderFooter.leftHeader);
                        if (headerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, headerLeft);
                        }

                        string headerCenter = GetSectionText("&C", pageSetup.HeaderFooter.leftHeader);
                        if (headerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, headerCenter);
                        }

                        string headerRight = GetSectionText("&R", pageSetup.HeaderFooter.leftHeader);
                        if (headerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, headerRight);
                        }

                        // left/center/rightImage
                        WriteHeaderImages(pageSetup, writer);
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.centerHeader))
                    {
                        writer.WritePropertyName(FooterKey);
                        writer.StartObject();
                        string footerLeft = GetSectionText("&L", pageSetup.HeaderFooter.centerHeader);
                        if (footerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, footerLeft);
                        }

                        string footerCenter = GetSectionText("&C", pageSetup.HeaderFooter.centerHeader);
                        if (footerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, footerCenter);
                        }

                        string footerRight = GetSectionText("&R", pageSetup.HeaderFooter.centerHeader);
                        if (footerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, footerRight);
                        }

                        // Footer images use the LF, CF and RF ids without a suffix, the same ids
                        // the flat footer keys produce.
                        WriteFooterImages(pageSetup, writer);
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    writer.EndObject();
                    writer.EndProperty();
                }
            }
        }

        /// <summary>
        /// Same layout for even pages, taken from rightHeader and leftFooter, with images whose ids
        /// end in EVEN.
        /// </summary>
        private static void WriteEvenHeaderFooter(IPageSetup2 pageSetup, JsonStreamWriter2 writer)
        {
            if (pageSetup.HeaderFooter != null)
            {
                if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.rightHeader) || !string.IsNullOrEmpty(pageSetup.HeaderFooter.leftFooter))
                {
                    writer.WritePropertyName(EvenKey);
                    writer.StartObject();
                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.rightHeader))
                    {
                        writer.WritePropertyName(HeaderKey);
                        writer.StartObject();
                        string headerLeft = GetSectionText("&L", pageSetup.HeaderFooter.rightHeader);
                        if (headerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, headerLeft);
                        }

                        string headerCenter = GetSectionText("&C", pageSetup.HeaderFooter.rightHeader);
                        if (headerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, headerCenter);
                        }

                        string headerRight = GetSectionText("&R", pageSetup.HeaderFooter.rightHeader);
                        if (headerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, headerRight);
                        }

                        WriteHeaderImages(pageSetup, writer, "EVEN");
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.leftFooter))
                    {
                        writer.WritePropertyName(FooterKey);
                        writer.StartObject();
                        string footerLeft = GetSectionText("&L", pageSetup.HeaderFooter.leftFooter);
                        if (footerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, footerLeft);
                        }

                        string footerCenter = GetSectionText("&C", pageSetup.HeaderFooter.leftFooter);
                        if (footerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, footerCenter);
                        }

                        string footerRight = GetSectionText("&R", pageSetup.HeaderFooter.leftFooter);
                        if (footerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, footerRight);
                        }

                        WriteFooterImages(pageSetup, writer, "EVEN");
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    writer.EndObject();
                    writer.EndProperty();
                }
            }
        }

        /// <summary>
        /// Same layout for the first page, taken from centerFooter and rightFooter, with images
        /// whose ids end in FIRST.
        /// </summary>
        private static void WriteFirstHeaderFooter(IPageSetup2 pageSetup, JsonStreamWriter2 writer)
        {
            if (pageSetup.HeaderFooter != null)
            {
                if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.centerFooter) || !string.IsNullOrEmpty(pageSetup.HeaderFooter.rightFooter))
                {
                    writer.WritePropertyName(FirstKey);
                    writer.StartObject();
                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.centerFooter))
                    {
                        writer.WritePropertyName(HeaderKey);
                        writer.StartObject();
                        string headerLeft = GetSectionText("&L", pageSetup.HeaderFooter.centerFooter);
                        if (headerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, headerLeft);
                        }

                        string headerCenter = GetSectionText("&C", pageSetup.HeaderFooter.centerFooter);
                        if (headerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, headerCenter);
                        }

                        string headerRight = GetSectionText("&R", pageSetup.HeaderFooter.centerFooter);
                        if (headerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, headerRight);
                        }

                        WriteHeaderImages(pageSetup, writer, "FIRST");
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    if (!string.IsNullOrEmpty(pageSetup.HeaderFooter.rightFooter))
                    {
                        writer.WritePropertyName(FooterKey);
                        writer.StartObject();
                        string footerLeft = GetSectionText("&L", pageSetup.HeaderFooter.rightFooter);
                        if (footerLeft != string.Empty)
                        {
                            writer.WriteProperty(LeftKey, footerLeft);
                        }

                        string footerCenter = GetSectionText("&C", pageSetup.HeaderFooter.rightFooter);
                        if (footerCenter != string.Empty)
                        {
                            writer.WriteProperty(CenterKey, footerCenter);
                        }

                        string footerRight = GetSectionText("&R", pageSetup.HeaderFooter.rightFooter);
                        if (footerRight != string.Empty)
                        {
                            writer.WriteProperty(RightKey, footerRight);
                        }

                        WriteFooterImages(pageSetup, writer, "FIRST");
                        writer.EndObject();
                        writer.EndProperty();
                    }

                    writer.EndObject();
                    writer.EndProperty();
                }
            }
        }

        /// <summary>
        /// Writes the left, center and right header images for one section by scanning every
        /// graphic shape for the ids LH, CH and RH plus the suffix. A null suffix concatenates as
        /// nothing, which gives the plain ids used by the normal and odd sections.
        /// </summary>
        private static void WriteHeaderImages(IPageSetup2 pageSetup, JsonStreamWriter2 writer, string suffix = null)
        {
            if (pageSetup.Picture != null)
            {
                var vmlDrawingList = pageSetup.Picture.Format.GetShapes(VmlDrawingKind.GraphicVmlDrawing);
                foreach (var temporaryPicture in vmlDrawingList)
                {
                    if (temporaryPicture.Id.Equals("LH" + suffix))
                    {
                        WriteImage(LeftImageKey, temporaryPicture, writer);
                    }

                    if (temporaryPicture.Id.Equals("CH" + suffix))
                    {
                        WriteImage(CenterImageKey, temporaryPicture, writer);
                    }

                    if (temporaryPicture.Id.Equals("RH" + suffix))
                    {
                        WriteImage(RightImageKey, temporaryPicture, writer);
                    }
                }
            }
        }

        /// <summary>
        /// Footer counterpart of WriteHeaderImages, matching LF, CF and RF plus the suffix.
        /// </summary>
        private static void WriteFooterImages(IPageSetup2 pageSetup, JsonStreamWriter2 writer, string suffix = null)
        {
            if (pageSetup.Picture != null)
            {
                var vmlDrawingList = pageSetup.Picture.Format.GetShapes(VmlDrawingKind.GraphicVmlDrawing);
                foreach (var temporaryPicture in vmlDrawingList)
                {
                    if (temporaryPicture.Id.Equals("LF" + suffix))
                    {
                        WriteImage(LeftImageKey, temporaryPicture, writer);
                    }

                    if (temporaryPicture.Id.Equals("CF" + suffix))
                    {
                        WriteImage(CenterImageKey, temporaryPicture, writer);
                    }

                    if (temporaryPicture.Id.Equals("RF" + suffix))
                    {
                        WriteImage(RightImageKey, temporaryPicture, writer);
                    }
                }
            }
        }

        /// <summary>
        /// Sends each section object to its reader after moving onto its start token. Sections with
        /// unknown names are stepped over by the depth loop.
        /// </summary>
        private static void ReadPageHeaderFooter(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case NormalKey:
                            reader.Read();
                            ReadHeaderFooterSection(sheet, reader, NormalKey);
                            break;
                        case OddKey:
                            reader.Read();
                            ReadHeaderFooterSection(sheet, reader, OddKey);
                            break;
                        case EvenKey:
                            reader.Read();
                            ReadEvenHeaderFooter(sheet, reader);
                            break;
                        case FirstKey:
                            reader.Read();
                            ReadFirstHeaderFooter(sheet, reader);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a normal or odd section into leftHeader and centerHeader. Normal takes precedence
        /// whichever comes first in the JSON: odd is ignored when those fields are already filled,
        /// and normal removes any plain-id image shapes an earlier odd section added before storing
        /// its own. A section with no header or footer text stores nothing, and its images are
        /// dropped.
        /// </summary>
        private static void ReadHeaderFooterSection(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, string sectionName)
        {
            HeaderFooterText headerFooter = sheet.PageSetup.HeaderFooter;
            // Depends on the shape group created in ReadPageSetup, so this may only run within
            // that call.
            VmlDrawing3 drawing = sheet.PageSetup.Picture.Format.ShapeGroups[0];
            Dictionary<string, StreamEntry> Images = new Dictionary<string, StreamEntry>();
            string header = string.Empty;
            string footer = string.Empty;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case HeaderKey:
                            reader.Read();
                            // A null suffix makes ReadHeader store images under the plain ids LH,
                            // CH and RH.
                            header = ReadHeader(sheet, reader, null, ref Images);
                            break;
                        case FooterKey:
                            reader.Read();
                            footer = ReadFooter(sheet, reader, null, ref Images);
                            break;
                    }
                }
            }

            // Odd only fills an empty normal section. Any images it collected are discarded on
            // this return.
            if (sectionName.Equals(OddKey))
            {
                if (!string.IsNullOrEmpty(headerFooter.centerHeader) || !string.IsNullOrEmpty(headerFooter.leftHeader))
                {
                    return;
                }
            }

            if (sectionName.Equals(NormalKey))
            {
                if (!string.IsNullOrEmpty(header) || !string.IsNullOrEmpty(footer))
                {
                    // Walks backward so that RemoveAt does not shift shapes that have not been
                    // visited yet.
                    for (int index = drawing.Shapes.Count - 1; index > 0; --index)
                    {
                        VmlShape shape = drawing.Shapes[index];
                        if (shape.Id.Equals("LH") || shape.Id.Equals("CH") || shape.Id.Equals("RH") || shape.Id.Equals("LF") ||
                            shape.Id.Equals("CF") || shape.Id.Equals("RF"))
                        {
                            drawing.Shapes.RemoveAt(index);
                        }
                    }
                }
            }

            // header and footer are null when ReadHeader or ReadFooter found no text, so
            // IsNullOrEmpty covers both the missing and the empty case.
            if (string.IsNullOrEmpty(header) && string.IsNullOrEmpty(footer))
            {
                return;
            }

            headerFooter.leftHeader = header;
            headerFooter.centerHeader = footer;
            // Images are added only after the text is stored, with ids such as LH or CF that the
            // unsuffixed writers look for.
            foreach (var dic in Images)
            {
                VmlShape temporaryPicture = new VmlShape();
                temporaryPicture.Id = dic.Key;
                temporaryPicture.ImageStream = dic.Value.Stream;
                temporaryPicture.ImageData.picture.Format = (ImageFileFormat)dic.Value.Part;
                temporaryPicture.Style.MarginLeft.Value = 0;
                temporaryPicture.Style.MarginTop.Value = 0;
                temporaryPicture.ShapeKind = VmlDrawingKind.GraphicVmlDrawing;
                drawing.Shapes.Add(temporaryPicture);
            }
        }

        /// <summary>
        /// Reads the even section into rightHeader and leftFooter with no precondition. A part
        /// without text sets its field to null. Images get ids ending in EVEN.
        /// </summary>
        private static void ReadEvenHeaderFooter(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            HeaderFooterText headerFooter = sheet.PageSetup.HeaderFooter;
            VmlDrawing3 drawing = sheet.PageSetup.Picture.Format.ShapeGroups[0];
            Dictionary<string, StreamEntry> Images = new Dictionary<string, StreamEntry>();
            string header = string.Empty;
            string footer = string.Empty;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case HeaderKey:
                            reader.Read();
                            header = ReadHeader(sheet, reader, "EVEN", ref Images);
                            break;
                        case FooterKey:
                            reader.Read();
                            footer = ReadFooter(sheet, reader, "EVEN", ref Images);
                            break;
                    }
                }
            }

            // Assigned whether or not text was found, so a section object holding only images
            // still clears any earlier even text.
            headerFooter.rightHeader = header;
            headerFooter.leftFooter = footer;
            foreach (var dic in Images)
            {
                VmlShape temporaryPicture = new VmlShape();
                temporaryPicture.Id = dic.Key;
                temporaryPicture.ImageStream = dic.Value.Stream;
                temporaryPicture.ImageData.picture.Format = (ImageFileFormat)dic.Value.Part;
                temporaryPicture.Style.MarginLeft.Value = 0;
                temporaryPicture.Style.MarginTop.Value = 0;
                temporaryPicture.ShapeKind = VmlDrawingKind.GraphicVmlDrawing;
                drawing.Shapes.Add(temporaryPicture);
            }
        }

        /// <summary>
        /// First-page counterpart, reading into centerFooter and rightFooter, with image ids ending
        /// in FIRST.
        /// </summary>
        private static void ReadFirstHeaderFooter(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader)
        {
            HeaderFooterText headerFooter = sheet.PageSetup.HeaderFooter;
            VmlDrawing3 drawing = sheet.PageSetup.Picture.Format.ShapeGroups[0];
            Dictionary<string, StreamEntry> Images = new Dictionary<string, StreamEntry>();
            string header = string.Empty;
            string footer = string.Empty;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                    switch (propertyName)
                    {
                        case HeaderKey:
                            reader.Read();
                            header = ReadHeader(sheet, reader, "FIRST", ref Images);
                            break;
                        case FooterKey:
                            reader.Read();
                            footer = ReadFooter(sheet, reader, "FIRST", ref Images);
                            break;
                    }
                }
            }

            // Like the even section, both fields are assigned even when empty.
            headerFooter.centerFooter = header;
            headerFooter.rightFooter = footer;
            foreach (var dic in Images)
            {
                VmlShape temporaryPicture = new VmlShape();
                temporaryPicture.Id = dic.Key;
                temporaryPicture.ImageStream = dic.Value.Stream;
                temporaryPicture.ImageData.picture.Format = (ImageFileFormat)dic.Value.Part;
                temporaryPicture.Style.MarginLeft.Value = 0;
                temporaryPicture.Style.MarginTop.Value = 0;
                temporaryPicture.ShapeKind = VmlDrawingKind.GraphicVmlDrawing;
                drawing.Shapes.Add(temporaryPicture);
            }
        }

        /// <summary>
        /// Builds a header string by appending marker and text in the order the keys appear, so
        /// {"right":"B","left":"A"} gives "&amp;RB&amp;LA". Returns null when no non-empty text is
        /// read. Images are added to the caller's dictionary under LH, CH or RH plus the suffix,
        /// and a repeated key makes Dictionary.Add throw.
        /// </summary>
        private static string ReadHeader(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, string suffix, ref Dictionary<string, StreamEntry> Images)
        {
            int depth = reader.Depth;
            // Starts as null; += on a null string concatenates as empty, so the first part gives,
            // for example, "&LA".
            var header = default(string);
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                // Values are consumed by ReadAsString inside each case, so any token reaching here
                // that is not a property name belongs to an unrecognized key and is skipped.
                if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                var propertyName = reader.Value as string;
                switch (propertyName)
                {
                    case LeftKey:
                        string left = reader.ReadAsString();
                        if (left != string.Empty)
                        {
                            header += "&L" + left;
                        }

                        break;
                    case CenterKey:
                        string center = reader.ReadAsString();
                        if (center != string.Empty)
                        {
                            header += "&C" + center;
                        }

                        break;
                    case RightKey:
                        string right = reader.ReadAsString();
                        if (right != string.Empty)
                        {
                            header += "&R" + right;
                        }

                        break;
                    case LeftImageKey:
                        string leftImage = reader.ReadAsString();
                        if (leftImage != string.Empty)
                        {
                            // Same data URI rule as the flat image keys: the payload after the
                            // last comma is decoded only when "base64" appears.
                            int index = leftImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && leftImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(leftImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(leftImage);
                                Images.Add("LH" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                    case CenterImageKey:
                        string centerImage = reader.ReadAsString();
                        if (centerImage != string.Empty)
                        {
                            int index = centerImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && centerImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(centerImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(centerImage);
                                Images.Add("CH" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                    case RightImageKey:
                        string rightImage = reader.ReadAsString();
                        if (rightImage != string.Empty)
                        {
                            int index = rightImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && rightImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(rightImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(rightImage);
                                Images.Add("RH" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                }
            }

            return header;
        }
        
        /// <summary>
        /// Footer counterpart of ReadHeader, producing &amp;L/&amp;C/&amp;R text and image ids LF,
        /// CF or RF plus the suffix.
        /// </summary>
        private static string ReadFooter(Worksheet3 sheet, Newtonsoft.Json.JsonTextReader reader, string suffix, ref Dictionary<string, StreamEntry> Images)
        {
            int depth = reader.Depth;
            var footer = default(string);
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth == reader.Depth)
                {
                    break;
                }

                if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                {
                    continue;
                }

                var propertyName = reader.Value as string;
                switch (propertyName)
                {
                    case LeftKey:
                        string left = reader.ReadAsString();
                        if (left != string.Empty)
                        {
                            footer += "&L" + left;
                        }

                        break;
                    case CenterKey:
                        string center = reader.ReadAsString();
                        if (center != string.Empty)
                        {
                            footer += "&C" + center;
                        }

                        break;
                    case RightKey:
                        string right = reader.ReadAsString();
                        if (right != string.Empty)
                        {
                            footer += "&R" + right;
                        }

                        break;
                    case LeftImageKey:
                        string leftImage = reader.ReadAsString();
                        if (leftImage != string.Empty)
                        {
                            // The payload after the last comma is decoded only when "base64"
                            // appears; the format comes from the whole URI.
                            int index = leftImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && leftImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(leftImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(leftImage);
                                Images.Add("LF" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                    case CenterImageKey:
                        string centerImage = reader.ReadAsString();
                        if (centerImage != string.Empty)
                        {
                            int index = centerImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && centerImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(centerImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(centerImage);
                                Images.Add("CF" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                    case RightImageKey:
                        string rightImage = reader.ReadAsString();
                        if (rightImage != string.Empty)
                        {
                            int index = rightImage.LastIndexOf(",", StringComparison.Ordinal);
                            if (index != -1 && rightImage.Contains("base64"))
                            {
                                MemoryStream imgStream =
                                    new MemoryStream(Convert.FromBase64String(rightImage.Substring(index + 1)));
                                ImageFileFormat imageSize = StyleWriter.ParseImageFormat(rightImage);
                                Images.Add("RF" + suffix, new StreamEntry()
                                {
                                    Stream = imgStream, Part = imageSize
                                });
                            }
                        }

                        break;
                }
            }

            // Returns null when no footer text was read, which the section readers treat like an
            // empty footer.
            return footer;
        }
    }
}

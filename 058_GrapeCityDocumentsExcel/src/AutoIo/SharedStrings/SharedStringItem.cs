/*
 * Holds one shared string as plain text, an optional phonetic string and a tree of RichTextRun
 * objects, and turns that tree into the library's rich text runs. BuildRuns hands the runs to
 * ConvertRuns, which converts each run with ConvertRun; ConvertRun builds the font through
 * ConvertFormat and recurses into ConvertRuns for the children. The conversion only reads the
 * stored runs, so BuildRuns can be called more than once and returns a new list each time.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using ExcelRichTextRun = GrapeCity.Documents.Excel.RichTextRun;
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class SharedStringItem
    {
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
        public string Phonetic
        {
            get
            {
                return phonetic;
            }
            set
            {
                phonetic = value;
            }
        }
        public System.Collections.Generic.IReadOnlyList<RichTextRun> Runs
        {
            get
            {
                return runs;
            }
            set
            {
                runs = value;
            }
        }
        public System.Collections.Generic.List<ExcelRichTextRun> BuildRuns()
        {
            return ConvertRuns(Runs);
        }
        private static List<ExcelRichTextRun> ConvertRuns(IReadOnlyList<RichTextRun> runs)
        {
            List<ExcelRichTextRun> list = new List<ExcelRichTextRun>();
            // A null run list yields an empty list, not null, so callers and the recursive
            // Children conversion can use the result directly.
            if (runs == null)
            {
                return list;
            }

            foreach (RichTextRun item in runs)
            {
                ExcelRichTextRun converted = ConvertRun(item);
                if (converted != null)
                {
                    list.Add(converted);
                }
            }

            return list;
        }
        private static ExcelRichTextRun ConvertRun(RichTextRun run)
        {
            // A null run still produces an empty run object, so it keeps its place in the output
            // list.
            if (run == null)
            {
                return new ExcelRichTextRun();
            }

            // Text falls back to an empty string when null; Size and Index are copied as nullable
            // values, and children are converted recursively.
            return new ExcelRichTextRun
            {
                Text = run.Text ?? string.Empty,
                Font = ConvertFormat(run.Properties),
                FontSize = run.Size,
                ColorIndex = run.Index,
                Children = ConvertRuns(run.Children)
            };
        }
        private static FontStyle2 ConvertFormat(RunFormat format)
        {
            FontStyle2 font = new FontStyle2();
            // Without a format the run gets a default font, with no flags added here.
            if (format == null)
            {
                return font;
            }

            if (format.FontColor != null)
            {
                font.Color = StyleWriter.ParseColorInfo(format.FontColor);
                font.Color.SetAllFeatures();
                font.Flags |= FontParts.Color;
            }

            if (format.FontName != null)
            {
                StyleWriter.ParseFontShorthand(ref font, format.FontName);
            }

            if (format.FontScheme != null)
            {
                StyleWriter.ApplyThemeFont(ref font, format.FontScheme);
            }

            if (format.FontSize.HasValue)
            {
                font.VertAlign = (ScriptPosition)((int)format.FontSize.Value);
                font.Flags |= FontParts.VertAlign;
            }

            if (format.Charset.HasValue)
            {
                StyleWriter.ApplyUnderlineFlags(font, format.Charset.Value);
            }

            if (format.FontFamily.HasValue)
            {
                font.Family = format.FontFamily.Value;
                font.Flags |= FontParts.Family;
            }

            // A present OnOff is resolved with IsEnabled, so an integer 0 gives false and any
            // other integer gives true before the boolean is consulted.
            if (format.Outline != null)
            {
                font.Outline = format.Outline.IsEnabled();
                font.Flags |= FontParts.Outline;
            }

            if (format.Shadow != null)
            {
                font.Shadow = format.Shadow.IsEnabled();
                font.Flags |= FontParts.Shadow;
            }

            return font;
        }

        private string text;

        private string phonetic;

        private System.Collections.Generic.IReadOnlyList<RichTextRun> runs;
    }
}

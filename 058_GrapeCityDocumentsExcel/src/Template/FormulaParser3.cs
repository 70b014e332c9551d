/*
 * Parses a template cell's option list into a list of Command objects; the list is a
 * parenthesised, comma-separated series of KEY=VALUE pairs. Parse tokenizes the formula with
 * FormulaTokenizer, keeps the characters, the tokens and a cursor in fields, and hands off to
 * ParseOptions, which calls ParseOption once per pair. ParseOption builds and normalizes the key,
 * then dispatches to one ParseX method per key. Each ParseX reads its value from the current token
 * and leaves the cursor on the token after it, which ParseOptions expects to be a comma or the
 * closing parenthesis. Any unexpected token raises InvalidFormulaException carrying the whole
 * formula text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel.Template
{
    class FormulaParser3
    {
        /// <summary>
        /// Characters of the formula being parsed; token Start and Length values index into this
        /// array, and GetNameText and the value parsers slice text out of it.
        /// </summary>
        char[] formula;
        /// <summary>
        /// Context passed to Parse and to the tokenizer; its Options is the format provider for
        /// numeric values in DEFAULTVALUE and COUNTPERPAGE.
        /// </summary>
        ParseContext2 parseContext;
        /// <summary>
        /// Shared sentinel returned whenever a lookup runs past the token array, so reads past the
        /// end see an Eof token instead of throwing.
        /// </summary>
        private readonly FormulaToken eofToken = new FormulaToken(TemplateTokenKind.Eof, 0, 0, 0);
        private readonly FormulaTokenizer tokenizer = new FormulaTokenizer();
        private FormulaToken[] tokens;
        /// <summary>
        /// Index of the current token; NextToken and Advance move it forward with no bound check,
        /// and only CurrentToken and PeekToken guard against running past the end.
        /// </summary>
        private int position;

        /// <summary>
        /// Every call overwrites formula, parseContext, tokens and position, so an instance holds
        /// the state of one parse at a time. A null result from the tokenizer is reported as an
        /// invalid formula.
        /// </summary>
        public IList<Command> Parse(string s, ParseContext2 context)
        {
            formula = s.ToCharArray();
            parseContext = context;
            var t = tokenizer.Tokenize(formula, context);
            if (t == null)
            {
                throw new InvalidFormulaException(s);
            }
            tokens = t.ToArray();
            position = 0;
            return ParseOptions();
        }

        /// <summary>
        /// Expects the cursor on '(' and returns one entry per option, in source order, and an
        /// entry may be null. After each option the current token must be a comma, meaning another
        /// option follows, or ')' to end the list. Reaching Eof or any other token throws, so an
        /// unclosed list fails. Tokens after the closing parenthesis are not examined.
        /// </summary>
        private IList<Command> ParseOptions()
        {
            var t = CurrentToken();
            if(t.Type != TemplateTokenKind.LeftParenthesis)
            {
                throw new InvalidFormulaException(new String(formula));
            }

            Advance();

            var s = new List<Command>();
            // The first option is read unconditionally, so '()' fails inside ParseOption because
            // ')' is not a Name.
            s.Add(ParseOption());

            t = CurrentToken();
            while (t.Type != TemplateTokenKind.RightParenthesis)
            {
                if (t.Type != TemplateTokenKind.Comma)
                {
                    throw new InvalidFormulaException(new String(formula));
                }
                Advance();

                s.Add(ParseOption());

                t = CurrentToken();
            }

            return s;
        }

        /// <summary>
        /// Reads a dotted key made of Name and Dot tokens, upper-cased and concatenated. For
        /// example img.w gives IMG.W, which NormalizeKey maps to IMAGE.WIDTH. The key must be known
        /// and followed by '='. When a ParseX method is called, the cursor sits on the first value
        /// token.
        /// </summary>
        private Command ParseOption()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new String(formula));
            }

            var s = new StringBuilder();
            while (true)
            {
                if (t.Type == TemplateTokenKind.Name)
                {
                    s.Append(GetNameText(t, false).ToUpper());
                }
                else if (t.Type == TemplateTokenKind.Dot)
                {
                    s.Append(".");
                }
                else
                {
                    break;
                }
                t = NextToken();
            }
            string str = s.ToString();
            var key = NormalizeKey(str);
            if(key == null)
            {
                throw new InvalidFormulaException(new String(formula));
            }
            if(t.Type != TemplateTokenKind.EqualTo)
            {
                throw new InvalidFormulaException(new String(formula));
            }

            t = NextToken();
            // An empty value such as CP= returns null with the cursor left on the delimiter, so
            // the option list gets a null entry rather than an error.
            if(t.Type == TemplateTokenKind.Comma || t.Type == TemplateTokenKind.RightParenthesis)
            {
                return null;
            }

            // Keys are compared against the canonical names from NormalizeKey, so abbreviations
            // need no branches of their own.
            if(key == "CONTEXT")
            {
                return ParseContext();
            }
            else if (key == "RANGE")
            {
                return ParseRange();
            }
            else if (key == "EXPANSION")
            {
                return ParseExpansion();
            }
            else if (key == "GROUP")
            {
                return ParseGroup();
            }
            else if (key == "SORT")
            {
                return ParseSort();
            }
            else if(key == "FILLMODE")
            {
                return ParseFillMode();
            }
            else if (key == "FILLRANGE")
            {
                return ParseFillRange();
            }
            else if (key == "DEFAULTVALUE")
            {
                return ParseDefaultValue();
            }
            else if (key == "COUNTPERPAGE")
            {
                return ParseCountPerPage();
            }
            else if (key == "REPEATTYPE")
            {
                return ParseRepeatType();
            }
            else if (key == "NOREPEATACTION")
            {
                return ParseNoRepeatAction();
            }
            else if(key == "REPEATWITHGROUP")
            {
                return ParseRepeatWithGroup();
            }
            else if (key == "REPEATOUTPUT")
            {
                return ParseRepeatOutput();
            }
            else if (key == "KEEPTOGETHER")
            {
                return ParseKeepTogether();
            }
            else if (key == "ATTACHTO")
            {
                return ParseAttachTo();
            }
            else if (key == "PAGEBREAK")
            {
                return ParsePageBreak();
            }
            else if (key == "IMAGE")
            {
                return ParseImage();
            }
            else if (key == "IMAGE.WIDTH")
            {
                return ParseImageWidth();
            }
            else if (key == "IMAGE.HEIGHT")
            {
                return ParseImageHeight();
            }
            else if (key == "IMAGE.KEEPASPECT")
            {
                return ParseImageKeepAspect();
            }
            else if (key == "FORM")
            {
                return ParseForm();
            }
            // Reached for a key that NormalizeKey accepts but no branch above lists, such as
            // PAGECOUNT.
            return null;
        }

        /// <summary>
        /// Maps a key and its short aliases to one canonical upper-case name, or returns null when
        /// the key is unknown; the input must already be upper-cased, as ParseOption does. DV and
        /// DEF both map to DEFAULTVALUE. IMAGE or IMG combines with either the full or the short
        /// sub-key, so IMG.KA and IMAGE.KEEPASPECT both match.
        /// </summary>
        private string NormalizeKey(String s)
        {
            if(s == "C" || s == "CONTEXT")
            {
                return "CONTEXT";
            }
            else if (s == "R" || s == "RANGE")
            {
                return "RANGE";
            }
            else if (s == "E" || s == "EXPANSION")
            {
                return "EXPANSION";
            }
            else if (s == "G" || s == "GROUP")
            {
                return "GROUP";
            }
            else if (s == "S" || s == "SORT")
            {
                return "SORT";
            }
            else if (s == "PC" || s == "PAGECOUNT")
            {
                return "PAGECOUNT";
            }
            else if (s == "FM" || s == "FILLMODE")
            {
                return "FILLMODE";
            }
            else if (s == "FR" || s == "FILLRANGE")
            {
                return "FILLRANGE";
            }
            else if (s == "DV" || s == "DEF" || s == "DEFAULTVALUE")
            {
                return "DEFAULTVALUE";
            }
            else if (s == "COUNTPERPAGE" || s == "CP")
            {
                return "COUNTPERPAGE";
            }
            else if (s == "REPEATTYPE" || s == "RT")
            {
                return "REPEATTYPE";
            }
            else if (s == "NOREPEATACTION" || s == "NRA")
            {
                return "NOREPEATACTION";
            }
            else if (s == "REPEATWITHGROUP" || s == "RWG")
            {
                return "REPEATWITHGROUP";
            }
            else if (s == "REPEATOUTPUT" || s == "KEEPTOGETHER" || s == "ATTACHTO")
            {
                return s;
            }
            else if (s == "PAGEBREAK" || s == "PB")
            {
                return "PAGEBREAK";
            }
            else if (s == "IMAGE" || s == "IMG")
            {
                return "IMAGE";
            }
            else if (s == "IMAGE.WIDTH" || s == "IMAGE.W"
                || s == "IMG.WIDTH" || s == "IMG.W")
            {
                return "IMAGE.WIDTH";
            }
            else if (s == "IMAGE.HEIGHT" || s == "IMAGE.H" ||
                s == "IMG.HEIGHT" || s == "IMG.H")
            {
                return "IMAGE.HEIGHT";
            }
            else if (s == "IMAGE.KEEPASPECT" || s == "IMAGE.KA" ||
                s == "IMG.KEEPASPECT" || s == "IMG.KA")
            {
                return "IMAGE.KEEPASPECT";
            }
            else if (s == "FRM" || s == "FORM")
            {
                return "FORM";
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Reads one or two context items separated by '*'. Each item is either a single-cell
        /// reference or a dotted name, upper-cased and collected until '*', ')' or ','. A name of
        /// NONE leaves that slot unset, and a range reference is rejected. For A1*Customer.Name,
        /// First is the reference A1 and Second is CUSTOMER.NAME.
        /// </summary>
        private Command ParseContext()
        {
            var t = CurrentToken();
            var s = new PairItem();
            if(t.Type == TemplateTokenKind.Name)
            {
                var sb = new StringBuilder();
                // Any token other than Name or Dot inside the name throws, Eof included, so the
                // loop cannot run past the end.
                while (t.Type != TemplateTokenKind.Mul && t.Type != TemplateTokenKind.RightParenthesis && t.Type != TemplateTokenKind.Comma)
                {
                    if(t.Type == TemplateTokenKind.Name)
                    {
                        sb.Append(GetNameText(t, false).ToUpper());
                    }
                    else if(t.Type == TemplateTokenKind.Dot)
                    {
                        sb.Append(".");
                    }
                    else
                    {
                        throw new InvalidFormulaException(new string(formula));
                    }
                    Advance();
                    t = CurrentToken();
                }
                string name = sb.ToString();
                if (name != "NONE")
                {
                    s.First = name;
                }
            }
            else if(t.Type == TemplateTokenKind.Reference)
            {
                var r = ParseReference(t);
                if (r.IsRange)
                {
                    throw new InvalidFormulaException(new string(formula));
                }

                // ParseReference has already moved the cursor past the reference, so the following
                // token is re-read to look for '*'.
                t = CurrentToken();
                s.First = r;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));
            }

            if (t.Type == TemplateTokenKind.Mul)
            {
                Advance();

                t = CurrentToken();
                if(t.Type == TemplateTokenKind.Name)
                {
                    var sb = new StringBuilder();
                    while (t.Type != TemplateTokenKind.Mul && t.Type != TemplateTokenKind.RightParenthesis && t.Type != TemplateTokenKind.Comma)
                    {
                        if (t.Type == TemplateTokenKind.Name)
                        {
                            sb.Append(GetNameText(t, false).ToUpper());
                        }
                        else if (t.Type == TemplateTokenKind.Dot)
                        {
                            sb.Append(".");
                        }
                        else
                        {
                            throw new InvalidFormulaException(new string(formula));
                        }
                        Advance();
                        t = CurrentToken();
                    }
                    var name = sb.ToString();
                    if (name != "NONE")
                    {
                        s.Second = name;
                    }
                }
                else if(t.Type == TemplateTokenKind.Reference)
                {
                    var r = ParseReference(t);
                    if (r.IsRange)
                    {
                        throw new InvalidFormulaException(new string(formula));
                    }

                    s.Second = r;
                }
                else
                {
                    throw new InvalidFormulaException(new string(formula));
                }
            }
            return s;
        }

        /// <summary>
        /// The value must be a reference token. ParseReference accepts a single cell, a whole-row
        /// or whole-column span, or two cells joined by ':', and leaves the cursor after what it
        /// read.
        /// </summary>
        private Command ParseRange()
        {
            var t = CurrentToken();
            if(t.Type == TemplateTokenKind.Reference)
            {

                var r = ParseReference(t);
                return new TargetItem { Target = r };
            }
            throw new InvalidFormulaException(new string(formula));
        }

        /// <summary>
        /// Accepts ASC/ASCENDING, DESC/DESCENDING or N/NONE in any letter case, stores the order in
        /// Scope and advances past the word.
        /// </summary>
        private Command ParseSort()
        {
            var t = CurrentToken();
            if(t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new ItemListValue();
            if(str == "ASC" || str == "ASCENDING")
            {
                n.Scope = SortOrder3.Asc;
            }
            else if(str == "DESC" || str == "DESCENDING")
            {
                n.Scope = SortOrder3.Desc;
            }
            else if(str == "N" || str == "NONE")
            {
                n.Scope = SortOrder3.None;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));

            }
            Advance();
            return n;
        }

        /// <summary>
        /// Same pattern as ParseSort: one Name token from a fixed word list (V, H, N or their long
        /// forms) becomes the item's Kind.
        /// </summary>
        private Command ParseExpansion()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new FillItem();
            if (str == "V" || str == "VERTICAL")
            {
                n.Kind = Direction2.V;
            }
            else if (str == "H" || str == "HORIZONTAL")
            {
                n.Kind = Direction2.H;
            }
            else if (str == "N" || str == "NONE")
            {
                n.Kind = Direction2.None;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));

            }
            Advance();
            return n;
        }

        /// <summary>
        /// Accepts the group modes N, R, L and M or their long forms; the word is upper-cased
        /// first, so case does not matter.
        /// </summary>
        private Command ParseGroup()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new AlignmentItem();
            if (str == "N" || str == "NORMAL")
            {
                n.Alignment = DataRegionType.Normal;
            }
            else if (str == "R" || str == "REPEAT")
            {
                n.Alignment = DataRegionType.Repeat;
            }
            else if (str == "L" || str == "LIST")
            {
                n.Alignment = DataRegionType.List;
            }
            else if (str == "M" || str == "MERGE")
            {
                n.Alignment = DataRegionType.Merge;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));

            }
            Advance();
            return n;
        }

        /// <summary>
        /// Each word is compared whole, so OF never matches the O branch.
        /// </summary>
        private Command ParseFillMode()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new OrientationItem();
            if (str == "O" || str == "OVERWRITE")
            {
                n.Orientation = PasteMode.Overwrite;
            }
            else if (str == "OF" || str == "OVERWRITEWITHFORMAT")
            {
                n.Orientation = PasteMode.OverwriteWithFormat;
            }
            else if (str == "I" || str == "INSERT")
            {
                n.Orientation = PasteMode.Insert;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));

            }
            Advance();
            return n;
        }

        /// <summary>
        /// The value must be a reference and is stored as the item's Source.
        /// </summary>
        private Command ParseFillRange()
        {
            var t = CurrentToken();
            if (t.Type == TemplateTokenKind.Reference)
            {
                var r = ParseReference(t);
                return new SourceItem { Source = r };
            }
            throw new InvalidFormulaException(new string(formula));
        }

        /// <summary>
        /// Takes a single literal: a number parsed with the context's format provider, quoted text,
        /// a logical value, or an error value whose code is carried in the token's Subtype.
        /// </summary>
        private Command ParseDefaultValue()
        {
            var n = new ValueItem();
            var t = CurrentToken();
            if(t.Type == TemplateTokenKind.Number)
            {
                string str = new String(formula, t.Start, t.Length);
                n.Value = Double.Parse(str, parseContext.Options);
            }
            else if (t.Type == TemplateTokenKind.Text)
            {
                // Drops the surrounding quotes and turns each doubled quote into one, so the token
                // "a""b" gives a"b.
                string str = new String(formula, t.Start + 1, t.Length - 2);
                str = str.Replace("\"\"", "\"");
                n.Value = str;
            }
            else if (t.Type == TemplateTokenKind.Logical)
            {
                n.Value = t.Subtype != 0;
            }
            else if (t.Type == TemplateTokenKind.Error)
            {
                n.Value = (CalcError)t.Subtype;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));
            }
            Advance();
            return n;
        }

        /// <summary>
        /// A number is parsed as an int with the context's format provider; '*' is stored as -1.
        /// </summary>
        private Command ParseCountPerPage()
        {
            var n = new IndexItem();
            var t = CurrentToken();
            if (t.Type == TemplateTokenKind.Number)
            {
                string str = new String(formula, t.Start, t.Length);
                n.Index = int.Parse(str, parseContext.Options);
                Advance();
                return n;
            }
            else if (t.Type == TemplateTokenKind.Mul)
            {
                n.Index = -1;
                Advance();
                return n;
            }
            throw new InvalidFormulaException(new string(formula));
        }

        /// <summary>
        /// Only the full words PERPAGE, FIRSTPAGE and LASTPAGE are accepted; there are no short
        /// forms.
        /// </summary>
        private Command ParseRepeatType()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new String(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new PositionItem();
            if (str == "PERPAGE")
            {
                n.Position = RepeatType.PerPage;
            }
            else if (str == "FIRSTPAGE")
            {
                n.Position = RepeatType.FirstPage;
            }
            else if (str == "LASTPAGE")
            {
                n.Position = RepeatType.LastPage;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));
            }
            Advance();
            return n;
        }

        /// <summary>
        /// Both sides are upper-cased before comparing, so clearcells or DELETEROWS also match.
        /// </summary>
        private Command ParseNoRepeatAction()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new String(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new DimensionItem();
            if (str == "ClearCells".ToUpper())
            {
                n.Dimension = NoRepeatAction.ClearCells;
            }
            else if (str == "DeleteRows".ToUpper())
            {
                n.Dimension = NoRepeatAction.DeleteRows;
            }
            else if (str == "DeleteColumns".ToUpper())
            {
                n.Dimension = NoRepeatAction.DeleteColumns;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));
            }
            Advance();
            return n;
        }

        /// <summary>
        /// The value must be a reference and is stored as the item's Owner.
        /// </summary>
        private Command ParseRepeatWithGroup()
        {
            var t = CurrentToken();
            if (t.Type == TemplateTokenKind.Reference)
            {
                var r = ParseReference(t);
                return new OwnerItem { Owner = r };
            }

            throw new InvalidFormulaException(new string(formula));
        }

        /// <summary>
        /// Requires a logical literal; a nonzero Subtype is read as true.
        /// </summary>
        private Command ParseRepeatOutput()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Logical)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var n = new EnabledItem();
            n.IsEnabled = t.Subtype != 0;
            Advance();
            return n;
        }

        /// <summary>
        /// Accepts Horizontal, Vertical, Both or None, compared after upper-casing.
        /// </summary>
        private Command ParseKeepTogether()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Name)
            {
                throw new InvalidFormulaException(new String(formula));
            }
            var str = GetNameText(t, false).ToUpper();
            var n = new SizeModeItem();
            if (str == "Horizontal".ToUpper())
            {
                n.Mode = KeepTogetherMode.Horizontal;
            }
            else if (str == "Vertical".ToUpper())
            {
                n.Mode = KeepTogetherMode.Vertical;
            }
            else if (str == "Both".ToUpper())
            {
                n.Mode = KeepTogetherMode.Both;
            }
            else if (str == "None".ToUpper())
            {
                n.Mode = KeepTogetherMode.None;
            }
            else
            {
                throw new InvalidFormulaException(new string(formula));
            }
            Advance();
            return n;
        }

        /// <summary>
        /// The value must be a reference and is stored as the item's Parent.
        /// </summary>
        private Command ParseAttachTo()
        {
            var t = CurrentToken();
            if (t.Type == TemplateTokenKind.Reference)
            {
                var r = ParseReference(t);
                return new ParentItem { Parent = r };
            }
            throw new InvalidFormulaException(new string(formula));
        }

        /// <summary>
        /// A true value produces an EmptyItem marker. A false value produces null, which lands in
        /// the option list the same way an omitted value does.
        /// </summary>
        private Command ParsePageBreak()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Logical)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            EmptyItem n = null;
            if (t.Subtype != 0)
            {
                n = new EmptyItem();
            }

            Advance();
            return n;
        }

        /// <summary>
        /// Requires a logical literal; a nonzero Subtype sets IsLocked.
        /// </summary>
        private Command ParseImage()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Logical)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var n = new LockedItem();
            n.IsLocked = t.Subtype != 0;
            Advance();
            return n;
        }

        /// <summary>
        /// Reads a NumberName token such as 12px or 9pt, in any case. With PX the leading number
        /// goes through FormulaUtil.PointsToPixels(px, -1); with PT it is used as is. A unit at
        /// index 0, a number that does not parse, or no known unit leaves the width at 0 without
        /// throwing. For 10PX, IndexOf returns 2 and "10" is parsed.
        /// </summary>
        private Command ParseImageWidth()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.NumberName)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var n = new WidthItem();
            double d = 0;
            var str = new String(formula, t.Start, t.Length).ToUpper();

            int i = str.IndexOf("PX", StringComparison.Ordinal);
            if (i > 0)
            {
                double px;
                if (double.TryParse(str.Substring(0, i), System.Globalization.NumberStyles
                    .Float, InvariantFormats.e, out px))
                {
                    d = FormulaUtil.PointsToPixels(px, -1);
                }
            }
            else
            {
                i = str.IndexOf("PT", StringComparison.Ordinal);
                if (i > 0)
                {
                    double pt;
                    if (double.TryParse(str.Substring(0, i), System.Globalization
                        .NumberStyles.Float, InvariantFormats.e, out pt))
                    {
                        d = pt;
                    }
                }
            }
            n.Width = d;

            Advance();
            return n;
        }

        /// <summary>
        /// Mirrors ParseImageWidth, unit handling included, but fills Height.
        /// </summary>
        private Command ParseImageHeight()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.NumberName)
            {
                throw new InvalidFormulaException(new String(formula));
            }
            var n = new HeightItem();
            double d = 0;
            var str = new String(formula, t.Start, t.Length).ToUpper();

            int i = str.IndexOf("PX", StringComparison.Ordinal);
            if (i > 0)
            {
                double px;
                if (double.TryParse(str.Substring(0, i), System.Globalization.NumberStyles.Float, 
                    InvariantFormats.e, out px))
                {
                    d = FormulaUtil.PointsToPixels(px, -1);
                }
            }
            else
            {
                i = str.IndexOf("PT", StringComparison.Ordinal);
                if (i > 0)
                {
                    double pt;
                    if (double.TryParse(str.Substring(0, i), System.Globalization.NumberStyles.Float, 
                        InvariantFormats.e, out pt))
                    {
                        d = pt;
                    }
                }
            }
            n.Height = d;

            Advance();
            return n;
        }

        /// <summary>
        /// Requires a logical literal; a nonzero Subtype sets IsSelected.
        /// </summary>
        private Command ParseImageKeepAspect()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.Logical)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var n = new SelectedItem();
            n.IsSelected = t.Subtype != 0;
            Advance();
            return n;
        }

        /// <summary>
        /// Captures the raw text of a brace block. Starting on '{', it walks the tokens, counting
        /// '{' as +1 and '}' as -1 until the count is back at zero, so nested braces are matched.
        /// The kept text runs from the opening brace's start to one character before the end of the
        /// whole formula. For (FRM={x}), p is 5 and the length is 9, giving Substring(5, 3) = {x}.
        /// The cursor then moves past the closing brace.
        /// </summary>
        private Command ParseForm()
        {
            var t = CurrentToken();
            if (t.Type != TemplateTokenKind.LeftBrace)
            {
                throw new InvalidFormulaException(new string(formula));
            }
            var p = tokens[position].Start;
            var nest = 0;
            while(true)
            {
                t = CurrentToken();
                if (t.Type == TemplateTokenKind.LeftBrace)
                {
                    nest++;
                }
                else if (t.Type == TemplateTokenKind.RightBrace)
                {
                    nest--;
                }
                if (nest == 0)
                {
                    break;
                }
                // The returned token is ignored; the top of the loop re-reads it through
                // CurrentToken.
                NextToken();
            }
            var n = new TextItem();
            var str = new string(formula);
            n.Text = str.Substring(p, formula.Length - p - 1);
            Advance();
            return n;
        }

        /// <summary>
        /// Returns a name token's text. A quoted name loses its outer quotes, and each doubled
        /// quote inside becomes one. For 'a''b' the loop copies a, copies the first quote and skips
        /// the second, then copies b, giving a'b. When x is true, one more trailing character is
        /// dropped; every call here passes false.
        /// </summary>
        private string GetNameText(FormulaToken e, bool x = false)
        {
            string s = null;
            int n = (x == true) ? 1 : 0;
            if (formula[e.Start] == '\'')
            {
                var str = new List<char>();
                for (int c = e.Start + 1; c < e.Start + e.Length - 1 - n; c++)
                {
                    str.Add(formula[c]);
                    if (formula[c] == '\'' && formula[c + 1] == '\'')
                    {
                        c++;
                    }
                }
                s = new string(str.ToArray());
            }
            else
            {
                s = new string(formula, e.Start, e.Length - n);
            }
            return s;
        }

        /// <summary>
        /// Builds a CellReference from the current reference token, whose Subtype holds the
        /// ReferenceFlags, and advances past everything it reads. A token already flagged as a
        /// range spans whole rows when the Row flag is set, or otherwise whole columns, and
        /// FirstIndex and SecondIndex are the first and last index. A single cell takes its row
        /// from FirstIndex and its column from SecondIndex.
        /// </summary>
        private CellReference ParseReference(FormulaToken t)
        {

            var r = new CellReference();
            r.Flags = (ReferenceFlags)(byte)t.Subtype;
            if (r.IsRange)
            {
                if ((r.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                {
                    r.Row = t.FirstIndex;
                    r.LastRow = t.SecondIndex;
                }
                else
                {
                    r.Column = t.FirstIndex;
                    r.LastColumn = t.SecondIndex;
                }
                Advance();
                return r;
            }
            else
            {
                // A cell followed directly by '.' is rejected.
                if (PeekToken(1).Type == TemplateTokenKind.Dot)
                {
                    throw new InvalidFormulaException(new string(formula));
                }
                r.Row = t.FirstIndex;
                r.Column = t.SecondIndex;

                // Moves past the cell; if no ':' follows, the cursor rests on that next token and
                // the single cell is returned.
                var t2 = NextToken();
                if (t2.Type == TemplateTokenKind.Range)
                {
                    t2 = PeekToken(1);
                    var flag = (ReferenceFlags)(byte)t2.Subtype;
                    // When ':' is followed by a plain cell reference, the two cells merge into one
                    // range, and the second cell's relative flags become the last-row and
                    // last-column relative flags. Otherwise the ':' stays current and only the
                    // first cell is returned.
                    if (t2.IsReference && (flag & ReferenceFlags.Range) != ReferenceFlags.Range)
                    {
                        r.Flags |= ReferenceFlags.Range;
                        if ((flag & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
                        {
                            r.Flags |= ReferenceFlags.LastRowIsRelative;
                        }
                        if ((flag & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
                        {
                            r.Flags |= ReferenceFlags.LastColumnIsRelative;
                        }
                        r.LastRow = t2.FirstIndex;
                        r.LastColumn = t2.SecondIndex;
                        // Skips the ':' and the second cell in one step.
                        Advance(2);
                        return r;
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Moves first and then reads, returning the Eof sentinel once past the end; position still
        /// grows in that case.
        /// </summary>
        private FormulaToken NextToken()
        {
            position = position + 1;
            if (position >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[position];
        }

        /// <summary>
        /// Moves the cursor by n with no bound check; reads past the end are handled by
        /// CurrentToken and PeekToken.
        /// </summary>
        private void Advance(short n = 1)
        {
            position += n;
        }

        private FormulaToken CurrentToken()
        {
            if (position >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[position];
        }

        /// <summary>
        /// Looks i tokens from the cursor without moving it; any index outside the array, negative
        /// ones included, gives the Eof sentinel.
        /// </summary>
        private FormulaToken PeekToken(int i)
        {
            var k = position + i;
            if (k < 0 || k >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[k];
        }

    }

}

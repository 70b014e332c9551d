/*
 * Builds the predefined named cell styles and the hyperlink style as lists of FormatRecord. Each
 * method checks the context's Culture.k against "ja-JP". On a match it returns records with
 * Japanese names and 游ゴシック fonts; any other value gets English names and Calibri fonts. Every
 * record, font, fill, border and colour is created anew on each call, so a caller can change a
 * returned list or its records without affecting later calls. The two methods share no state and
 * need no particular call order. CreateCellStyles returns 47 records per branch, and
 * CreateHyperlinkStyles returns a single record.
 */
namespace GrapeCity.Documents.Excel
{
    using System.Collections.Generic;

    /// <summary>
    /// The class has no fields. All style data is written inline as object initializers, so editing
    /// a style means editing both culture branches of the method that builds it.
    /// </summary>
    internal static class BuiltInCellStyles
    {
        /// <summary>
        /// Returns a fresh list of 47 style records, choosing the table by the culture test below.
        /// In both tables, index 0 is Normal with NumberFormatId 0. Indices 0 to 24 hold the same
        /// styles in the same order, matched by NumberFormatId: Normal, then the 20%, 40% and 60%
        /// accent blocks, then the plain accents. The remaining 22 entries appear in a different
        /// order in each table, so beyond index 24 a position does not identify the same style in
        /// both lists.
        /// </summary>
        public static List<FormatRecord> CreateCellStyles(WorkbookContext3 context)
        {
            // This is an exact equality test against the literal "ja-JP". A value such as "ja" or
            // "ja-jp" does not match and falls through to the English table at the end of the
            // method.
            if (context.Culture.k == "ja-JP")
            {
                // Collects the Japanese records. The branch returns from inside itself, so nothing
                // after the if block runs when the culture matches.
                var listCellStyle = new List<FormatRecord>();
                // Index 0, the base style: 11-point 游ゴシック in theme colour value 1 with the minor
                // scheme, and an empty PatternFillStyle. It is the only record that clears no
                // Apply flag, so every flag keeps FormatRecord's default. It is also the only
                // record with NumberFormatId 0; every other id in this table is between 3 and 53.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle()
                    },
                    Name = "Normal",
                    NumberFormatId = 0
                });
                // First of the six "20%" accent styles. Each keeps the Normal font and adds a
                // solid fill whose background is a theme colour with Tint 0.8. The name's
                // percentage and the tint always sum to 1: 20% goes with 0.8, 40% with 0.6 and 60%
                // with 0.4. Accent 1 uses theme value 4 and id 30.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 1",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 30
                });
                // Accent 2 at 20% uses theme value 5 and id 34. Across the accent styles the theme
                // value is the accent number plus 3, and the 20% id grows by 4 per accent. Worked
                // for accent 2: 2 + 3 = 5, and 30 + 4 = 34.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 2",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 34
                });
                // Accent 3 at 20% uses theme value 6 and id 38, from 30 + 4 × 2. Like every 20%
                // entry it clears the number format, font, border and protection Apply flags. The
                // fill and alignment flags stay at their FormatRecord defaults.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 3",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 38
                });
                // Accent 4 at 20% uses theme value 7 and id 42, from 30 + 4 × 3. Only the theme
                // value and the id change between these six records; font, pattern type and tint
                // are identical.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 4",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 42
                });
                // Accent 5 at 20% uses theme value 8 and id 46, from 30 + 4 × 4. The English table
                // carries the same theme value, tint and id, differing only in the font name and
                // the style name.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 5",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 46
                });
                // Accent 6 at 20%, the last of its block, uses theme value 9 and id 50. The six
                // 20% ids therefore run 30, 34, 38, 42, 46, 50.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.8 }
                        }
                    },
                    Name = "20% - アクセント 6",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 50
                });
                // First of the "40%" accent styles, with Tint 0.6. Each 40% id is one more than
                // the 20% id of the same accent, so accent 1 gives 30 + 1 = 31, again on theme
                // value 4.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 1",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 31
                });
                // Accent 2 at 40% uses theme value 5, Tint 0.6 and id 35, which is the 20% id 34
                // plus one.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 2",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 35
                });
                // Accent 3 at 40% uses theme value 6, Tint 0.6 and id 39. Its fill is a new
                // PatternFillStyle with its own ExcelColor, so changing this background does not
                // touch the 20% or 60% accent 3 records.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 3",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 39
                });
                // Accent 4 at 40% uses theme value 7, Tint 0.6 and id 43. Its font block repeats
                // Normal's values but is a separate FontStyle2 object, not a shared reference to
                // Normal's font.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 4",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 43
                });
                // Accent 5 at 40% uses theme value 8, Tint 0.6 and id 47. It clears the same four
                // Apply flags as the 20% entries.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 5",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 47
                });
                // Accent 6 at 40%, the last of its block, uses theme value 9, Tint 0.6 and id 51.
                // The 40% ids run 31, 35, 39, 43, 47, 51, each one above its 20% counterpart.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.6 }
                        }
                    },
                    Name = "40% - アクセント 6",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 51
                });
                // First of the "60%" accent styles, with Tint 0.4, the smallest tint among the
                // accent fills. Each 60% id is the 20% id plus two, so accent 1 gives 30 + 2 = 32
                // on theme value 4.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 1",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 32
                });
                // Accent 2 at 60% uses theme value 5, Tint 0.4 and id 36, from 34 + 2.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 2",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 36
                });
                // Accent 3 at 60% uses theme value 6, Tint 0.4 and id 40. Across the three tint
                // levels of accent 3 the ids are consecutive: 38, 39, 40.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 3",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 40
                });
                // Accent 4 at 60% uses theme value 7, Tint 0.4 and id 44. Like every accent entry,
                // it leaves the fill flag uncleared while clearing the font flag.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 4",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 44
                });
                // Accent 5 at 60% uses theme value 8, Tint 0.4 and id 48.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 5",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 48
                });
                // Accent 6 at 60% uses theme value 9, Tint 0.4 and id 52, the highest of the
                // accent ids. After this record the table reaches index 18; the six plain accent
                // styles fill indices 19 to 24.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.4 }
                        }
                    },
                    Name = "60% - アクセント 6",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 52
                });
                // Plain accent 1 has a solid fill on theme value 4 with no Tint at all, rather
                // than a tint of zero. It switches the font colour to theme value 0, where the
                // tinted entries use value 1. Its id 29 is one below the 20% id. Each accent n
                // thus owns ids 29 + 4(n − 1) through 32 + 4(n − 1); for accent 1 that is 29 to
                // 32.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                        }
                    },
                    Name = "アクセント 1",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 29
                });
                // Plain accent 2 uses theme value 5 and id 33, from 29 + 4. Its ids 33 to 36 cover
                // the plain, 20%, 40% and 60% variants.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5 }
                        }
                    },
                    Name = "アクセント 2",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 33
                });
                // Plain accent 3 uses theme value 6 and id 37, from 29 + 8. Its font colour is
                // theme value 0 like the other plain accents.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6 }
                        }
                    },
                    Name = "アクセント 3",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 37
                });
                // Plain accent 4 uses theme value 7 and id 41, from 29 + 12.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7 }
                        }
                    },
                    Name = "アクセント 4",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 41
                });
                // Plain accent 5 uses theme value 8 and id 45, from 29 + 16.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8 }
                        }
                    },
                    Name = "アクセント 5",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 45
                });
                // Plain accent 6 uses theme value 9 and id 49. This record sits at index 24, the
                // last position where both culture tables hold the same style. From the next
                // record on, the Japanese table follows its own order.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9 }
                        }
                    },
                    Name = "アクセント 6",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 49
                });
                // Title style: 18-point 游ゴシック Light from the major font scheme, in theme colour
                // value 3. It sets no Fill, so the fill is whatever CellFormat3 holds by default,
                // unlike Normal, which assigns an empty PatternFillStyle explicitly. It also
                // clears ApplyAlignment, which the accent styles leave alone. Its id is 15.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 18d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                            Name = "游ゴシック Light",
                            Family = 2,
                            Scheme = ThemeFont.Major
                        }
                    },
                    Name = "タイトル",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 15
                });
                // Check cell style: a bold font in theme colour value 0, a solid fill built from
                // (165, 165, 165), and Double lines on all four edges built from (63, 63, 63).
                // Each edge has its own BorderEdge and ExcelColor, so restyling one edge leaves
                // the others unchanged. ApplyFont and ApplyFill are not cleared here. Its id is
                // 23.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(165, 165, 165).k() }
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            LeftBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            RightBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            }
                        }
                    },
                    Name = "チェック セル",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 23
                });
                // Uses id 28 with an RGB-kind font colour from (156, 87, 0) and a solid fill from
                // (255, 235, 156). The English table's "Neutral" record has the same id, colours
                // and flags, which is how the two tables pair up outside the first 25 positions.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(156, 87, 0).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 235, 156).k() }
                        }
                    },
                    Name = "どちらでもない",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 28
                });
                // Percent style: FormatCode "0%" multiplies by 100 and shows no decimals, so 0.256
                // displays as 26% and 1 as 100%. It sets no fill or border. It clears ApplyFill
                // and ApplyAlignment but leaves ApplyBorder at its default, a different set from
                // the fill styles. Its id is 5.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        FormatCode = "0%"
                    },
                    Name = "パーセント",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyFill = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 5
                });
                // Uses id 10: a solid fill from (255, 255, 204) and Thin lines on all four edges
                // from (178, 178, 178). ApplyFill is cleared even though a fill is defined, while
                // ApplyFont is left at its default. The English "Note" record matches it value for
                // value.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 204).k() }
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                            },
                            LeftBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                            },
                            RightBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                            }
                        }
                    },
                    Name = "メモ",
                    ApplyNumberFormat = false,
                    ApplyFill = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 10
                });
                // Linked cell style, id 24: an RGB-kind font from (250, 125, 0) and only a bottom
                // border, Double, from (255, 128, 1). The top, left and right edges are never
                // assigned. The font and border use close but distinct values, so changing one of
                // them does not keep the other in step.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(250, 125, 0).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Border = new CellBorders
                        {
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 128, 1).k() }
                            }
                        }
                    },
                    Name = "リンク セル",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 24
                });
                // Uses id 27: a dark font from (156, 0, 6) on a solid fill from (255, 199, 206).
                // It clears the same four flags as the accent styles and pairs with the English
                // "Bad" record.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(156, 0, 6).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 199, 206).k() }
                        }
                    },
                    Name = "悪い",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 27
                });
                // Calculation style, id 22: a bold font from (250, 125, 0), a fill from (242, 242,
                // 242), and Thin borders from (127, 127, 127) on all four sides. The font values
                // equal the linked cell font, and the fill equals the output style's fill. Each
                // still uses its own objects, so editing one record does not change the others.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(250, 125, 0).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(242, 242, 242).k() }
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            LeftBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            RightBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            }
                        }
                    },
                    Name = "計算",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 22
                });
                // Warning text style, id 11: only the font colour changes, to an RGB-kind value
                // from (255, 0, 0), with no fill or border. It clears alignment as well as font,
                // border, number format and protection.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 0, 0).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        }
                    },
                    Name = "警告文",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 11
                });
                // Uses id 6 with FormatCode "#,##0_);[Red](#,##0)". The two sections cover
                // positive and negative values. For example, 1234.5 shows as "1,235" padded by the
                // width of ")", and −1234.5 shows as "(1,235)" in red. This unsuffixed name
                // carries id 6 and zero decimals, whereas the English unsuffixed "Comma" carries
                // id 3, so the same kind of name maps to different ids per culture.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        FormatCode = "#,##0_);[Red](#,##0)"
                    },
                    Name = "桁区切り",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyFill = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 6
                });
                // Uses id 3 with two decimals. For example, 1234.5 shows as "1,234.50", and −0.5
                // shows as "(0.50)" in red. Across both tables, id 3 always pairs with a
                // two-decimal grouped format and id 6 with a zero-decimal one, even though the
                // unsuffixed names swap between them.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        FormatCode = "#,##0.00_);[Red](#,##0.00)"
                    },
                    Name = "桁区切り [0.00]",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyFill = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 3
                });
                // Heading 1, id 16: bold 15-point in theme colour value 3, with a Thick bottom
                // border on theme value 4 and no tint. The heading levels step the font size 15,
                // 13, 11 and the id 16, 17, 18, and they lighten the border through tints of none,
                // 0.5 and 0.4.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 15d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Border = new CellBorders
                        {
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thick,
                                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                            }
                        }
                    },
                    Name = "見出し 1",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 16
                });
                // Heading 2, id 17: bold 13-point, with its Thick bottom border on theme value 4
                // at Tint 0.5. Like heading 1 it leaves ApplyFont uncleared.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 13d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Border = new CellBorders
                        {
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thick,
                                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.5 }
                            }
                        }
                    },
                    Name = "見出し 2",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 17
                });
                // Heading 3, id 18: bold 11-point, with its Thick bottom border on theme value 4
                // at Tint 0.4.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Border = new CellBorders
                        {
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thick,
                                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.4 }
                            }
                        }
                    },
                    Name = "見出し 3",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 18
                });
                // Heading 4, id 19: bold 11-point in theme colour value 3 with no border. Unlike
                // headings 1 to 3 it clears ApplyFont as well as ApplyBorder.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        }
                    },
                    Name = "見出し 4",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 19
                });
                // Total style, id 25: a bold font in theme colour value 1, a Thin top edge and a
                // Double bottom edge, both on theme value 4. The left and right edges stay
                // unassigned, and the style sets no fill.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Double,
                                Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                            }
                        }
                    },
                    Name = "集計",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 25
                });
                // Output style, id 21: a bold font from (63, 63, 63), a fill from (242, 242, 242),
                // and Thin borders from (63, 63, 63) on all four edges. The font and border
                // colours are equal in value but are distinct ExcelColor objects.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Bold = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(242, 242, 242).k() }
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            LeftBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            },
                            RightBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                            }
                        }
                    },
                    Name = "出力",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 21
                });
                // Explanatory text style: an italic font from (127, 127, 127) with no fill or
                // border. Its id of 53 is the highest in the table and sits just past the accent
                // range of 29 to 52.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Italic = true,
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        }
                    },
                    Name = "説明文",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 53
                });
                // Uses id 7 with FormatCode "$#,##0_);[Red]($#,##0)", a literal dollar sign and no
                // decimals. For example, 1234.5 shows as "$1,235" with padding, and −1234.5 shows
                // as "($1,235)" in red. The English "Currency [0]" shares id 7 but uses a
                // four-section accounting code instead.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        FormatCode = "$#,##0_);[Red]($#,##0)"
                    },
                    Name = "通貨",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyFill = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 7
                });
                // Uses id 4 with the two-decimal dollar format. For example, −0.5 shows as
                // "($0.50)" in red. The English unsuffixed "Currency" carries id 4, so as with the
                // grouped styles, the unsuffixed name and the id split differently between the
                // tables.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        FormatCode = "$#,##0.00_);[Red]($#,##0.00)"
                    },
                    Name = "通貨 [0.00]",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyFill = false,
                    ApplyAlignment = false,
                    ApplyProtection = false,
                    NumberFormatId = 4
                });
                // Input style, id 20: a font from (63, 63, 118), a fill from (255, 204, 153), and
                // Thin borders from (127, 127, 127) on all four edges. It clears number format,
                // border and protection, leaving font and fill flags at their defaults.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 118).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 204, 153).k() }
                        },
                        Border = new CellBorders
                        {
                            TopBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            BottomBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            LeftBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            },
                            RightBorder = new BorderEdge
                            {
                                LineStyle = BorderLineStyle.Thin,
                                Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                            }
                        }
                    },
                    Name = "入力",
                    ApplyNumberFormat = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 20
                });
                // Last Japanese record, id 26: a font from (0, 97, 0) on a fill from (198, 239,
                // 206). It pairs with the English "Good" record and brings the list to 47 entries.
                listCellStyle.Add(new FormatRecord
                {
                    Format = new CellFormat3
                    {
                        Font = new FontStyle2
                        {
                            Size = 11d,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(0, 97, 0).k() },
                            Name = "游ゴシック",
                            Family = 2,
                            Scheme = ThemeFont.Minor
                        },
                        Fill = new PatternFillStyle
                        {
                            PatternType = FillPattern.Solid,
                            Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(198, 239, 206).k() }
                        }
                    },
                    Name = "良い",
                    ApplyNumberFormat = false,
                    ApplyFont = false,
                    ApplyBorder = false,
                    ApplyProtection = false,
                    NumberFormatId = 26
                });
                // Hands back the list built in this call. Nothing checks for duplicate names or
                // ids, so any record added above must keep both unique by hand.
                return listCellStyle;
            }

            // Reached for every culture value other than "ja-JP". It builds the same 47 styles
            // with English names and Calibri fonts, keeping the same ids, colours and Apply flags
            // except where a format code differs.
            var cellStyleCollection = new List<FormatRecord>();
            // Index 0, Normal: 11-point Calibri in theme colour value 1 with the minor scheme and
            // an explicitly empty PatternFillStyle. It sets no Apply flags and has id 0, matching
            // the Japanese record at the same position.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle()
                },
                Name = "Normal",
                NumberFormatId = 0
            });
            // The 20% accent 1 style, on theme value 4 with Tint 0.8 and id 30. From here to index
            // 24 the order and ids match the Japanese table one for one.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent1",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 30
            });
            // The 20% accent 2 style: theme value 5, Tint 0.8, id 34. The name spelling "20% -
            // Accent2" has no space before the digit, unlike the Japanese "アクセント 2".
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent2",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 34
            });
            // The 20% accent 3 style: theme value 6, Tint 0.8, id 38.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent3",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 38
            });
            // The 20% accent 4 style: theme value 7, Tint 0.8, id 42.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent4",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 42
            });
            // The 20% accent 5 style: theme value 8, Tint 0.8, id 46.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent5",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 46
            });
            // The 20% accent 6 style: theme value 9, Tint 0.8, id 50, which closes the 20% block
            // at index 6.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.8 }
                    }
                },
                Name = "20% - Accent6",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 50
            });
            // The 40% accent 1 style: theme value 4, Tint 0.6, id 31. This is one above the 20%
            // id, following the same four-ids-per-accent layout as the Japanese table.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent1",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 31
            });
            // The 40% accent 2 style: theme value 5, Tint 0.6, id 35.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent2",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 35
            });
            // The 40% accent 3 style: theme value 6, Tint 0.6, id 39.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent3",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 39
            });
            // The 40% accent 4 style: theme value 7, Tint 0.6, id 43.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent4",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 43
            });
            // The 40% accent 5 style: theme value 8, Tint 0.6, id 47.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent5",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 47
            });
            // The 40% accent 6 style: theme value 9, Tint 0.6, id 51, which closes the 40% block
            // at index 12.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.6 }
                    }
                },
                Name = "40% - Accent6",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 51
            });
            // The 60% accent 1 style: theme value 4, Tint 0.4, id 32, which is the 20% id plus
            // two.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent1",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 32
            });
            // The 60% accent 2 style: theme value 5, Tint 0.4, id 36.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent2",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 36
            });
            // The 60% accent 3 style: theme value 6, Tint 0.4, id 40.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent3",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 40
            });
            // The 60% accent 4 style: theme value 7, Tint 0.4, id 44.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent4",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 44
            });
            // The 60% accent 5 style: theme value 8, Tint 0.4, id 48.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent5",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 48
            });
            // The 60% accent 6 style: theme value 9, Tint 0.4, id 52, which closes the tinted
            // accents at index 18.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9, Tint = 0.4 }
                    }
                },
                Name = "60% - Accent6",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 52
            });
            // Plain Accent1: an untinted solid fill on theme value 4 with the font switched to
            // theme colour value 0, id 29. Using the layout 29 + 4(n − 1), accent 1 owns ids 29 to
            // 32.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                    }
                },
                Name = "Accent1",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 29
            });
            // Plain Accent2: theme value 5, id 33, from 29 + 4. It has no Tint on the fill, like
            // every plain accent.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 5 }
                    }
                },
                Name = "Accent2",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 33
            });
            // Plain Accent3: theme value 6, id 37.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 6 }
                    }
                },
                Name = "Accent3",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 37
            });
            // Plain Accent4: theme value 7, id 41.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 7 }
                    }
                },
                Name = "Accent4",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 41
            });
            // Plain Accent5: theme value 8, id 45.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 8 }
                    }
                },
                Name = "Accent5",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 45
            });
            // Plain Accent6: theme value 9, id 49, at index 24. After this record the English
            // table lists its remaining styles in alphabetical order of name, from "Bad" to
            // "Warning Text", which differs from the Japanese order.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.Theme, Value = 9 }
                    }
                },
                Name = "Accent6",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 49
            });
            // "Bad", id 27: a font from (156, 0, 6) on a fill from (255, 199, 206). Its values
            // equal the Japanese record with the same id, only at a different list position.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(156, 0, 6).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 199, 206).k() }
                    }
                },
                Name = "Bad",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 27
            });
            // "Calculation", id 22: a bold font from (250, 125, 0), a fill from (242, 242, 242),
            // and Thin borders from (127, 127, 127) on all four edges. It leaves ApplyFont and
            // ApplyFill at their defaults.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(250, 125, 0).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(242, 242, 242).k() }
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        LeftBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        RightBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        }
                    }
                },
                Name = "Calculation",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 22
            });
            // "Check Cell", id 23: a bold font in theme colour value 0, a fill from (165, 165,
            // 165), and Double borders from (63, 63, 63) on all four sides. Each edge holds its
            // own colour object.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 0 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(165, 165, 165).k() }
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        LeftBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        RightBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        }
                    }
                },
                Name = "Check Cell",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 23
            });
            // "Comma", id 3, with a four-section accounting code for positive, negative, zero and
            // text. "_(" and "_)" reserve the width of a parenthesis, and "* " repeats a space to
            // fill the cell. Worked examples: 1234.5 shows as "1,234.50", −1234.5 as "(1,234.50)",
            // and 0 as "-" padded by "??" to line up with two decimals. Text is shown through "@".
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    FormatCode = "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)"
                },
                Name = "Comma",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyFill = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 3
            });
            // "Comma [0]", id 6: the same four sections with no decimals, and a single "-" for
            // zero without the "??" padding. For example, 1234.5 shows as "1,235" and −7 as "(7)".
            // Unlike the Japanese id 6 record, negative values are not coloured red.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    FormatCode = "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)"
                },
                Name = "Comma [0]",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyFill = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 6
            });
            // "Currency", id 4: the accounting layout with "$* ". The dollar sign is written first
            // and the repeated space pushes the digits to the right edge. For example, −1234.5
            // shows as "$" then space then "(1,234.50)", and zero shows as "$" with "-".
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    FormatCode = "_($* #,##0.00_);_($* (#,##0.00);_($* \"-\"??_);_(@_)"
                },
                Name = "Currency",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyFill = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 4
            });
            // "Currency [0]", id 7: the dollar accounting layout without decimals. For example,
            // 1234.5 shows as "$" then padding then "1,235". The format codes here are plain
            // strings; nothing in this method checks that they parse.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    FormatCode = "_($* #,##0_);_($* (#,##0);_($* \"-\"_);_(@_)"
                },
                Name = "Currency [0]",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyFill = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 7
            });
            // "Explanatory Text", id 53: an italic font from (127, 127, 127) with no fill or
            // border. It clears alignment along with the font, border, number format and
            // protection flags.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Italic = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    }
                },
                Name = "Explanatory Text",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 53
            });
            // "Good", id 26: a font from (0, 97, 0) on a fill from (198, 239, 206). It sits at
            // index 33 here, while the Japanese table places its counterpart last.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(0, 97, 0).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(198, 239, 206).k() }
                    }
                },
                Name = "Good",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 26
            });
            // "Heading 1", id 16: bold 15-point in theme colour value 3 with a Thick bottom edge
            // on theme value 4. The four heading records run consecutively here, as they do in the
            // Japanese table.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 15d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Border = new CellBorders
                    {
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thick,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                        }
                    }
                },
                Name = "Heading 1",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 16
            });
            // "Heading 2", id 17: bold 13-point, with the bottom edge on theme value 4 lightened
            // to Tint 0.5.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 13d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Border = new CellBorders
                    {
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thick,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.5 }
                        }
                    }
                },
                Name = "Heading 2",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 17
            });
            // "Heading 3", id 18: bold 11-point, with the bottom edge at Tint 0.4, slightly less
            // tint than heading 2.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Border = new CellBorders
                    {
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thick,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4, Tint = 0.4 }
                        }
                    }
                },
                Name = "Heading 3",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 18
            });
            // "Heading 4", id 19: bold 11-point in theme colour value 3 with no border block. It
            // is the only heading that clears ApplyFont.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    }
                },
                Name = "Heading 4",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 19
            });
            // "Input", id 20: a font from (63, 63, 118), a fill from (255, 204, 153), and Thin
            // borders from (127, 127, 127) on all four sides.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 118).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 204, 153).k() }
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        LeftBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        },
                        RightBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(127, 127, 127).k() }
                        }
                    }
                },
                Name = "Input",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 20
            });
            // "Linked Cell", id 24: a font from (250, 125, 0) with only a Double bottom edge from
            // (255, 128, 1). The other three edges are left unassigned.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(250, 125, 0).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Border = new CellBorders
                    {
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 128, 1).k() }
                        }
                    }
                },
                Name = "Linked Cell",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 24
            });
            // "Neutral", id 28: a font from (156, 87, 0) on a fill from (255, 235, 156).
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(156, 87, 0).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 235, 156).k() }
                    }
                },
                Name = "Neutral",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 28
            });
            // "Note", id 10: a fill from (255, 255, 204) with Thin borders from (178, 178, 178).
            // ApplyFill is cleared while the fill is still defined, exactly as in the Japanese
            // record.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 255, 204).k() }
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                        },
                        LeftBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                        },
                        RightBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(178, 178, 178).k() }
                        }
                    }
                },
                Name = "Note",
                ApplyNumberFormat = false,
                ApplyFill = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 10
            });
            // "Output", id 21: a bold font from (63, 63, 63), a fill from (242, 242, 242), and
            // Thin borders from (63, 63, 63).
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Fill = new PatternFillStyle
                    {
                        PatternType = FillPattern.Solid,
                        Background = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(242, 242, 242).k() }
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        LeftBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        },
                        RightBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(63, 63, 63).k() }
                        }
                    }
                },
                Name = "Output",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyProtection = false,
                NumberFormatId = 21
            });
            // "Percent", id 5: FormatCode "0%", so 0.125 displays as 13% after the ×100 scaling
            // and rounding. It is the one format code that is identical in both tables.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    FormatCode = "0%"
                },
                Name = "Percent",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyFill = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 5
            });
            // "Title", id 15: 18-point Calibri Light from the major scheme in theme colour value
            // 3. It sets no Fill, leaving CellFormat3's default in place.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 18d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 3 },
                        Name = "Calibri Light",
                        Family = 2,
                        Scheme = ThemeFont.Major
                    }
                },
                Name = "Title",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 15
            });
            // "Total", id 25: a bold font in theme colour value 1, a Thin top edge and a Double
            // bottom edge on theme value 4, with no left or right edges.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Bold = true,
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.Theme, Value = 1 },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    },
                    Border = new CellBorders
                    {
                        TopBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Thin,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                        },
                        BottomBorder = new BorderEdge
                        {
                            LineStyle = BorderLineStyle.Double,
                            Color = new ExcelColor { Kind = ColorKind.Theme, Value = 4 }
                        }
                    }
                },
                Name = "Total",
                ApplyNumberFormat = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 25
            });
            // "Warning Text", id 11: a font from (255, 0, 0) and nothing else changed. It is the
            // 47th and last English record.
            cellStyleCollection.Add(new FormatRecord
            {
                Format = new CellFormat3
                {
                    Font = new FontStyle2
                    {
                        Size = 11d,
                        Color = new ExcelColor { Kind = ColorKind.RGB, Value = Color2.f(255, 0, 0).k() },
                        Name = "Calibri",
                        Family = 2,
                        Scheme = ThemeFont.Minor
                    }
                },
                Name = "Warning Text",
                ApplyNumberFormat = false,
                ApplyFont = false,
                ApplyBorder = false,
                ApplyAlignment = false,
                ApplyProtection = false,
                NumberFormatId = 11
            });
            // Returns the list built in this call. Like the Japanese branch, it is never cached,
            // so each call allocates all 47 records again.
            return cellStyleCollection;
        }

        /// <summary>
        /// Returns a new list holding one hyperlink style with id 8, chosen by the same "ja-JP"
        /// test as CreateCellStyles. This record differs from the cell styles in three ways: it is
        /// built by property assignment instead of an initializer, it sets explicit Flags on its
        /// font and colour, and it omits Family and Scheme.
        /// </summary>
        public static List<FormatRecord> CreateHyperlinkStyles(WorkbookContext3 context)
        {
            // Same exact-match test as in CreateCellStyles. Every other value falls through to the
            // English hyperlink record at the end of the method.
            if (context.Culture.k == "ja-JP")
            {
                // Holds the single Japanese hyperlink record returned by this branch.
                var listCellStyle = new List<FormatRecord>();
                // The record starts empty, and the statements below fill it field by field. Any
                // property not set keeps FormatRecord's default.
                var hyperlink = new FormatRecord();
                // Uses a Japanese style name, while the English branch uses "Hyperlink". Both
                // records use the same id.
                hyperlink.Name = "ハイパーリンク";
                // Id 8 is not used by any record from CreateCellStyles in either table, so
                // combining the two lists gives no id collision.
                hyperlink.NumberFormatId = 8;
                // Together with the next four assignments, this clears the same flags as the
                // linked cell and heading styles: number format, font, border, alignment and
                // protection. ApplyFill is left at its default.
                hyperlink.ApplyNumberFormat = false;
                hyperlink.ApplyFont = false;
                hyperlink.ApplyBorder = false;
                hyperlink.ApplyAlignment = false;
                hyperlink.ApplyProtection = false;
                // Format must be assigned before its Font below. Doing it in the other order would
                // drop the font when this fresh CellFormat3 replaced Format.
                hyperlink.Format = new CellFormat3();
                // An 11-point 游ゴシック font with a single underline and an RGB-kind colour from (5,
                // 99, 193). The colour marks ColorParts.All, and the font Flags list exactly
                // Color, Size, Name and Underline. Any other font property added here would also
                // need its FontParts bit if those flags are meant to cover it.
                hyperlink.Format.Font = new FontStyle2
                {
                    Size = 11d,
                    Color = new ExcelColor
                    {
                        Kind = ColorKind.RGB,
                        Value = Color2.f(5, 99, 193).k(),
                        Flags = ColorParts.All
                    },
                    Underline = UnderlineType.Single,
                    Name = "游ゴシック",
                    Flags = FontParts.Color | FontParts.Size | FontParts.Name | FontParts.Underline
                };
                // The list always ends with exactly one element.
                listCellStyle.Add(hyperlink);
                // Leaves the method, so the English record below is not built for "ja-JP".
                return listCellStyle;
            }

            // English branch; it mirrors the Japanese one field for field, except for the style
            // name and the font name.
            var cellStyleCollection = new List<FormatRecord>();
            // A new record for each call, so callers may change it freely.
            var hyperlinkStyle = new FormatRecord();
            // English style name; the id and flags match the Japanese record.
            hyperlinkStyle.Name = "Hyperlink";
            // Same id 8 as the Japanese record, outside every id used by the cell style tables.
            hyperlinkStyle.NumberFormatId = 8;
            // This and the following four assignments clear the number format, font, border,
            // alignment and protection flags, while ApplyFill keeps its default.
            hyperlinkStyle.ApplyNumberFormat = false;
            hyperlinkStyle.ApplyFont = false;
            hyperlinkStyle.ApplyBorder = false;
            hyperlinkStyle.ApplyAlignment = false;
            hyperlinkStyle.ApplyProtection = false;
            // Assigned before the Font line so the font is stored on this new CellFormat3 and not
            // lost by a later replacement.
            hyperlinkStyle.Format = new CellFormat3();
            // An 11-point Calibri font, singly underlined, with an RGB-kind colour from (5, 99,
            // 193) and ColorParts.All. The font Flags name Color, Size, Name and Underline,
            // matching the four properties set here.
            hyperlinkStyle.Format.Font = new FontStyle2
            {
                Size = 11d,
                Color = new ExcelColor
                {
                    Kind = ColorKind.RGB,
                    Value = Color2.f(5, 99, 193).k(),
                    Flags = ColorParts.All
                },
                Underline = UnderlineType.Single,
                Name = "Calibri",
                Flags = FontParts.Color | FontParts.Size | FontParts.Name | FontParts.Underline
            };
            // The single English hyperlink record becomes the list's only element.
            cellStyleCollection.Add(hyperlinkStyle);
            // Returns a one-element list, the same shape as the Japanese branch, so callers see
            // the same count whichever culture is used.
            return cellStyleCollection;
        }
    }
}

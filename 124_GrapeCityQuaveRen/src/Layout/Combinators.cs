using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Layout
{
    // https://www.wikiwand.com/en/Multi-column_text
    internal static class Mcl
    {
        /// <summary>
        /// Splits the width into equal columns after removing the gaps between them, with integer
        /// division: 3 columns, spacing 10, width 200 give (200 - 20) / 3 = 60. A column no wider
        /// than the spacing is rejected.
        /// </summary>
        public static int CalculateColumnSize(int columnCount, int columnSpacing, int containerWidth)
        {
            if (columnSpacing < 0) throw new ArgumentException("columnSpacing");
            if (columnCount < 2) throw new ArgumentException("columnCount");
            var columnWidth = (containerWidth - (columnCount - 1) * columnSpacing) / columnCount;
            if (columnWidth <= columnSpacing) throw Rendering.Layout.LayoutException.InvalidColumnSpacing(columnWidth);
            return columnWidth;
        }

        private struct Options
        {
            public readonly int Spacing;
            public readonly int Count;
            public readonly int Width;
            public readonly object Item;

            public Options(int spacing, int count, int width, object item)
            {
                Spacing = spacing;
                Count = count;
                Width = width;
                Item = item;
            }
        }

        /// <summary>
        /// Builds a layout function that flows content into side-by-side columns; each column
        /// continues from where the one before it left off.
        /// </summary>
        public static LFunc<LFunc<IFragment>> Cols(LFunc<LFunc<IFragment>> content, int columnCount, int columnSpacing, int columnWidth, object item)
        {
            if (content == null) throw new ArgumentNullException("content");
            return Cols(content, new Options(columnSpacing, columnCount, columnWidth, item));
        }

        // cols :: (Stream f, Monad m) => f (m a) -> m (m a)
        // cols content = cols' 0 content where
        //   cols' :: (Stream f, Monad m) => Int -> f (m a) -> m (m a)
        //   cols' h content = done <|> split <|> failure where
        //     (head, tail) = collect content
        //     done         = do guard . not . isGreedy $ content; return . ColStack . map snd $ head
        //     split        = stack head $ slice tail cols
        //     failure      = empty
        private static LFunc<LFunc<IFragment>> Cols(LFunc<LFunc<IFragment>> content, Options options)
        {
            return new LFunc<LFunc<IFragment>>(space =>
            {
                // answer == if space size is 0, then LResult.Fail() [the same as failure in Haskell definition above]
                var answer = LResult.Fail<LFunc<IFragment>>();
                // Runs only while the content stream still has items, stopping once a full row of
                // columns is collected.
                if (space <= 0) return answer;

                // calculate first variables
                var height = 0;
                var head = new List<IResult<IFragment>>();
                LFunc<IFragment> slice = null;
                var tail = content;
                while (tail != null && head.Count < options.Count)
                {
                    var col = tail.Invoke(space);
                    if (col.IsFailed) break;
                    // The row height is the tallest column so far.
                    height = Math.Max(col.Size, height);

                    if (col.IsPageBreak)
                    {
                        // if no elements yet in head, return a result starting with a page break
                        if (head.Count == 0)
                            return LResult.PageBreak<LFunc<IFragment>>(Cols(col.Tail, options), EndSection.PageBreak);

                        // else add filler columns to make sure the next row starts
                        // with its first item, which has to be on the next page
                        while (head.Count < options.Count) head.Add(EmptyCol(options, height));
                        // The next row starts with the content that follows the page break.
                        tail = col.Tail;
                        break;
                    }
                    else
                    {
                        // do the split
                        slice = Slice(head, col.Body, options);
                        tail = col.Tail;
                        if (slice != null) break;
                    }
                }

                // if we couldn't slice anyway
                if (head.Count == 0) return answer;

                // create the result
                var body = ColStack(head, slice, options, height);
                // When content remains it continues as a new column flow on the next call.
                var rest = tail != null ? Cols(tail, options) : null;
                return LResult.SplitOrComplete<LFunc<IFragment>>(height, body, rest, EndSection.None);
            });
        }

        private static IResult<IFragment> EmptyCol(Options options, int height)
        {
            return LResult.Complete<EmptyFragment>(options.Width, EmptyFragment.New(options.Width, height), EndSection.None);
        }

        // slice :: Stream f => Int -> Int -> f (m (m a)) -> f (m a) -> Maybe (f (m a), f (m a)) 
        //       :: Monad m =>        Int ->    [m (m a)] ->    f (m a) -> Maybe ([m (m a)],    f (m a))
        // slice cols cut = fmap (pre,) suf pre
        private static LFunc<T> Slice<T>(ICollection<IResult<T>> cols, LFunc<T> content, Options options)
        {
            while (content != null && cols.Count < options.Count)
            {
                // Columns are laid out at the column width, not the available space.
                var col = content.Invoke(options.Width);
                if (col.IsFailed) break;
                cols.Add(col);
                content = col.Tail;
            }
            return content;
        }

        // colStack [] (Just suf)     = case show size of ~"0" -> suf; "1" -> colStack [] (suf); _ -> Nothing
        // colStack head (Just suf) = stack head>>\h->split$stack [] (colStack (drop (length h) head) (Just suf))
        //   where (Just size) = foldr min height (catMaybes $ map colOrigin head)
        private static LFunc<IFragment> ColStack(IEnumerable<IResult<IFragment>> head, LFunc<IFragment> content, Options options, int height)
        {
            return new LFunc<IFragment>(space =>
            {
                //head = use full provided space as possible
                var fill = 0;
                var hh = new List<IResult<IFragment>>();
                var tt = new List<IResult<IFragment>>();
                foreach (var col in head)
                {
                    (fill + col.Size <= space ? hh : tt).Add(col);
                    // Each column advances the fill by a full column width plus spacing, whatever
                    // its own size: width 60 and spacing 10 give 0, 70, 140 as the starts.
                    fill += col.Size + options.Spacing + (options.Width - col.Size);
                }
                // If not even the first column fits the space, the whole stack fails.
                if (hh.Count == 0) return LResult.Fail<IFragment>();

                // content
                if (content == null && hh.Count < options.Count)
                {
                    // fill the head with empty cols
                    var empty = EmptyCol(options, height);
                    var n = options.Count - hh.Count;
                    while (n-- > 0)
                    {
                        if (fill + empty.Size <= space) hh.Add(empty);
                        fill += empty.Size + options.Spacing + (options.Width - empty.Size);
                    }
                }

                var body = MakeFragment(hh, options, height);
                // Complete only when no content is left and every column fitted; otherwise the
                // columns that did not fit start the next stack.
                if (content == null && tt.Count == 0)
                {
                    return LResult.Complete<IFragment>(body.Width, body, EndSection.None);
                }

                var slice = Slice(tt, content, options);
                return LResult.Split<IFragment>(body.Width, body, ColStack(tt, slice, options, height), EndSection.None);
            });
        }

        #region MakeFragment

        /// <summary>
        /// Lays out each column, then padding to the full column width when it is narrower, then
        /// the spacing gap except after the last column, all at the row height.
        /// </summary>
        private static IFragment MakeFragment(ICollection<IResult<IFragment>> columns, Options options, int height)
        {
            var fills = columns.Select(col =>
            {
                var spacer = options.Width - col.Size;
                if (spacer <= 0) return null;
                IFragment fill = EmptyFragment.New(spacer, height);
                return fill;
            });
            const object spacerItem = null;
            var spacers = columns.Select((col, i) =>
            {
                var padding = i == columns.Count - 1 ? 0 : options.Spacing;
                if (padding <= 0) return null;
                IFragment spacer = FillFragment.New(spacerItem, padding, height, Arrangement2.None);
                return spacer;
            });
            // Null padding and spacers are dropped, so the width is the sum of the pieces that
            // remain.
            var content = columns.Select(col => col.Body).ZipEx(fills, (a, b) => new[] { a, b }).ZipEx(spacers, (a, b) => a.Concat(new[] { b }).ToArray()).SelectMany(x => x).Where(x => x != null).ToArray();
            var width = content.Sum(f => f.Width);
            return new StackFragment(Direction.Horizontal, options.Item, width, height, content);
        }

        #endregion
    }

    internal static class PageSectionExt
    {
        /// <summary>
        /// No section never prints. A single page that is both first and last prints when either
        /// flag is set; other first pages follow the first-page flag, other last pages the
        /// last-page flag, and middle pages always print.
        /// </summary>
        public static bool PrintOnPage(this IPageSection section, bool isFirstPage, bool isLastPage)
        {
            if (section == null)
                return false;
            if (isFirstPage)
            {
                if (!isLastPage)
                    return section.PrintOnFirstPage;
                return section.PrintOnFirstPage || section.PrintOnLastPage;
            }
            return !isLastPage || section.PrintOnLastPage;
        }
    }
}

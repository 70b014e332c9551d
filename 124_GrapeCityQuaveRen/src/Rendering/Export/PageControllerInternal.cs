/*
 * Arranges logical report pages onto physical sheets for printing or export. Create selects one of
 * three nested controllers from PrintLayoutMode, and each controller's CombinePages lazily turns a
 * page sequence into sheets. A sheet is a Page holding PageItems, each pairing content with a
 * placement transform. Multi-up and booklet transforms come from MakeMatrixFn, which scales each
 * logical page into a cell, rotates it for some layouts and moves it by a per-step offset.
 * GetActualPageNumber uses the same StartPage/EndPage and layout rules to map a logical page
 * number to the sheet that holds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    internal abstract class PageControllerInternal
    {
        /// <summary>
        /// Cell offsets as fractions of sheet width and height, indexed by the step of the page on
        /// its sheet. Translates2 serves two-up and booklet layouts, Translates4 four-up and
        /// Translates8 eight-up.
        /// </summary>
        private static Vector2[] Translates2 =
        {
            new Vector2(1.0f, 0.0f),
            new Vector2(1.0f, 0.5f),
        };
        private static Vector2[] Translates4 =
        {
            new Vector2(0.0f, 0.0f),
            new Vector2(0.5f, 0.0f),
            new Vector2(0.0f, 0.5f),
            new Vector2(0.5f, 0.5f),
        };
        private static Vector2[] Translates8 =
        {
            new Vector2(1.0f, 0.0f),
            new Vector2(0.5f, 0.0f),
            new Vector2(1.0f, 0.25f),
            new Vector2(0.5f, 0.25f),
            new Vector2(1.0f, 0.50f),
            new Vector2(0.5f, 0.50f),
            new Vector2(1.0f, 0.75f),
            new Vector2(0.5f, 0.75f)
        };

        /// <summary>
        /// Marks an empty booklet slot, or a page number that falls on no sheet.
        /// </summary>
        private const int DummyPageIndex = -1;
        protected readonly PageSettings Settings;

        public abstract IEnumerable<Page<TPage>> CombinePages<TPage>(IEnumerable<TPage> pages, Func<TPage, SizeF> pageSize);

        /// <summary>
        /// Returns one zero-based (left, right) index pair per sheet side. Dummy entries mark blank
        /// slots, and sides alternate order so that front and back pair up when folded. For 4
        /// pages, pageCountCeiled = ceil(4/4)*2 = 2. i=0 gives page2 = 3, so the pair is (3,0). i=1
        /// gives page2 = 2, so the pair is (1,2). For 5 pages there are 4 sides: (-1,0), (1,-1),
        /// (-1,2), (3,4).
        /// </summary>
        internal static (int pageIndex1, int pageIndex2)[] GetBookletPageArrangement(int pageCount)
        {
            // Rounds up to a whole number of folded sheets, at two sides per sheet. 0 or 1 page is
            // used as-is, so 0 yields an empty array and 1 yields (-1,0).
            var pageCountCeiled = pageCount <= 1 ? pageCount : (int)Math.Ceiling((double)pageCount / 4) * 2;

            (int pageIndex1, int pageIndex2)[] pageOrders = new (int pageIndex1, int pageIndex2)[pageCountCeiled];
            for (int i = 0; i < pageCountCeiled; i++)
            {
                // Counts down from the last slot of the rounded-up booklet. Slots past the real
                // page count stay blank.
                int page2 = pageCountCeiled * 2 - i - 1;
                if (page2 >= pageCount)
                {
                    page2 = DummyPageIndex;
                }

                bool isFirstLine = i % 2 == 0;
                pageOrders[i] = isFirstLine
                    ? (page2, i)
                    : (i, page2);
            }

            return pageOrders;
        }

        /// <summary>
        /// One-up and booklet layouts get their own controllers. Every other mode, including 2, 4
        /// and 8 pages per sheet, goes to MultiPageController.
        /// </summary>
        public static PageControllerInternal Create(PageSettings settings)
        {
            switch (settings.PrintLayoutMode)
            {
                case PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage:
                    return new SinglePageController(settings);
                case PrintLayoutMode.BookletMode:
                    return new BookletPageController(settings);
                default:
                    return new MultiPageController(settings);
            }
        }

        private PageControllerInternal(PageSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Converts a 1-based logical page number to the 1-based sheet side that prints it, or
        /// DummyPageIndex if it is outside the StartPage/EndPage range. With StartPage 3 in two-up
        /// mode, page 5 becomes 3, pageNumberCorrected becomes 2 and the result is 2/2+1 = 2.
        /// bookletPagesCount is only read in booklet mode.
        /// </summary>
        public int GetActualPageNumber(int pageNumber, int bookletPagesCount)
        {
            // EndPage is checked against the original number, before the StartPage shift.
            if (Settings.EndPage > 0 && pageNumber > Settings.EndPage)
            {
                return DummyPageIndex;
            }

            if (Settings.StartPage > 0)
            {
                pageNumber = pageNumber - Settings.StartPage + 1;
            }

            if (pageNumber <= 0)
            {
                return DummyPageIndex;
            }

            int pageNumberCorrected = pageNumber - 1;

            switch (Settings.PrintLayoutMode)
            {
                case PrintLayoutMode.OneLogicalPageOnSinglePhysicalPage:
                    return pageNumber;
                case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
                    return pageNumberCorrected / 2 + 1;
                case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
                    return pageNumberCorrected / 4 + 1;
                case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
                    return pageNumberCorrected / 8 + 1;
                case PrintLayoutMode.BookletMode:
                    // Booklet mode has no formula, so it searches for the side containing the
                    // zero-based page and returns that side's 1-based position.
                    var pageOrders = GetBookletPageArrangement(bookletPagesCount);
                    for (int i = 0; i < pageOrders.Length; i++)
                    {
                        (int pageIndex1, int pageIndex2) = pageOrders[i];
                        if (pageIndex1 == pageNumberCorrected || pageIndex2 == pageNumberCorrected)
                        {
                            return i + 1;
                        }
                    }

                    return DummyPageIndex;
            }

            return DummyPageIndex;
        }

        /// <summary>
        /// Builds the transform for the logical page at position step on a multi-up or booklet
        /// sheet. It scales, then rotates by GetRotateAngle, then translates by the Translates
        /// offset multiplied by the sheet size. A zero content or sheet dimension returns Identity,
        /// which avoids division by zero.
        /// </summary>
        private Matrix3x2 MakeMatrixFn(SizeF currentPageSize, int step)
        {
            if (currentPageSize.Width == 0 || currentPageSize.Height == 0 || (Settings.PageWidth == 0 || Settings.PageHeight == 0))
            {
                return Matrix3x2.Identity;
            }

            var rates = GetLogicalPageRates(Settings.PrintLayoutMode);
            // Layouts that rotate pages by a quarter turn swap sheet width and height when
            // computing the cell. Four-up does not rotate. Two-up on a 100x200 sheet gives a cell
            // of 200*0.5 by 100*1 = 100x100.
            var newPageSize = Settings.PrintLayoutMode == PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage
                ? new SizeF(Settings.PageWidth * rates.Width, Settings.PageHeight * rates.Height)
                : new SizeF(Settings.PageHeight * rates.Width, Settings.PageWidth * rates.Height);

            var translateMatrix = GetTranslateMatrix(step, Settings.PrintLayoutMode);
            Matrix3x2 scaleRotateMatrix;
            switch (Settings.Sizing)
            {
                case PageSizing.Fit:
                    // Fit stretches content to the cell on each axis independently.
                    scaleRotateMatrix = Matrix3x2.CreateScale(newPageSize.Width / currentPageSize.Width, newPageSize.Height / currentPageSize.Height);
                    break;
                case PageSizing.FitProportional:
                    // FitProportional applies the smaller axis ratio to both axes, so the content
                    // keeps its aspect ratio inside the cell.
                    scaleRotateMatrix =
                        Matrix3x2.CreateScale(Math.Min(newPageSize.Width / currentPageSize.Width, newPageSize.Height / currentPageSize.Height));
                    break;
                default:
                    // Any other sizing scales by the cell-to-sheet ratio, ignoring the content's
                    // own size.
                    scaleRotateMatrix = Matrix3x2.CreateScale(newPageSize.Width / Settings.PageWidth, newPageSize.Height / Settings.PageHeight);
                    break;
            }

            return MatrixEx.Translate(MatrixEx.Rotate(scaleRotateMatrix, GetRotateAngle(Settings.PrintLayoutMode), MatrixOrderEx.Append),
                Settings.PageWidth * translateMatrix.X, Settings.PageHeight * translateMatrix.Y, MatrixOrderEx.Append);
        }

        /// <summary>
        /// Cell size as a fraction of the sheet, before any width/height swap. For example,
        /// eight-up is 0.25 by 0.5.
        /// </summary>
        private static SizeF GetLogicalPageRates(PrintLayoutMode layoutMode)
        {
            switch (layoutMode)
            {
                case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
                case PrintLayoutMode.BookletMode:
                    return new SizeF(0.5f, 1f);
                case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
                    return new SizeF(0.5f, 0.5f);
                case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
                    return new SizeF(0.25f, 0.5f);
                default:
                    return new SizeF(1f, 1f);
            }
        }

        /// <summary>
        /// step must be below the table length for the mode (2, 4 or 8), or the array access
        /// throws. One-up needs no offset.
        /// </summary>
        private static Vector2 GetTranslateMatrix(int step, PrintLayoutMode layoutMode)
        {
            switch (layoutMode)
            {
                case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
                case PrintLayoutMode.BookletMode:
                    return Translates2[step];
                case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
                    return Translates4[step];
                case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
                    return Translates8[step];
                default:
                    return Vector2.Zero;
            }
        }

        /// <summary>
        /// Two-up, eight-up and booklet rotate content by a quarter turn (π/2 radians). Other modes
        /// keep it upright.
        /// </summary>
        private static float GetRotateAngle(PrintLayoutMode mode)
        {
            return mode == PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage ||
                    mode == PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage ||
                    mode == PrintLayoutMode.BookletMode
                ? (float)(Math.PI / 2)
                : 0;
        }

        public struct PageItem<TContent>
        {
            public readonly TContent Content;
            public readonly Matrix3x2 Transform;
            internal PageItem(TContent content, Matrix3x2 transform)
            {
                Content = content;
                Transform = transform;
            }
        }

        /// <summary>
        /// One output sheet: the placed items plus the sheet size the controller passed in.
        /// </summary>
        public struct Page<TContent>
        {
            private readonly float _width;
            private readonly float _height;
            public readonly PageItem<TContent>[] Content;
            internal Page(PageItem<TContent>[] content, float pageWidth = 0f, float pageHeight = 0f)
            {
                Content = content;
                _width = pageWidth;
                _height = pageHeight;
            }
            public float Width => _width;
            public float Height => _height;
        }

        private class BookletPageController : PageControllerInternal
        {
            public BookletPageController(PageSettings settings)
                : base(settings)
            {
            }

            /// <summary>
            /// Walks the booklet sheet sides in order and places up to two in-range pages on each,
            /// using step 0 for the first slot and step 1 for the second. A side with no printable
            /// page is not yielded. Pages are materialized into a list because the arrangement
            /// needs random access and the total count.
            /// </summary>
            public override IEnumerable<Page<TPage>> CombinePages<TPage>(IEnumerable<TPage> pages, Func<TPage, SizeF> pageSizeFn)
            {
                IList<TPage> pagesList = pages as IList<TPage> ?? pages.ToList();

                var bookletPageOrders = GetBookletPageArrangement(pagesList.Count);
                foreach ((int page1, int page2) in bookletPageOrders)
                {
                    var pageItems = new List<PageItem<TPage>>(2);

                    if (IsInRange(Settings, page1))
                    {
                        TPage pageContent = pagesList[page1];
                        var pageSize = pageSizeFn(pageContent);
                        pageItems.Add(new PageItem<TPage>(pageContent, MakeMatrixFn(pageSize, 0)));
                        // Clears each slot once it has been used. If the caller passed an IList,
                        // this writes into the caller's own list.
                        pagesList[page1] = default;
                    }

                    if (IsInRange(Settings, page2))
                    {
                        TPage pageContent = pagesList[page2];
                        var pageSize = pageSizeFn(pageContent);
                        pageItems.Add(new PageItem<TPage>(pageContent, MakeMatrixFn(pageSize, 1)));
                        pagesList[page2] = default;
                    }

                    if (pageItems.Count > 0)
                    {
                        yield return new Page<TPage>(pageItems.ToArray(), Settings.PageWidth, Settings.PageHeight);
                    }
                }
            }

            /// <summary>
            /// index is zero-based while StartPage and EndPage are 1-based. StartPage 3 with
            /// EndPage 5 accepts indexes 2 to 4. A dummy index of -1 always fails. A StartPage of 1
            /// or less, or an EndPage of 0 or less, leaves that bound open.
            /// </summary>
            private static bool IsInRange(PageSettings settings, int index)
            {
                return
                    index >= 0
                    && (settings.StartPage <= 1 || index >= settings.StartPage - 1)
                    && (settings.EndPage <= 0 || index < settings.EndPage);
            }
        }

        private class MultiPageController : PageControllerInternal
        {
            /// <summary>
            /// Stays 1 for any mode other than 2, 4 or 8 per sheet. That yields one page per sheet
            /// with a zero offset.
            /// </summary>
            private readonly int _numPagesOnSheet = 1;

            public MultiPageController(PageSettings settings)
                : base(settings)
            {
                switch (Settings.PrintLayoutMode)
                {
                    case PrintLayoutMode.TwoLogicalPagesOnSinglePhysicalPage:
                        _numPagesOnSheet = 2;
                        break;
                    case PrintLayoutMode.FourLogicalPagesOnSinglePhysicalPage:
                        _numPagesOnSheet = 4;
                        break;
                    case PrintLayoutMode.EightLogicalPagesOnSinglePhysicalPage:
                        _numPagesOnSheet = 8;
                        break;
                }
            }

            /// <summary>
            /// Lazily groups in-range pages into sheets of _numPagesOnSheet items. Each item's step
            /// is its position on the sheet. Nothing runs until the result is enumerated.
            /// </summary>
            public override IEnumerable<Page<TPage>> CombinePages<TPage>(IEnumerable<TPage> pages, Func<TPage, SizeF> pageSizeFn)
            {
                int pageIndex = 0;
                var numPagesOnSheet = this._numPagesOnSheet;
                var stepCounter = 0;
                var items = new List<PageItem<TPage>>(numPagesOnSheet);

                foreach (var pageContent in pages)
                {
                    pageIndex++;
                    // pageIndex is 1-based here. Pages before StartPage or after EndPage are
                    // skipped and do not advance stepCounter.
                    if ((Settings.EndPage > 0 && pageIndex > Settings.EndPage) ||
                        (Settings.StartPage > 1 && pageIndex < Settings.StartPage))
                    {
                        continue;
                    }

                    stepCounter++;
                    var pageSize = pageSizeFn(pageContent);
                    var newPageItem = new PageItem<TPage>(pageContent, MakeMatrixFn(pageSize, stepCounter - 1));
                    items.Add(newPageItem);

                    // Sheet breaks are keyed on stepCounter, so sheets fill from StartPage onwards.
                    if (stepCounter == numPagesOnSheet)
                    {
                        yield return new Page<TPage>(items.ToArray(), Settings.PageWidth, Settings.PageHeight);
                        stepCounter = 0;
                        items.Clear();
                    }
                }

                // A last partly filled sheet is still emitted; with 5 pages four-up, the second
                // sheet holds one item at step 0.
                if (items.Any())
                {
                    yield return new Page<TPage>(items.ToArray(), Settings.PageWidth, Settings.PageHeight);
                }
            }
        }

        private class SinglePageController : PageControllerInternal
        {
            public SinglePageController(PageSettings settings)
                : base(settings)
            {
            }

            /// <summary>
            /// Emits one sheet per in-range page. A sheet dimension that is 0 or less in the
            /// settings falls back to the content's own size.
            /// </summary>
            public override IEnumerable<Page<TPage>> CombinePages<TPage>(IEnumerable<TPage> pages, Func<TPage, SizeF> pageSizeFn)
            {
                int pageIndex = 0;

                foreach (var pageContent in pages)
                {
                    pageIndex++;
                    if ((Settings.EndPage > 0 && pageIndex > Settings.EndPage) ||
                        (Settings.StartPage > 1 && pageIndex < Settings.StartPage))
                    {
                        continue;
                    }

                    var pageSize = pageSizeFn(pageContent);
                    var newPageItem = new PageItem<TPage>(pageContent, SingleMakeMatrixFn(pageSize));
                    yield return new Page<TPage>(new[] { newPageItem },
                        Settings.PageWidth > 0 ? Settings.PageWidth : pageSize.Width,
                        Settings.PageHeight > 0 ? Settings.PageHeight : pageSize.Height);
                }
            }

            /// <summary>
            /// Fits content inside the sheet margins. The scale is prepended to the margin
            /// translation. A zero content dimension or DoNothing sizing returns Identity.
            /// </summary>
            private Matrix3x2 SingleMakeMatrixFn(SizeF pageSize)
            {
                if (pageSize.Width == 0 || pageSize.Height == 0 || Settings.Sizing == PageSizing.DoNothing)
                {
                    return Matrix3x2.Identity;
                }

                // For example, PageWidth 850 with 25 on each side and content 400 wide gives sx =
                // 800/400 = 2.
                float sx = (Settings.PageWidth - Settings.MarginLeft - Settings.MarginRight) / pageSize.Width;
                // Without a sheet height there is no vertical limit, so the vertical scale follows
                // sx.
                float sy = Settings.PageHeight > 0
                    ? (Settings.PageHeight - Settings.MarginTop - Settings.MarginBottom) / pageSize.Height
                    : sx;

                if (Settings.Sizing == PageSizing.FitProportional)
                    sx = sy = Math.Min(sx, sy);

                return MatrixEx.Scale(Matrix3x2.CreateTranslation(Settings.MarginLeft, Settings.MarginTop), sx, sy, MatrixOrderEx.Prepend);
            }
        }
    }
}

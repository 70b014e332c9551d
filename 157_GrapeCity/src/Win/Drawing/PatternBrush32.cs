/*
 * Builds monochrome pattern brushes, one per PatternStyle value, from a static table of 8-by-8 bit
 * images, and caches them; it also wraps native bitmap handles in Bitmap32. A caller normally goes
 * through StyleToBrush, which switches on the style and reads the matching static property. On its
 * first read, that property calls GetPattern, which takes the table row at the style's integer
 * value and wraps it in a new 8-by-8, one-plane, one-bit Bitmap32. The property then passes that
 * bitmap's Handle to Encoding32.CreatePatternBrush through the Bitmap32 constructor of
 * PatternBrush32. Cached brushes stay in static fields that this class never resets, so every
 * caller shares them, while each GetPattern call makes a fresh bitmap. Both classes store their
 * native handle through SetNative from GdiBase and throw on Clone.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Win.Drawing
{
    /// <summary>
    /// パターンブラシを表すクラスです。
    /// </summary>
    internal sealed class PatternBrush32 : GdiBase
    {
        #region メンバ

        /// <summary>
        /// Each static field below is a lazily filled cache for one style. It stays null until its
        /// matching property getter first runs, then holds the single shared brush for that style.
        /// No code in this class sets any of them back to null.
        /// </summary>
        private static PatternBrush32 _horizontal = null;
        private static PatternBrush32 _vertical = null;
        private static PatternBrush32 _forwardDiagonal = null;
        private static PatternBrush32 _backwardDiagonal = null;
        private static PatternBrush32 _largeGrid = null;
        private static PatternBrush32 _diagonalCross = null;

        /// <summary>
        /// Cache fields for the percentage styles. _percent5 is filled from PatternStyle.Percent05,
        /// so the enum member and the field name differ in spelling.
        /// </summary>
        private static PatternBrush32 _percent5 = null;
        private static PatternBrush32 _percent10 = null;
        private static PatternBrush32 _percent20 = null;
        private static PatternBrush32 _percent25 = null;
        private static PatternBrush32 _percent30 = null;
        private static PatternBrush32 _percent40 = null;
        private static PatternBrush32 _percent50 = null;
        private static PatternBrush32 _percent60 = null;
        private static PatternBrush32 _percent70 = null;
        private static PatternBrush32 _percent75 = null;
        private static PatternBrush32 _percent80 = null;
        private static PatternBrush32 _percent90 = null;

        /// <summary>
        /// Cache fields for the light, dark and wide diagonal styles. Each is filled only by the
        /// property of the same name.
        /// </summary>
        private static PatternBrush32 _lightDownwardDiagonal = null;
        private static PatternBrush32 _lightUpwardDiagonal = null;
        private static PatternBrush32 _darkDownwardDiagonal = null;
        private static PatternBrush32 _darkUpwardDiagonal = null;
        private static PatternBrush32 _wideDownwardDiagonal = null;
        private static PatternBrush32 _wideUpwardDiagonal = null;

        /// <summary>
        /// Cache fields for the vertical and horizontal stripe variants. Each is filled on the
        /// first read of its property.
        /// </summary>
        private static PatternBrush32 _lightVertical = null;
        private static PatternBrush32 _lightHorizontal = null;
        private static PatternBrush32 _narrowVertical = null;
        private static PatternBrush32 _narrowHorizontal = null;
        private static PatternBrush32 _darkVertical = null;
        private static PatternBrush32 _darkHorizontal = null;

        /// <summary>
        /// Cache fields for the dashed styles. Each is filled on the first read of the Dashed
        /// property with the same suffix.
        /// </summary>
        private static PatternBrush32 _dashedDownwardDiagonal = null;
        private static PatternBrush32 _dashedUpwardDiagonal = null;
        private static PatternBrush32 _dashedHorizontal = null;
        private static PatternBrush32 _dashedVertical = null;

        /// <summary>
        /// Cache fields for the confetti, zigzag and wave styles. Each stays null until its
        /// property is read.
        /// </summary>
        private static PatternBrush32 _smallConfetti = null;
        private static PatternBrush32 _largeConfetti = null;
        private static PatternBrush32 _zigZag = null;
        private static PatternBrush32 _wave = null;

        /// <summary>
        /// Cache fields for the brick, weave and plaid styles. Each is filled from GetPattern on
        /// first use.
        /// </summary>
        private static PatternBrush32 _diagonalBrick = null;
        private static PatternBrush32 _horizontalBrick = null;
        private static PatternBrush32 _weave = null;
        private static PatternBrush32 _plaid = null;

        /// <summary>
        /// Cache fields for the divot and dotted styles. Each is filled lazily like the rest.
        /// </summary>
        private static PatternBrush32 _divot = null;
        private static PatternBrush32 _dottedGrid = null;
        private static PatternBrush32 _dottedDiamond = null;

        /// <summary>
        /// Cache fields for the shingle and trellis styles.
        /// </summary>
        private static PatternBrush32 _shingle = null;
        private static PatternBrush32 _trellis = null;

        /// <summary>
        /// Cache fields for the sphere, small grid and checkerboard styles.
        /// </summary>
        private static PatternBrush32 _sphere = null;
        private static PatternBrush32 _smallGrid = null;
        private static PatternBrush32 _smallCheckerBoard = null;
        private static PatternBrush32 _largeCheckerBoard = null;

        /// <summary>
        /// Cache fields for the two diamond styles. They are the last cached brushes and are filled
        /// like the others.
        /// </summary>
        private static PatternBrush32 _outlinedDiamond = null;
        private static PatternBrush32 _solidDiamond = null;

        /// <summary>
        /// Bit image table read only by GetPattern, which indexes it by (int)patternStyle. A style
        /// whose integer value is 3 therefore reads patterns[3], so the row order must follow the
        /// numeric order of PatternStyle. An enum value past the last row throws
        /// IndexOutOfRangeException. Each row holds eight UInt16 values, matching the height of 8
        /// that GetPattern passes. A row edited here only affects brushes built after the edit,
        /// since each built brush is cached.
        /// </summary>
        private static UInt16[][] patterns ={
											   new UInt16[8] {0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF, 0x0000},
											   new UInt16[8] {0xFFFE, 0xFFFE, 0xFFFE, 0xFFFE, 0xFFFE, 0xFFFE, 0xFFFE, 0xFFFE},
											   new UInt16[8] {0xFF7F, 0xFFBF, 0xFFDF, 0xFFEF, 0xFFF7, 0xFFFB, 0xFFFD, 0xFFFE},
											   new UInt16[8] {0xFFFE, 0xFFFD, 0xFFFB, 0xFFF7, 0xFFEF, 0xFFDF, 0xFFBF, 0xFF7F},
											   new UInt16[8] {0xFF00, 0xFFF7, 0xFFF7, 0xFFF7, 0xFFF7, 0xFFF7, 0xFFF7, 0xFFF7},
											   new UInt16[8] {0xFF3F, 0xFF3F, 0xFFDE, 0xFFED, 0xFFF3, 0xFFF3, 0xFFED, 0xFFDE},
											   new UInt16[8] {0xFF7F, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFF7, 0xFFFF, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFF7F, 0xFFFF, 0xFFF7, 0xFFFF, 0xFF7F, 0xFFFF, 0xFFF7, 0xFFFF},
											   new UInt16[8] {0xFF77, 0xFFFF, 0xFFDD, 0xFFFF, 0xFF77, 0xFFFF, 0xFFDD, 0xFFFF},
											   new UInt16[8] {0xFF77, 0xFFDD, 0xFF77, 0xFFDD, 0xFF77, 0xFFDD, 0xFF77, 0xFFDD},
											   new UInt16[8] {0xFF77, 0xFFAA, 0xFFDD, 0xFFAA, 0xFF77, 0xFFAA, 0xFFDD, 0xFFAA},
											   new UInt16[8] {0xFF55, 0xFFAB, 0xFF55, 0xFFAA, 0xFF55, 0xFFBA, 0xFF55, 0xFFAA},
											   new UInt16[8] {0x5555, 0xAAAA, 0x5555, 0xAAAA, 0x5555, 0xAAAA, 0x5555, 0xAAAA},
											   new UInt16[8] {0xFF55, 0xFF44, 0xFF55, 0xFF88, 0xFF55, 0xFF44, 0xFF55, 0xFF88},
											   new UInt16[8] {0xFF11, 0xFF44, 0xFF11, 0xFF44, 0xFF11, 0xFF44, 0xFF11, 0xFF44},
											   new UInt16[8] {0xFF11, 0xFF00, 0xFF44, 0xFF00, 0xFF11, 0xFF00, 0xFF44, 0xFF00},
											   new UInt16[8] {0xFF10, 0xFF00, 0xFF01, 0xFF00, 0xFF10, 0xFF00, 0xFF01, 0xFF00},
											   new UInt16[8] {0xFF10, 0xFF00, 0xFF00, 0xFF00, 0xFF01, 0xFF00, 0xFF00, 0xFF00},
											   new UInt16[8] {0xFF77, 0xFFBB, 0xFFDD, 0xFFEE, 0xFF77, 0xFFBB, 0xFFDD, 0xFFEE},
											   new UInt16[8] {0xFF77, 0xFFEE, 0xFFDD, 0xFFBB, 0xFF77, 0xFFEE, 0xFFDD, 0xFFBB},
											   new UInt16[8] {0xFF33, 0xFF99, 0xFFCC, 0xFF66, 0xFF33, 0xFF99, 0xFFCC, 0xFF66},
											   new UInt16[8] {0xFF33, 0xFF66, 0xFFCC, 0xFF99, 0xFF33, 0xFF66, 0xFFCC, 0xFF99},
											   new UInt16[8] {0xFF1F, 0xFF8F, 0xFFC7, 0xFFE3, 0xFFF1, 0xFFF8, 0xFF7C, 0xFF3E},
											   new UInt16[8] {0xFF1F, 0xFF3E, 0xFF7C, 0xFFF8, 0xFFF1, 0xFFE3, 0xFFC7, 0xFF8F},
											   new UInt16[8] {0xFF77, 0xFF77, 0xFF77, 0xFF77, 0xFF77, 0xFF77, 0xFF77, 0xFF77},
											   new UInt16[8] {0xFF00, 0xFFFF, 0xFFFF, 0xFFFF, 0xFF00, 0xFFFF, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFF55, 0xFF55, 0xFF55, 0xFF55, 0xFF55, 0xFF55, 0xFF55, 0xFF55},
											   new UInt16[8] {0xFF00, 0xFFFF, 0xFF00, 0xFFFF, 0xFF00, 0xFFFF, 0xFF00, 0xFFFF},
											   new UInt16[8] {0xFF33, 0xFF33, 0xFF33, 0xFF33, 0xFF33, 0xFF33, 0xFF33, 0xFF33},
											   new UInt16[8] {0xFF00, 0xFF00, 0xFFFF, 0xFFFF, 0xFF00, 0xFF00, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFF77, 0xFFBB, 0xFFDD, 0xFFEE, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFFEE, 0xFFDD, 0xFFBB, 0xFF77, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFF0F, 0xFFFF, 0xFFFF, 0xFFFF, 0xFFF0, 0xFFFF, 0xFFFF, 0xFFFF},
											   new UInt16[8] {0xFF7F, 0xFF7F, 0xFF7F, 0xFF7F, 0xFFF7, 0xFFF7, 0xFFF7, 0xFFF7},
											   new UInt16[8] {0xFF7F, 0xFFEF, 0xFFFD, 0xFFBF, 0xFFFB, 0xFFDF, 0xFFFE, 0xFFF7},
											   new UInt16[8] {0xFF3F, 0xFF27, 0xFFE4, 0xFFFC, 0xFFCF, 0xFF4E, 0xFF72, 0xFFF3},
											   new UInt16[8] {0xFF7B, 0xFFB7, 0xFFCF, 0xFFFC, 0xFF7B, 0xFFB7, 0xFFCF, 0xFFFC},
											   new UInt16[8] {0xFF6D, 0xFF9F, 0xFFFF, 0xFFF3, 0xFF6D, 0xFF9F, 0xFFFF, 0xFFF3},
											   new UInt16[8] {0xFF3F, 0xFF7F, 0xFFFE, 0xFFFD, 0xFFFB, 0xFFF3, 0xFFED, 0xFFDE},
											   new UInt16[8] {0xFF00, 0xFFF7, 0xFFF7, 0xFFF7, 0xFF00, 0xFF7F, 0xFF7F, 0xFF7F},
											   new UInt16[8] {0xFF77, 0xFFEB, 0xFFDD, 0xFFAE, 0xFF77, 0xFFAB, 0xFFDD, 0xFFBA},
											   new UInt16[8] {0xFF7F, 0xFF7F, 0xFF7F, 0xFF7F, 0xFF55, 0xFF55, 0xFF55, 0xFF55},
											   new UInt16[8] {0xFFBF, 0xFF7F, 0xFFBF, 0xFFFF, 0xFFF7, 0xFFFB, 0xFFF7, 0xFFFF},
											   new UInt16[8] {0xFF55, 0xFFFF, 0xFF7F, 0xFFFF, 0xFF7F, 0xFFFF, 0xFF7F, 0xFFFF},
											   new UInt16[8] {0xFF7F, 0xFFFF, 0xFFDD, 0xFFFF, 0xFFF7, 0xFFFF, 0xFFDD, 0xFFFF},
											   new UInt16[8] {0xFF7F, 0xFF7F, 0xFF7E, 0xFFBD, 0xFFDB, 0xFFE7, 0xFF99, 0xFFFE},
											   new UInt16[8] {0xFF00, 0xFF33, 0xFF00, 0xFFCC, 0xFF00, 0xFF33, 0xFF00, 0xFFCC},
											   new UInt16[8] {0xFF88, 0xFF67, 0xFF07, 0xFF07, 0xFF88, 0xFF76, 0xFF70, 0xFF70},
											   new UInt16[8] {0xFF00, 0xFF77, 0xFF77, 0xFF77, 0xFF00, 0xFF77, 0xFF77, 0xFF77},
											   new UInt16[8] {0xFF33, 0xFF33, 0xFFCC, 0xFFCC, 0xFF33, 0xFF33, 0xFFCC, 0xFFCC},
											   new UInt16[8] {0xFF0F, 0xFF0F, 0xFF0F, 0xFF0F, 0xFFF0, 0xFFF0, 0xFFF0, 0xFFF0},
											   new UInt16[8] {0xFF7F, 0xFFBE, 0xFFDD, 0xFFEB, 0xFFF7, 0xFFEB, 0xFFDD, 0xFFBE},
											   new UInt16[8] {0xFF7F, 0xFFE3, 0xFF1C, 0xFF08, 0xFF1C, 0xFF3E, 0xFF7F, 0xFFFF}
										   };

        #endregion

        #region シンボルプロパティ
        /// <summary>
        /// 背景色：前景色、横縞。
        /// </summary>
        public static PatternBrush32 Horizontal
        {
            // Every style property follows the same lazy pattern: build on the first read, then
            // return the cached instance.
            get
            {
                // Only the first read finds null and pays for a GetPattern bitmap plus a native
                // brush. Later reads skip straight to the return, so the same object comes back
                // each time.
                if (_horizontal == null)
                    _horizontal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Horizontal));

                // Returns the shared instance, so anything done to it is seen by every other
                // caller of Horizontal and of StyleToBrush(PatternStyle.Horizontal).
                return _horizontal;
            }
        }

        /// <summary>
        /// 背景色：前景色、縦縞。
        /// </summary>
        public static PatternBrush32 Vertical
        {
            // Same lazy build as Horizontal, keyed on PatternStyle.Vertical and cached in
            // _vertical.
            get
            {
                if (_vertical == null)
                    _vertical = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Vertical));

                return _vertical;
            }
        }

        /// <summary>
        /// 背景色：前景色、右上斜線。
        /// </summary>
        public static PatternBrush32 ForwordDiagonal
        {
            // The property is named ForwordDiagonal while the enum member and field use
            // ForwardDiagonal. StyleToBrush maps PatternStyle.ForwardDiagonal to this property.
            get
            {
                if (_forwardDiagonal == null)
                    _forwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.ForwardDiagonal));

                return _forwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、右下斜線。
        /// </summary>
        public static PatternBrush32 BackwardDiagonal
        {
            // Lazy build from PatternStyle.BackwardDiagonal, cached in _backwardDiagonal.
            get
            {
                if (_backwardDiagonal == null)
                    _backwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.BackwardDiagonal));

                return _backwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、大網。
        /// </summary>
        public static PatternBrush32 LargeGrid
        {
            get
            {
                if (_largeGrid == null)
                    _largeGrid = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LargeGrid));

                return _largeGrid;
            }
        }

        /// <summary>
        /// 背景色：前景色、斜線、格子。
        /// </summary>
        public static PatternBrush32 DiagonalCross
        {
            get
            {
                if (_diagonalCross == null)
                    _diagonalCross = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DiagonalCross));

                return _diagonalCross;
            }
        }

        /// <summary>
        /// 背景色：前景色、5％。
        /// </summary>
        public static PatternBrush32 Percent5
        {
            // This getter asks for PatternStyle.Percent05, so the table row used is the one at
            // Percent05's integer value.
            get
            {
                if (_percent5 == null)
                    _percent5 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent05));

                return _percent5;
            }
        }

        /// <summary>
        /// 背景色：前景色、10%。
        /// </summary>
        public static PatternBrush32 Percent10
        {
            get
            {
                if (_percent10 == null)
                    _percent10 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent10));

                return _percent10;
            }
        }

        /// <summary>
        /// 背景色：前景色、20％。
        /// </summary>
        public static PatternBrush32 Percent20
        {
            get
            {
                if (_percent20 == null)
                    _percent20 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent20));

                return _percent20;
            }
        }

        /// <summary>
        /// 背景色：前景色、25％。
        /// </summary>
        public static PatternBrush32 Percent25
        {
            get
            {
                if (_percent25 == null)
                    _percent25 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent25));

                return _percent25;
            }
        }

        /// <summary>
        /// 背景色：前景色、30％。
        /// </summary>
        public static PatternBrush32 Percent30
        {
            get
            {
                if (_percent30 == null)
                    _percent30 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent30));

                return _percent30;
            }
        }

        /// <summary>
        /// 背景色：前景色、40％。
        /// </summary>
        public static PatternBrush32 Percent40
        {
            get
            {
                if (_percent40 == null)
                    _percent40 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent40));

                return _percent40;
            }
        }

        /// <summary>
        /// 背景色：前景色、50％。
        /// </summary>
        public static PatternBrush32 Percent50
        {
            // Lazy build from PatternStyle.Percent50. Like every percent getter, it reads one
            // table row chosen by the enum's integer value.
            get
            {
                if (_percent50 == null)
                    _percent50 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent50));

                return _percent50;
            }
        }

        /// <summary>
        /// 背景色：前景色、60％。
        /// </summary>
        public static PatternBrush32 Percent60
        {
            get
            {
                if (_percent60 == null)
                    _percent60 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent60));

                return _percent60;
            }
        }

        /// <summary>
        /// 背景色：前景色、70％。
        /// </summary>
        public static PatternBrush32 Percent70
        {
            get
            {
                if (_percent70 == null)
                    _percent70 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent70));

                return _percent70;
            }
        }

        /// <summary>
        /// 背景色：前景色、75％。
        /// </summary>
        public static PatternBrush32 Percent75
        {
            get
            {
                if (_percent75 == null)
                    _percent75 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent75));

                return _percent75;
            }
        }

        /// <summary>
        /// 背景色：前景色、80％。
        /// </summary>
        public static PatternBrush32 Percent80
        {
            get
            {
                if (_percent80 == null)
                    _percent80 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent80));

                return _percent80;
            }
        }

        /// <summary>
        /// 背景色：前景色、90％。
        /// </summary>
        public static PatternBrush32 Percent90
        {
            get
            {
                if (_percent90 == null)
                    _percent90 = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Percent90));

                return _percent90;
            }
        }

        /// <summary>
        /// 背景色：前景色、細い右下斜線。
        /// </summary>
        public static PatternBrush32 LightDownwardDiagonal
        {
            // Lazy build from PatternStyle.LightDownwardDiagonal, cached in
            // _lightDownwardDiagonal.
            get
            {
                if (_lightDownwardDiagonal == null)
                    _lightDownwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LightDownwardDiagonal));

                return _lightDownwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、細い右上斜線。
        /// </summary>
        public static PatternBrush32 LightUpwardDiagonal
        {
            get
            {
                if (_lightUpwardDiagonal == null)
                    _lightUpwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LightUpwardDiagonal));

                return _lightUpwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い右下斜線（間隔が狭い）。
        /// </summary>
        public static PatternBrush32 DarkDownwardDiagonal
        {
            get
            {
                if (_darkDownwardDiagonal == null)
                    _darkDownwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DarkDownwardDiagonal));

                return _darkDownwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い右上斜線（間隔が狭い）。
        /// </summary>
        public static PatternBrush32 DarkUpwardDiagonal
        {
            get
            {
                if (_darkUpwardDiagonal == null)
                    _darkUpwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DarkUpwardDiagonal));

                return _darkUpwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い右下斜線（間隔が広い）。
        /// </summary>
        public static PatternBrush32 WideDownwardDiagonal
        {
            get
            {
                if (_wideDownwardDiagonal == null)
                    _wideDownwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.WideDownwardDiagonal));

                return _wideDownwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い右上斜線（間隔が広い）。
        /// </summary>
        public static PatternBrush32 WideUpwardDiagonal
        {
            get
            {
                if (_wideUpwardDiagonal == null)
                    _wideUpwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.WideUpwardDiagonal));

                return _wideUpwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、細い縦縞。
        /// </summary>
        public static PatternBrush32 LightVertical
        {
            // Lazy build from PatternStyle.LightVertical, cached in _lightVertical.
            get
            {
                if (_lightVertical == null)
                    _lightVertical = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LightVertical));

                return _lightVertical;
            }
        }

        /// <summary>
        /// 背景色：前景色、細い横縞。
        /// </summary>
        public static PatternBrush32 LightHorizontal
        {
            get
            {
                if (_lightHorizontal == null)
                    _lightHorizontal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LightHorizontal));

                return _lightHorizontal;
            }
        }

        /// <summary>
        /// 背景色：前景色、狭い縦縞。
        /// </summary>
        public static PatternBrush32 NarrowVertical
        {
            get
            {
                if (_narrowVertical == null)
                    _narrowVertical = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.NarrowVertical));

                return _narrowVertical;
            }
        }

        /// <summary>
        /// 背景色：前景色、狭い横縞。
        /// </summary>
        public static PatternBrush32 NarrowHorizontal
        {
            get
            {
                if (_narrowHorizontal == null)
                    _narrowHorizontal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.NarrowHorizontal));

                return _narrowHorizontal;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い縦縞。
        /// </summary>
        public static PatternBrush32 DarkVertical
        {
            get
            {
                if (_darkVertical == null)
                    _darkVertical = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DarkVertical));

                return _darkVertical;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い横縞。
        /// </summary>
        public static PatternBrush32 DarkHorizontal
        {
            get
            {
                if (_darkHorizontal == null)
                    _darkHorizontal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DarkHorizontal));

                return _darkHorizontal;
            }
        }

        /// <summary>
        /// 背景色：前景色、点線右下斜線。
        /// </summary>
        public static PatternBrush32 DashedDownwardDiagonal
        {
            // Lazy build from PatternStyle.DashedDownwardDiagonal, cached in
            // _dashedDownwardDiagonal.
            get
            {
                if (_dashedDownwardDiagonal == null)
                    _dashedDownwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DashedDownwardDiagonal));

                return _dashedDownwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、点線右上斜線。
        /// </summary>
        public static PatternBrush32 DashedUpwardDiagonal
        {
            get
            {
                if (_dashedUpwardDiagonal == null)
                    _dashedUpwardDiagonal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DashedUpwardDiagonal));

                return _dashedUpwardDiagonal;
            }
        }

        /// <summary>
        /// 背景色：前景色、点線横縞。
        /// </summary>
        public static PatternBrush32 DashedHorizontal
        {
            get
            {
                if (_dashedHorizontal == null)
                    _dashedHorizontal = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DashedHorizontal));

                return _dashedHorizontal;
            }
        }

        /// <summary>
        /// 背景色：前景色、点線縦縞。
        /// </summary>
        public static PatternBrush32 DashedVertical
        {
            get
            {
                if (_dashedVertical == null)
                    _dashedVertical = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DashedVertical));

                return _dashedVertical;
            }
        }

        /// <summary>
        /// 背景色：前景色、小紙吹雪。
        /// </summary>
        public static PatternBrush32 SmallConfetti
        {
            // Lazy build from PatternStyle.SmallConfetti, cached in _smallConfetti.
            get
            {
                if (_smallConfetti == null)
                    _smallConfetti = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.SmallConfetti));

                return _smallConfetti;
            }
        }

        /// <summary>
        /// 背景色：前景色、大紙吹雪。
        /// </summary>
        public static PatternBrush32 LargeConfetti
        {
            get
            {
                if (_largeConfetti == null)
                    _largeConfetti = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LargeConfetti));

                return _largeConfetti;
            }
        }

        /// <summary>
        /// 背景色：前景色、小ジグザグ。
        /// </summary>
        public static PatternBrush32 ZigZag
        {
            get
            {
                if (_zigZag == null)
                    _zigZag = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.ZigZag));

                return _zigZag;
            }
        }

        /// <summary>
        /// 背景色：前景色、うねり。
        /// </summary>
        public static PatternBrush32 Wave
        {
            get
            {
                if (_wave == null)
                    _wave = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Wave));

                return _wave;
            }
        }

        /// <summary>
        /// 背景色：前景色、斜レンガ。
        /// </summary>
        public static PatternBrush32 DiagonalBrick
        {
            get
            {
                if (_diagonalBrick == null)
                    _diagonalBrick = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DiagonalBrick));

                return _diagonalBrick;
            }
        }

        /// <summary>
        /// 背景色：前景色、レンガ。
        /// </summary>
        public static PatternBrush32 HorizontalBrick
        {
            get
            {
                if (_horizontalBrick == null)
                    _horizontalBrick = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.HorizontalBrick));

                return _horizontalBrick;
            }
        }

        /// <summary>
        /// 背景色：前景色、織物。
        /// </summary>
        public static PatternBrush32 Weave
        {
            get
            {
                if (_weave == null)
                    _weave = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Weave));

                return _weave;
            }
        }

        /// <summary>
        /// 背景色：前景色、格子。
        /// </summary>
        public static PatternBrush32 Plaid
        {
            get
            {
                if (_plaid == null)
                    _plaid = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Plaid));

                return _plaid;
            }
        }

        /// <summary>
        /// 背景色：前景色、スター。
        /// </summary>
        public static PatternBrush32 Divot
        {
            // The property name Divot matches the enum member PatternStyle.Divot, and it is cached
            // in _divot.
            get
            {
                if (_divot == null)
                    _divot = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Divot));

                return _divot;
            }
        }

        /// <summary>
        /// 背景色：前景色、網点。
        /// </summary>
        public static PatternBrush32 DottedGrid
        {
            get
            {
                if (_dottedGrid == null)
                    _dottedGrid = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DottedGrid));

                return _dottedGrid;
            }
        }

        /// <summary>
        /// 背景色：前景色、点線のダイヤ模様。
        /// </summary>
        public static PatternBrush32 DottedDiamond
        {
            get
            {
                if (_dottedDiamond == null)
                    _dottedDiamond = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.DottedDiamond));

                return _dottedDiamond;
            }
        }

        /// <summary>
        /// 背景色：前景色、木の葉右上がり。
        /// </summary>
        public static PatternBrush32 Shingle
        {
            get
            {
                if (_shingle == null)
                    _shingle = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Shingle));

                return _shingle;
            }
        }

        /// <summary>
        /// 背景色：前景色、柵。
        /// </summary>
        public static PatternBrush32 Trellis
        {
            get
            {
                if (_trellis == null)
                    _trellis = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Trellis));

                return _trellis;
            }
        }

        /// <summary>
        /// 背景色：前景色、球。
        /// </summary>
        public static PatternBrush32 Sphere
        {
            // Lazy build from PatternStyle.Sphere, cached in _sphere.
            get
            {
                if (_sphere == null)
                    _sphere = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.Sphere));

                return _sphere;
            }
        }

        /// <summary>
        /// 背景色：前景色、小格子。
        /// </summary>
        public static PatternBrush32 SmallGrid
        {
            get
            {
                if (_smallGrid == null)
                    _smallGrid = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.SmallGrid));

                return _smallGrid;
            }
        }

        /// <summary>
        /// 背景色：前景色、小市松。
        /// </summary>
        public static PatternBrush32 SmallCheckerBoard
        {
            get
            {
                if (_smallCheckerBoard == null)
                    _smallCheckerBoard = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.SmallCheckerBoard));

                return _smallCheckerBoard;
            }
        }

        /// <summary>
        /// 背景色：前景色、大市松。
        /// </summary>
        public static PatternBrush32 LargeCheckerBoard
        {
            get
            {
                if (_largeCheckerBoard == null)
                    _largeCheckerBoard = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.LargeCheckerBoard));

                return _largeCheckerBoard;
            }
        }

        /// <summary>
        /// 背景色：前景色、周囲のみ太い格子。
        /// </summary>
        public static PatternBrush32 OutlinedDiamond
        {
            get
            {
                if (_outlinedDiamond == null)
                    _outlinedDiamond = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.OutlinedDiamond));

                return _outlinedDiamond;
            }
        }

        /// <summary>
        /// 背景色：前景色、太い格子。
        /// </summary>
        public static PatternBrush32 SolidDiamond
        {
            // Last of the style properties. It follows the same first-read build and caching as
            // the rest.
            get
            {
                if (_solidDiamond == null)
                    _solidDiamond = new PatternBrush32(GetPattern(GrapeCity.Win.Views.PatternStyle.SolidDiamond));

                return _solidDiamond;
            }
        }

        #endregion

        #region コンストラクタ
        /// <summary>
        /// 指定された幅、高さ、およびビットイメージで定義されるパターン化されたブラシを作成します。
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bits"></param>
        public PatternBrush32(int width, int height, UInt16[] bits)
        {
            // Receives the temporary bitmap handle that is turned into the brush and then
            // released.
            IntPtr bitmap;
           
            // A null bits array is replaced by the one-word buffer {0xFFFF}, so
            // Encoding32.CreateBitmap never receives null from this overload. One plane and one
            // bit per pixel are fixed, so width and height are the only size inputs.
            bitmap = Encoding32.CreateBitmap(width, height, 1, 1, (bits == null) ? new UInt16[] { 0xFFFF } : bits);

            // The brush is created from the bitmap and stored through SetNative before the bitmap
            // is deleted. This order is required because the bitmap handle is still read at this
            // step.
            SetNative(Encoding32.CreatePatternBrush(bitmap));
            // The temporary bitmap handle is deleted as soon as the brush handle exists. This
            // constructor keeps no reference to it, so the brush handle is the only native object
            // this instance holds.
            Encoding32.DeleteObject(bitmap);
        }

        /// <summary>
        /// 指定された幅、高さ、およびビットイメージで定義されるパターン化されたブラシを作成します。
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bits"></param>
        public PatternBrush32(int width, int height, byte[] bits)
        {
            // Same steps as the UInt16[] overload, but with a byte buffer.
            IntPtr bitmap;

            // A null bits array becomes {255, 255}, two bytes giving the same 16 set bits as the
            // {0xFFFF} default of the UInt16[] overload.
            bitmap = Encoding32.CreateBitmap(width, height, 1, 1, (bits == null) ? new byte[] { 255,255 } : bits);

            // The brush is stored before the bitmap is deleted on the next line, the same order as
            // in the UInt16[] overload.
            SetNative(Encoding32.CreatePatternBrush(bitmap));
            Encoding32.DeleteObject(bitmap);
        }

        /// <summary>
        /// パターンとして使用するビットマップを指定してパターン化されたブラシを作成します。
        /// </summary>
        /// <param name="bitmap"></param>
        public PatternBrush32(Bitmap32 bitmap)
        {
            // Used by every cached style property. The Bitmap32 is not deleted here and stays
            // owned by the caller. A null bitmap throws NullReferenceException when Handle is
            // read.
            SetNative(Encoding32.CreatePatternBrush(bitmap.Handle));
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 指定されたスタイルに基づくビットマップを取得します。
        /// </summary>
        /// <param name="patternStyle"></param>
        /// <returns></returns>
        public static Bitmap32 GetPattern(GrapeCity.Win.Views.PatternStyle patternStyle)
        {
            // Makes a new Bitmap32 on every call and does not cache it. Example:
            // GetPattern(PatternStyle.Percent05) builds an 8-wide, 8-high, one-plane, one-bit
            // bitmap from patterns[(int)PatternStyle.Percent05]. The caller owns the returned
            // object.
            return new Bitmap32(8, 8, 1, 1, patterns[(int)patternStyle]);
        }

        /// <summary>
        /// 指定されたスタイルに基づくブラシを取得します。
        /// </summary>
        /// <param name="patternStyle"></param>
        /// <returns></returns>
        public static PatternBrush32 StyleToBrush(GrapeCity.Win.Views.PatternStyle patternStyle)
        {
            // Maps a style to its cached property, so repeated calls for one style return one
            // shared brush. For example, StyleToBrush(PatternStyle.Wave) reads Wave, which on its
            // first read calls GetPattern(PatternStyle.Wave) and wraps the result.
            switch (patternStyle)
            {
                case GrapeCity.Win.Views.PatternStyle.BackwardDiagonal:
                    return BackwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.DarkDownwardDiagonal:
                    return DarkDownwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.DarkHorizontal:
                    return DarkHorizontal;
                case GrapeCity.Win.Views.PatternStyle.DarkUpwardDiagonal:
                    return DarkUpwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.DarkVertical:
                    return DarkVertical;
                case GrapeCity.Win.Views.PatternStyle.DashedDownwardDiagonal:
                    return DashedDownwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.DashedHorizontal:
                    return DashedHorizontal;
                case GrapeCity.Win.Views.PatternStyle.DashedUpwardDiagonal:
                    return DashedUpwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.DashedVertical:
                    return DashedVertical;
                case GrapeCity.Win.Views.PatternStyle.DiagonalBrick:
                    return DiagonalBrick;
                case GrapeCity.Win.Views.PatternStyle.DiagonalCross:
                    return DiagonalCross;
                case GrapeCity.Win.Views.PatternStyle.Divot:
                    return Divot;
                case GrapeCity.Win.Views.PatternStyle.DottedDiamond:
                    return DottedDiamond;
                case GrapeCity.Win.Views.PatternStyle.DottedGrid:
                    return DottedGrid;
                // This case is where the spelling differs: the enum member ForwardDiagonal maps to
                // the ForwordDiagonal property.
                case GrapeCity.Win.Views.PatternStyle.ForwardDiagonal:
                    return ForwordDiagonal;
                case GrapeCity.Win.Views.PatternStyle.Horizontal:
                    return Horizontal;
                case GrapeCity.Win.Views.PatternStyle.HorizontalBrick:
                    return HorizontalBrick;
                case GrapeCity.Win.Views.PatternStyle.LargeCheckerBoard:
                    return LargeCheckerBoard;
                case GrapeCity.Win.Views.PatternStyle.LargeConfetti:
                    return LargeConfetti;
                case GrapeCity.Win.Views.PatternStyle.LargeGrid:
                    return LargeGrid;
                case GrapeCity.Win.Views.PatternStyle.LightDownwardDiagonal:
                    return LightDownwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.LightHorizontal:
                    return LightHorizontal;
                case GrapeCity.Win.Views.PatternStyle.LightUpwardDiagonal:
                    return LightUpwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.LightVertical:
                    return LightVertical;
                case GrapeCity.Win.Views.PatternStyle.NarrowHorizontal:
                    return NarrowHorizontal;
                case GrapeCity.Win.Views.PatternStyle.NarrowVertical:
                    return NarrowVertical;
                case GrapeCity.Win.Views.PatternStyle.OutlinedDiamond:
                    return OutlinedDiamond;
                // Percent05 in the enum maps to the Percent5 property, whose getter passes
                // Percent05 back to GetPattern.
                case GrapeCity.Win.Views.PatternStyle.Percent05:
                    return Percent5;
                case GrapeCity.Win.Views.PatternStyle.Percent10:
                    return Percent10;
                case GrapeCity.Win.Views.PatternStyle.Percent20:
                    return Percent20;
                case GrapeCity.Win.Views.PatternStyle.Percent25:
                    return Percent25;
                case GrapeCity.Win.Views.PatternStyle.Percent30:
                    return Percent30;
                case GrapeCity.Win.Views.PatternStyle.Percent40:
                    return Percent40;
                case GrapeCity.Win.Views.PatternStyle.Percent50:
                    return Percent50;
                case GrapeCity.Win.Views.PatternStyle.Percent60:
                    return Percent60;
                case GrapeCity.Win.Views.PatternStyle.Percent70:
                    return Percent70;
                case GrapeCity.Win.Views.PatternStyle.Percent75:
                    return Percent75;
                case GrapeCity.Win.Views.PatternStyle.Percent80:
                    return Percent80;
                case GrapeCity.Win.Views.PatternStyle.Percent90:
                    return Percent90;
                case GrapeCity.Win.Views.PatternStyle.Plaid:
                    return Plaid;
                case GrapeCity.Win.Views.PatternStyle.Shingle:
                    return Shingle;
                case GrapeCity.Win.Views.PatternStyle.SmallCheckerBoard:
                    return SmallCheckerBoard;
                case GrapeCity.Win.Views.PatternStyle.SmallConfetti:
                    return SmallConfetti;
                case GrapeCity.Win.Views.PatternStyle.SmallGrid:
                    return SmallGrid;
                case GrapeCity.Win.Views.PatternStyle.SolidDiamond:
                    return SolidDiamond;
                case GrapeCity.Win.Views.PatternStyle.Sphere:
                    return Sphere;
                case GrapeCity.Win.Views.PatternStyle.Trellis:
                    return Trellis;
                case GrapeCity.Win.Views.PatternStyle.Vertical:
                    return Vertical;
                case GrapeCity.Win.Views.PatternStyle.Wave:
                    return Wave;
                case GrapeCity.Win.Views.PatternStyle.Weave:
                    return Weave;
                case GrapeCity.Win.Views.PatternStyle.WideDownwardDiagonal:
                    return WideDownwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.WideUpwardDiagonal:
                    return WideUpwardDiagonal;
                case GrapeCity.Win.Views.PatternStyle.ZigZag:
                    return ZigZag;
            }
            // Any style value that matches no case above returns null rather than throwing.
            // Callers must handle a null brush.
            return null;
        }

        #endregion

        #region Cloneの実装
        /// <summary>
        /// 戻り値として通知できない非サポートの Clone() メソッド。
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object Clone()
        {
            // Always throws NotSupportedException. EditorBrowsableState.Never hides the member
            // from editor completion lists.
            throw new NotSupportedException();
        }

        #endregion

    }

    /// <summary>
    /// ビットマップオブジェクトを表すクラスです。
    /// </summary>
    internal sealed class Bitmap32 : GdiBase
    {
        #region プロパティ

        /// <summary>
        /// Size, Height and Width read these fields. Only the planes-and-bitCount constructor and
        /// the Graphics32 constructor assign them.
        /// </summary>
        private int _width;
        private int _height;

        /// <summary>
        /// ビットマップのサイズ（ピクセル数）を取得します。
        /// </summary>
        public System.Drawing.Size Size
        {
            get
            {
                // Builds a new System.Drawing.Size on each read from the stored width and height.
                return new System.Drawing.Size(_width, _height);
            }
        }

        /// <summary>
        /// ビットマップの高さ（ピクセル数）を取得します。
        /// </summary>
        public int Height
        {
            // Returns the height recorded at construction.
            get { return _height; }
        }

        /// <summary>
        /// ビットマップの幅（ピクセル数）を取得します。
        /// </summary>
        public int Width
        {
            // Returns the width recorded at construction.
            get { return _width; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 指定された幅と高さで、ビットマップを作成します。 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Bitmap32(int width, int height)
            : this(width, height, 1, 1)
        {
        }

        /// <summary>
        /// 指定した幅、高さ、ピクセルあたりの色平面数、ピクセルあたりのビット数で、ビットマップを作成します。 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="planes"></param>
        /// <param name="bitCount"></param>
        /// <remarks>
        /// bitsは、0に初期化されます。
        /// </remarks>
        public Bitmap32(int width, int height, int planes, int bitCount)
            : this(width, height, planes, bitCount, null)
        {
        }

        /// <summary>
        /// 指定された幅、高さ、ピクセルあたりの色平面数、ピクセルあたりのビット数、およびビットイメージで、ビットマップを作成します。 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="planes"></param>
        /// <param name="bitCount"></param>
        /// <param name="bits"></param>
        public Bitmap32(int width, int height, int planes, int bitCount, UInt16[] bits)
        {
            // Receives the native handle, which this object keeps through SetNative and does not
            // delete in any constructor shown.
            IntPtr bitmap;

            // Unlike the other bits overloads, this one passes bits to Encoding32.CreateBitmap
            // unchanged, including null. The two shorter constructors chain here with planes and
            // bitCount of 1 and bits of null.
            bitmap = Encoding32.CreateBitmap(width, height, planes, bitCount, bits);
            // Stores the handle before recording the size, so Handle is set by the time the
            // constructor returns.
            SetNative(bitmap);
            // Records the requested width and height, not values read back from the native bitmap.
            _width = width;
            _height = height;
        }

        /// <summary>
        /// 指定されたデバイスコンテキストに対して指定した幅と高さの互換性のあるビットマップを使用して、ビットマップを作成します。 
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public Bitmap32(Graphics32 graphics, int width, int height)
        {
            // Receives the handle made for the device context of the given Graphics32.
            IntPtr bitmap;

            // Reads graphics.Hdc, so a null graphics throws NullReferenceException before any
            // native bitmap is created.
            bitmap = Encoding32.CreateCompatibleBitmap(graphics.Hdc, width, height);
            // The handle is stored and the size recorded in the same order as in the
            // planes-and-bitCount constructor.
            SetNative(bitmap);
            _width = width;
            _height = height;
        }

        /// <summary>
        /// 指定された幅、高さ、およびビットイメージで定義されたモノクロのビットマップを作成します。 
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bits"></param>
        public Bitmap32(int width, int height, UInt16[] bits)
        {
            // Monochrome overload with planes and bit count fixed at 1.
            IntPtr bitmap;

            // A null bits array is replaced by {0}, a one-word buffer with all bits clear. This is
            // the opposite of the {0xFFFF} default that the matching PatternBrush32 constructor
            // uses.
            bitmap = Encoding32.CreateBitmap(width, height, 1, 1, (bits == null) ? new UInt16[] { 0 } : bits);

            // The handle is kept by this object. Unlike the PatternBrush32 constructors, nothing
            // deletes it here.
            SetNative(bitmap);
        }

        /// <summary>
        /// 指定された幅、高さ、およびビットイメージで定義されるモノクロのビットマップを作成します。
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="bits"></param>
        public Bitmap32(int width, int height, byte[] bits)
        {
            // Byte-buffer form of the monochrome overload above.
            IntPtr bitmap;

            // A null bits array becomes {0, 0}, two bytes with all bits clear, matching the {0}
            // default of the UInt16[] overload.
            bitmap = Encoding32.CreateBitmap(width, height, 1, 1, (bits == null) ? new Byte[] { 0,0 } : bits);

            // Stores the handle through SetNative, as the other constructors do.
            SetNative(bitmap);
        }
        #endregion

        #region Cloneの実装
        /// <summary>
        /// 戻り値として通知しない、サポートされていない Clone() メソッド。 
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException">常にスローされます。</exception>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override object Clone()
        {
            // Always throws NotSupportedException, as PatternBrush32.Clone does. It is hidden from
            // editor completion lists by the same attribute.
            throw new NotSupportedException();
        }
        #endregion
    }
}

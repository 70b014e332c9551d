/*
 * Translates enum values in both directions between the Framework.Spread.InputMan cell-type enums
 * and their GrapeCity.Win.Spread.InputMan counterparts, plus
 * System.Windows.Forms.HorizontalAlignment, and derives a System.Drawing.Text.HotkeyPrefix from
 * two boolean flags. DropDownAnimation and HorizontalAlignment are mapped member by member through
 * switch statements that start from a default and overwrite it on a match, so unmatched input
 * yields that default. AttachAlignment, TextEffect, EditMode, Symbols and SymbolDirection are
 * converted by a plain numeric cast. All methods are static and keep no state, so call order does
 * not matter, and each FromFrameworkType overload has a ToFrameworkType partner going the other
 * way.
 */
namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Overloads are picked by the compile-time type of the argument, so a Framework enum selects a
    /// FromFrameworkType overload and an InputMan or WinForms enum selects ToFrameworkType; C# has
    /// no implicit conversion between enum types, so passing an unrelated enum fails to compile
    /// instead of converting silently.
    /// </summary>
    internal static class ConvertFrameworkType
    {
        #region Framework 2 IM

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="fwDropDownAnimation">(追加)Framework型</param>
        /// <returns>IM型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation FromFrameworkType(
            Framework.Spread.InputMan.CellType.Views.DropDownAnimation fwDropDownAnimation)
        {
            // None is the fallback and is returned unchanged whenever the input matches none of
            // the seven cases below, for example the integer 99 cast to the Framework enum.
            GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.None;

            // Matching is by member name rather than by underlying number, so this mapping stays
            // correct even if the two enums number their members differently; a Framework member
            // without a case here converts to None.
            switch (fwDropDownAnimation)
            {
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Center:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Center;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Drag:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Drag;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Extend:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Extend;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Fade:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Fade;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.None:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.None;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Scroll:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Scroll;
                    break;
                case Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Slide:
                    result = GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Slide;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="fwHorizontalAlignment">(追加)Framework型</param>
        /// <returns>IM型</returns>
        public static System.Windows.Forms.HorizontalAlignment FromFrameworkType(
            Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment fwHorizontalAlignment)
        {
            // Left is both the first case and the fallback, so an input outside Left, Center and
            // Right converts to Left rather than throwing.
            System.Windows.Forms.HorizontalAlignment result = System.Windows.Forms.HorizontalAlignment.Left;

            switch (fwHorizontalAlignment)
            {
                case Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left:
                    result = System.Windows.Forms.HorizontalAlignment.Left;
                    break;
                case Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center:
                    result = System.Windows.Forms.HorizontalAlignment.Center;
                    break;
                case Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right:
                    result = System.Windows.Forms.HorizontalAlignment.Right;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="value">(追加)Framework列挙型</param>
        /// <returns>IM列挙型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.AttachAlignment FromFrameworkType(Framework.Spread.InputMan.CellType.Drawing.AttachAlignment value)
        {
            // The cast copies the underlying integer without checking it, so the result is right
            // only while both enums give corresponding members the same number; an input with no
            // named member is passed through as an unnamed value instead of being rejected.
            return (GrapeCity.Win.Spread.InputMan.CellType.AttachAlignment)value;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="value">(追加)Framework列挙型</param>
        /// <returns>IM列挙型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.TextEffect FromFrameworkType(Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect value)
        {
            // Same numeric-cast rule as AttachAlignment: corresponding TextEffect members must
            // share their numbers in both enums, and no range check is made.
            return (GrapeCity.Win.Spread.InputMan.CellType.TextEffect)value;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="value">(追加)Framework列挙型</param>
        /// <returns>IM列挙型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.EditMode FromFrameworkType(Framework.Spread.InputMan.CellType.Views.Controls.EditMode value)
        {
            // EditMode is converted by integer value, not by name, so a member renumbered in one
            // enum but not the other would map to a different mode here and in the matching
            // ToFrameworkType.
            return (GrapeCity.Win.Spread.InputMan.CellType.EditMode)value;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="value">(追加)Framework列挙型</param>
        /// <returns>IM列挙型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.Symbols FromFrameworkType(Framework.Spread.InputMan.CellType.Drawing.Symbols value)
        {
            // Symbols is cast numerically as well; any number, whether it names a member or not,
            // is carried across unchanged.
            return (GrapeCity.Win.Spread.InputMan.CellType.Symbols)value;
        }

        /// <summary>
        /// Framework 2 InputMan 型変換
        /// </summary>
        /// <param name="value">(追加)Framework列挙型</param>
        /// <returns>IM列挙型</returns>
        public static GrapeCity.Win.Spread.InputMan.CellType.SymbolDirection FromFrameworkType(Framework.Spread.InputMan.CellType.Drawing.SymbolDirection value)
        {
            // SymbolDirection follows the same cast rule, so its members must be numbered
            // identically in both enums for directions to survive the conversion.
            return (GrapeCity.Win.Spread.InputMan.CellType.SymbolDirection)value;
        }

        #endregion

        #region IM 2 Framework

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="imDropDownAnimation">(追加)IM型</param>
        /// <returns>Framework型</returns>
        public static Framework.Spread.InputMan.CellType.Views.DropDownAnimation ToFrameworkType(
            GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation imDropDownAnimation)
        {
            // Mirror of the Framework-to-InputMan DropDownAnimation switch; because both switches
            // list the same seven pairs, a round trip returns the starting value, e.g. Fade
            // converts to Fade and back to Fade.
            Framework.Spread.InputMan.CellType.Views.DropDownAnimation result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.None;

            // An InputMan value with no case here, including any member the InputMan enum may have
            // beyond these seven, becomes None, so a round trip through the Framework type loses
            // it.
            switch (imDropDownAnimation)
            {
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Center:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Center;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Drag:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Drag;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Extend:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Extend;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Fade:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Fade;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.None:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.None;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Scroll:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Scroll;
                    break;
                case GrapeCity.Win.Spread.InputMan.CellType.DropDownAnimation.Slide:
                    result = Framework.Spread.InputMan.CellType.Views.DropDownAnimation.Slide;
                    break;
            }

            return result;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="systemHorizontalAlignment">IM型</param>
        /// <returns>Framework型</returns>
        public static Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment ToFrameworkType(System.Windows.Forms.HorizontalAlignment systemHorizontalAlignment)
        {
            // WinForms HorizontalAlignment defines Left, Right and Center, so the Left fallback is
            // reached only by an undefined number cast to that enum.
            Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment result = Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left;

            switch (systemHorizontalAlignment)
            {
                case System.Windows.Forms.HorizontalAlignment.Left:
                    result = Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Left;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Center:
                    result = Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Center;
                    break;
                case System.Windows.Forms.HorizontalAlignment.Right:
                    result = Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment.Right;
                    break;
            }

            return result;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="value">(追加)InputMan列挙型</param>
        /// <returns>Framework列挙型</returns>
        public static Framework.Spread.InputMan.CellType.Drawing.AttachAlignment ToFrameworkType(GrapeCity.Win.Spread.InputMan.CellType.AttachAlignment value)
        {
            // Reverse of the AttachAlignment cast above; the two casts undo each other for every
            // integer, so a round trip keeps the value even when it names no member.
            return (Framework.Spread.InputMan.CellType.Drawing.AttachAlignment)value;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="value">(追加)InputMan列挙型</param>
        /// <returns>Framework列挙型</returns>
        public static Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect ToFrameworkType(GrapeCity.Win.Spread.InputMan.CellType.TextEffect value)
        {
            return (Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect)value;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="value">(追加)InputMan列挙型</param>
        /// <returns>Framework列挙型</returns>
        public static Framework.Spread.InputMan.CellType.Views.Controls.EditMode ToFrameworkType(GrapeCity.Win.Spread.InputMan.CellType.EditMode value)
        {
            // Reverse of the EditMode cast; the numeric correspondence that makes
            // FromFrameworkType correct is also what makes this direction correct.
            return (Framework.Spread.InputMan.CellType.Views.Controls.EditMode)value;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="value">(追加)InputMan列挙型</param>
        /// <returns>Framework列挙型</returns>
        public static Framework.Spread.InputMan.CellType.Drawing.Symbols ToFrameworkType(GrapeCity.Win.Spread.InputMan.CellType.Symbols value)
        {
            // Reverse of the Symbols cast, with no validation of the incoming number.
            return (Framework.Spread.InputMan.CellType.Drawing.Symbols)value;
        }

        /// <summary>
        /// InputMan 2 Framework型変換
        /// </summary>
        /// <param name="value">(追加)InputMan列挙型</param>
        /// <returns>Framework列挙型</returns>
        public static Framework.Spread.InputMan.CellType.Drawing.SymbolDirection ToFrameworkType(GrapeCity.Win.Spread.InputMan.CellType.SymbolDirection value)
        {
            return (Framework.Spread.InputMan.CellType.Drawing.SymbolDirection)value;
        }

        #endregion

        #region IM 2 Framework Window

        /// <summary>
        /// InputMan 2 FrameworkWindow型変換
        /// </summary>
        public static System.Drawing.Text.HotkeyPrefix ConvertToHotkeyPrefix(bool UseMnemonic, bool HotkeyPrefix)
        {
            // UseMnemonic decides whether '&' is treated as a hotkey marker at all; the
            // HotkeyPrefix flag is consulted only when it is true.
            if (UseMnemonic)
            {
                // Show underlines the character after '&' and Hide removes the '&' without
                // underlining, e.g. "&File" draws as File with an underlined F under Show and as
                // plain File under Hide.
                if (HotkeyPrefix)
                    return System.Drawing.Text.HotkeyPrefix.Show;
                else
                    return System.Drawing.Text.HotkeyPrefix.Hide;
            }
            else
            {
                // With UseMnemonic false the HotkeyPrefix flag is ignored, so (false, true) and
                // (false, false) both give None, which draws the ampersand literally and shows
                // "&File" as written.
                return System.Drawing.Text.HotkeyPrefix.None;
            }
        }

        #endregion
    }
}

/*
 * Names the control characters that keyboard input delivers as chars, so editing code can match
 * Ctrl shortcuts, Backspace, Enter, Tab and Escape by value.
 */
using System.Windows.Forms;


namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal sealed class Characters
    {
        public const char ControlBackspace = '\x007F';
        public const char Backspace = '\b';

        /// <summary>
        /// Ctrl plus a letter yields that letter's alphabet position: A is 1, Z is 26.
        /// </summary>
        public const char ControlA = (char)1; // VK_A SelectAll
        public const char ControlC = (char)3; // VK_C Copy
        public const char ControlV = (char)22; // VK_V Paste

        public const char ControlX = (char)24; // VK_X Cut
        public const char ControlZ = (char)26; // VK_Z Undo

        // Keyboard Key Constants

        public const char Enter = '\r';
        public const char ControlEnter = '\n';
        public const char Table = '\t';
        public const char Escape = (char)27;

    }

}

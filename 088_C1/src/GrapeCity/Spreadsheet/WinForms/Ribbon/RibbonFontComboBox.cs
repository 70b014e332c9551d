/*
 * Replaces the plain core with a FontComboBox2 by chaining to the base constructor that creates
 * none, then installing the new core through OwnerBar. ResolvedParameter always returns the core's
 * current text, with no item lookup.
 */
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>Represents a predefined RibbonComboBox, which displays the fonts installed on the user's computer.</summary>
    public sealed class RibbonFontComboBox : RibbonComboBox
    {
        /// <summary>Creates an instance of GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonFontComboBox.</summary>
        public RibbonFontComboBox()
            : base(true)
        {
            FontComboBox2 item = new FontComboBox2();
            item.Tag = this;
            // Must run before any inherited member that reads the core, as the chained base
            // constructor left it null.
            this.LegacyName = item;
        }

        internal RibbonFontComboBox(
          string name)
          : this()
        {
            this.Name = name;
        }

        internal FontComboBox2 LegacyName
        {
            get
            {
                return (FontComboBox2)base.OwnerBar;
            }
            set
            {
                base.OwnerBar
                  = value;
            }
        }

        /// <summary>
        /// Unlike the base version, no RibbonButton Tag is consulted, so items need no command
        /// parameters.
        /// </summary>
        internal override object ResolvedParameter
        {
            get
            {
                return this.LegacyName.Text;
            }
        }
    }
}

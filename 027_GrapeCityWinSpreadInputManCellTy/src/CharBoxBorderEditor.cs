using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Represents the editor for editing the CharBoxBorder property.
    /// </summary>
    internal class CharBoxBorderEditor : BaseUIDialogEditor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharBoxBorderEditor"/> class.
        /// </summary>
        public CharBoxBorderEditor() : base()
        {
        }

        /// <summary>
        /// Gets the editor type.
        /// </summary>
        /// <value>
        /// The editor type.
        /// </value>
        public override Type Editor
        {
            // The property grid shows this dialog type when the property is edited.
            get { return typeof(CharBoxBorderDialog); }
        }

        /// <summary>
        /// Gets a value indicating whether the editor is a new form.
        /// </summary>
        /// <value>
        /// <c>true</c> if the editor is a new form; otherwise, <c>false</c>.
        /// </value>
        public override bool CreateNewForm
        {
            // A new dialog instance is created for each edit.
            get { return true; }
        }
    }
}

/*
 * Declares the IME state an element container exposes. Mode, sentence mode, caret position, work
 * area and font are read-write properties, and conversion and reconversion are requests taking a
 * string. Enable and Opened are read-only flags. The class holds no state of its own and passes
 * its owner to the base Device, and ElementImeDevice is the implementation shown.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
using ConvertMode = GrapeCity.Framework.Input.ConvertMode;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using GrapeCity.Framework.Spread.InputMan.CellType.Input;

    /// <summary>
    /// Specifies a <see cref="Cosmic"/> ime device in element scope, 
    /// providing input simulation and related operations.
    /// </summary>
    /// <remarks> For internal Use only. </remarks>
    [ComVisible(false)]
    internal abstract class ImeDevice : Device
    {
        #region Construct

        /// <summary>
        /// Construct instance.
        /// </summary>
        public ImeDevice(IElementContainer owner)
            : base(owner)
        {

        }

        #endregion

        #region Members

        public abstract ImeMode ImeMode { get; set; }

        public abstract Point Position { get; set; }

		public abstract Rectangle WorkArea { get; set; }

		public abstract FontBuilder Font { get; set; }

        public abstract ImeSentenceMode ImeSentenceMode { get; set; }

        public abstract void Convert(String convertString, ConvertMode mode);

        public abstract void ReConvert(String convertString);

        public abstract Boolean Enable { get; }

        /// <summary>
        /// Opened is kept apart from Enable: in ElementImeDevice it follows ImeMode while Enable
        /// stays false.
        /// </summary>
        public abstract Boolean Opened { get; }

        #endregion
    }
}

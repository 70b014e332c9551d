/*
 * Keeps IME settings for an element container as plain fields with no native IME call behind them.
 * Mode, sentence mode, position, work area and font are stored and returned unchanged, the
 * conversion calls do nothing, and Enable is always false. Opened is worked out only from ImeMode,
 * and for Inherit it defers to the IME of the owner's container.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
using ConvertMode = GrapeCity.Framework.Input.ConvertMode;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Input;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
	using System.Drawing;

    /// <summary>
    /// Specifies a <see cref="Cosmic"/> ime device in element scope, 
    /// providing input simulation and related operations.
    /// </summary>
    /// <remarks> For internal Use only. </remarks>
    [ComVisible(false)]
    internal class ElementImeDevice : ImeDevice
    {
        private ImeMode _imeMode;
        /// <summary>
        /// Sentence mode starts at NoControl, while _imeMode keeps its enum default until it is
        /// set.
        /// </summary>
        private ImeSentenceMode _imeSentenceMode = ImeSentenceMode.NoControl;
        private Point _position;
        private FontBuilder _font;
		private Rectangle _workArea;

		public ElementImeDevice(IElementContainer owner)
            : base(owner)
        {

        }

        public override ImeMode ImeMode
        {
            get { return _imeMode; }
            set { _imeMode = value; }
        }

        public override ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return _imeSentenceMode;
            }
            set
            {
                this._imeSentenceMode = value;
            }
        }

        public override Point Position
        {
            get { return _position; }
            set { _position = value; }
        }

		public override Rectangle WorkArea
		{
			get { return _workArea; }
			set { _workArea = value; }
		}

		public override FontBuilder Font
        {
            get { return _font; }
            set { _font = value; }
        }

        /// <summary>
        /// Conversion requests are accepted and dropped, so no string is converted and nothing is
        /// returned to the caller.
        /// </summary>
        public override void Convert(String convertString, ConvertMode mode)
        {

        }
        public override void ReConvert(String convertString)
        {

        }


        /// <summary>
        /// Reported as disabled whatever the mode, so Opened can be true while Enable is false.
        /// </summary>
        public override Boolean Enable
        {
            get { return false; }
        }

        public override Boolean Opened
        {
            get
            {
                // Example: On falls to the default branch and returns true, and Off returns false.
                // Inherit returns false when there is no container or the container has no IME,
                // and otherwise gives whatever the container's IME reports.
                switch (ImeMode)
                {
                    case ImeMode.NoControl:
                    case ImeMode.Off:
                    case ImeMode.Disable:
                    case ImeMode.Close:
                        return false;

                    case ImeMode.Inherit:
                        return Owner.Container != null
                            && Owner.Container.Ime != null
                            && Owner.Container.Ime.Opened;

                    default:
                        return true;
                }
            }
        }
    }

}

/*
 * Decides which element's input settings own a shared IME device, using a static table that maps
 * each device to the one assistant active on it. Activating an assistant first inactivates the
 * previous holder. That holder copies the device's current modes back into its own fields and
 * resets the device. The new holder then pushes its work area, position (converted to container
 * coordinates), modes and font to the device. While an assistant is active, each property setter
 * forwards changes to the device; otherwise values are only stored until the next Activate.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using Font = System.Drawing.Font;

#endregion

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal class ImeAssistant : Assistant
    {
        // (static) (ImeDevice, ImeAssistant) Table
        private static Dictionary<ImeDevice, ImeAssistant> ActivatedImeAssistants = new Dictionary<ImeDevice, ImeAssistant>();


        // (instance) Constructor
        public ImeAssistant(IElement owner) : base(owner)
        {
        }


        // (instance) Properties
        protected ImeDevice Ime
        {
            get
            {
                // Yields null when the owner has no container, so callers test Ime before touching
                // the device.
                return (Owner.Container != null) ? Owner.Container.Ime : null;
            }
        }


        // (instance) Methods
        public void Activate()
        {
            ImeAssistant activatedImeAssistant;
            // The table lookups read Owner.Container.Ime directly, so Activate expects a container
            // to be present.
            bool exists = ActivatedImeAssistants.TryGetValue(Owner.Container.Ime, out activatedImeAssistant);
            // While the lock is set, the current holder is not inactivated. If that holder is this
            // instance, an Inactivate here would copy the device's modes into this instance and
            // reset the device before the settings are reapplied.
            if (exists && activatedImeAssistant != null && !this._activateLock)
            {
                activatedImeAssistant.Inactivate();
            }

            if (ActivatedImeAssistants.ContainsKey(Owner.Container.Ime))
            {
                ActivatedImeAssistants.Remove(Owner.Container.Ime);
            }
            // Example: with A holding device D, B.Activate inactivates A, then leaves the table as
            // {D: B}.
            ActivatedImeAssistants.Add(Owner.Container.Ime, this);

            if (Ime != null)
            {
                if (Ime is GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsImeDevice && !this._activateLock)
                {
                    // The lock stays set until the status window opens, so this subscription is
                    // made at most once per pending opening.
                    this._activateLock = true;
                    (Ime as GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsImeDevice).Ime.StatusWindow.Opening += StatusWindow_Opening;
                }

                // Work area and position are stored in element coordinates and converted for the
                // device on each push.
                Ime.WorkArea     = DisplayDevice.RectangleElementToContainer(Owner, WorkArea);
                Ime.Position     = DisplayDevice.PointElementToContainer(Owner, Position);
                Ime.ImeMode      = ImeMode;
                Ime.ImeSentenceMode = ImeSentenceMode;
                Ime.Font         = new FontBuilder(Font);
            }
        }

        private void StatusWindow_Opening(object sender, EventArgs e)
        {
            if (Ime is GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsImeDevice)
            {
                (Ime as GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsImeDevice).Ime.StatusWindow.Opening -= StatusWindow_Opening;
                // Reapplies this instance's settings once the status window appears. The lock is
                // still set here, so no re-subscription or self-inactivation happens.
                this.Activate();
            }
            // Clearing the lock last lets the next Activate inactivate the previous holder and
            // subscribe again.
            this._activateLock = false;
        }

        public void Inactivate()
        {
            ImeAssistant activatedImeAssistant;
            // The table entry is removed and the device reset only if this instance holds it.
            bool isHolder = ActivatedImeAssistants.TryGetValue(Owner.Container.Ime, out activatedImeAssistant) && (object)activatedImeAssistant == (object)this;
            if (isHolder)
            {
                // The entry is removed before the mode write-back below, so IsActive is false and
                // those setters store the values without pushing them back to the device.
                ActivatedImeAssistants.Remove(Owner.Container.Ime);
            }

            if (isHolder && Ime != null)
            {
                // Keeps the modes currently on the device, including changes made while active,
                // for the next Activate.
                ImeMode          = Ime.ImeMode;
                ImeSentenceMode     = Ime.ImeSentenceMode;
                Ime.WorkArea     = Rectangle.Empty;
                Ime.Position     = Point.Empty;
                Ime.ImeMode      = ImeMode.Inherit;
                Ime.ImeSentenceMode = ImeSentenceMode.Inherit;
                Ime.Font         = new FontBuilder(Control.DefaultFont);
            }
        }

        public bool IsActive
        {
            get
            {
                // No device means nothing can be held, so this returns false before the table is
                // consulted.
                if (Owner.Container.Ime == null)
                {
                    return false;
                }
                else
                {
                    ImeAssistant activatedImeAssistant;
                    return (ActivatedImeAssistants.TryGetValue(Owner.Container.Ime, out activatedImeAssistant) && (object)activatedImeAssistant == (object)this);
                }
            }
        }


        // (instance) Properties
        public Rectangle WorkArea
        {
            get
            {
                return _workArea;
            }
            set
            {
                // Unchanged values skip the device call; changed ones reach the device only while
                // this instance holds it.
                if (_workArea != value)
                {
                    _workArea = value;
                    if (IsActive && Ime != null)
                    {
                        Ime.WorkArea = DisplayDevice.RectangleElementToContainer(Owner, WorkArea);
                    }
                }
            }
        }

        public Point Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    if (IsActive && Ime != null)
                    {
                        Ime.Position = DisplayDevice.PointElementToContainer(Owner, Position);
                    }
                }
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Fonts are compared by reference, so an equal but distinct Font instance still
                // triggers a push.
                if ((object)_font != (object)value)
                {
                    _font = value;
                    if (IsActive && Ime != null)
                    {
                        Ime.Font = new FontBuilder(Font);
                    }
                }
            }
        }

        public ImeMode ImeMode
        {
            get
            {
                return _imeMode;
            }
            set
            {
                // The new value is always stored, but the device is updated only on a real change
                // while active.
                ImeMode oldImeMode = this.ImeMode;
                _imeMode = value;
                if (oldImeMode != ImeMode && IsActive && Ime != null)
                {
                    Ime.ImeMode = ImeMode;
                }
            }
        }

        public ImeSentenceMode ImeSentenceMode
        {
            get
            {
                return _imeSentenceMode;
            }
            set
            {
                ImeSentenceMode oldImeSentenceMode = this.ImeSentenceMode;
                _imeSentenceMode = value;
                if (oldImeSentenceMode != ImeSentenceMode && IsActive && Ime != null)
                {
                    Ime.ImeSentenceMode = ImeSentenceMode;
                }
            }
        }

        private ImeSentenceMode _imeSentenceMode;
        private ImeMode _imeMode = ImeMode.Inherit;
        private Rectangle _workArea;
        private Point _position;
        /// <summary>
        /// Matches the font that Inactivate restores on the device.
        /// </summary>
        private Font _font = Control.DefaultFont;
        private bool _activateLock = false;
    }
}

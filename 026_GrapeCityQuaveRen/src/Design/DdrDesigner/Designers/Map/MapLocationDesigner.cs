/*
 * Lets the designer switch a map sub-item between docked placement and a free location. Docked
 * means the item's MapLocation is null. A remembered location object keeps Left, Top and Unit
 * across toggles, and one callback sets which property group is read-only.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MapLocationDesigner : ItemDesignerBase
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.MapDockableSubItem _item;
        private PageReportModel.MapLocation _location;
        private readonly Action<bool> UpdateStates;

        public MapLocationDesigner(PageReportModel.MapDockableSubItem item)
        {
            _item = item;
            // When the item starts docked, a fresh location is kept ready so that undocking later
            // has an object to assign.
            _location = _item.MapLocation ?? new PageReportModel.MapLocation();
            var dockedGroup = new[]
            {
                AddProperty(item, p => p.Position),
                DockOutsideViewportProperty = AddProperty(item, p => p.DockOutsideViewport)
            };
            var unDockedGroup = new[]
            {
                AddProperty(_location, p => p.Left),
                AddProperty(_location, p => p.Top),
                AddProperty(_location, p => p.Unit),
            };

            // Docked makes Left, Top and Unit read-only and Position and DockOutsideViewport
            // editable; undocked reverses both.
            UpdateStates = docked =>
            {
                foreach (var property in unDockedGroup)
                    property.SetReadonly(docked);
                foreach (var property in dockedGroup)
                    property.SetReadonly(!docked);
            };
            AddProperty(this, p => p.Docked);

            // The initial state mirrors the Docked getter, so this call must come after both
            // groups and the callback exist.
            UpdateStates(_item.MapLocation == null);
        }
        public ShadowProperty DockOutsideViewportProperty { get; private set; }

        [DefaultValue(true)]
        public bool Docked
        {
            get => _item.MapLocation == null;
            set
            {
                if (value)
                {
                    // The current location is remembered before it is cleared, so undocking again
                    // restores the same Left, Top and Unit.
                    if (_item.MapLocation != null)
                        _location = _item.MapLocation;
                    _item.MapLocation = null;
                }
                else
                {
                    _item.MapLocation = _location;
                }
                UpdateStates(value);
            }
        }
    }
}

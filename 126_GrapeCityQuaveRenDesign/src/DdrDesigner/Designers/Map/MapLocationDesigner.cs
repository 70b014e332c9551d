/*
 * Shows a map sub-item's placement as designer properties, switching between docked placement
 * (Position, DockOutsideViewport) and free placement (the Left, Top and Unit of a MapLocation).
 * Docked is read from whether the item's MapLocation is null. Setting Docked detaches or
 * reattaches a cached location object, then flips which property group is read-only.
 */
using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal sealed class MapLocationDesigner : ItemDesignerBase
    {
        private readonly MapDockableSubItem _item;
        private MapLocation _location;
        private readonly Action<bool> UpdateStates;

        public MapLocationDesigner(MapDockableSubItem item)
        {
            _item = item;
            // With no location on the item, a fresh MapLocation backs the free-placement
            // properties, so they still have an object to edit and reattach after undocking.
            _location = ((MapSubItem)_item).MapLocation ?? new MapLocation();
            var dockedGroup = new[]
            {
                AddProperty<MapDockableSubItem>(item, m => m.Position),
                DockOutsideViewportProperty = AddProperty<MapDockableSubItem>(item, m => m.DockOutsideViewport)
            };
            var unDockedGroup = new[]
            {
                AddProperty<MapLocation>(_location, m => m.Left),
                AddProperty<MapLocation>(_location, m => m.Top),
                AddProperty<MapLocation>(_location, m => m.Unit)
            };
            // Passing true locks Left, Top and Unit and unlocks Position and DockOutsideViewport;
            // false does the reverse.
            UpdateStates = new Action<bool>(docked =>
            {
                foreach (var sp in unDockedGroup)
                {
                    sp.SetReadonly(docked);
                }

                foreach (var sp in dockedGroup)
                {
                    sp.SetReadonly(!docked);
                }
            });
            AddProperty(this, m => m.Docked);
            // The starting read-only state must match what the Docked getter reports.
            UpdateStates(((MapSubItem)_item).MapLocation == null);
        }

        public ShadowProperty DockOutsideViewportProperty { get; private set; }

        [System.ComponentModel.DefaultValue(true)]
        public bool Docked
        {
            get => ((MapSubItem)_item).MapLocation == null;
            set
            {
                if (value)
                {
                    // The detached location is kept, so a later undock reattaches the same object
                    // with its earlier coordinates.
                    _location = ((MapSubItem)_item).MapLocation ?? _location;
                    ((MapSubItem)_item).MapLocation = null;
                }
                else
                {
                    ((MapSubItem)_item).MapLocation = _location;
                }

                UpdateStates(value);
            }
        }
    }
}

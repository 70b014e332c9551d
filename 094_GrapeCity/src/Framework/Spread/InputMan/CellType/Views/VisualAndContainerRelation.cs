/*
 * Tracks a visual's ancestors up to its nearest container and raises OffsetChanged whenever the
 * visual or a tracked ancestor reports a location change. The constructor subscribes to the visual
 * and walks the parent chain. A container change unhooks the old chain and walks it again, so the
 * tracked list follows reparenting. Dispose detaches every handler this object added.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>
    /// 管理容器内元素客户端坐标的工具类
    /// </summary>
    internal sealed class VisualAndContainerRelation : IDisposable
    {
        #region Fields
        private IElementFilter _containerFilter;
        private Visual _visual;

        private List<Visual> _parentVisuals = new List<Visual>();
        private List<IElementContainer> _containers = new List<IElementContainer>();
        #endregion
                
        #region Events
        public event EventHandler OffsetChanged;
        #endregion

        #region Constructor
        public VisualAndContainerRelation(Visual visual, IElementFilter containerFilter)
        {
            _visual = visual;
            _containerFilter = containerFilter;
            _visual.ContainerChanged += Visual_ContainerChanged;
            _visual.LocationChanged += Visual_LocationChanged;

            this.WireEvents();
        }
        #endregion

        #region Private Methods
        private void WireEvents()
        {
            //寻找每一个父视图和容器视图
            for (var parent = _visual.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is IElementContainer)
                {
                    // The nearest container goes to the filter only when it has a parent of its
                    // own; either way the walk stops there, so ancestors above it are never
                    // tracked.
                    if (parent.Parent != null && _containerFilter != null) // 容器的宿主必须是另一个容器
                    {
                        _containerFilter.Filter(parent);
                    }
                    break;
                }
                else if (parent is Visual)
                {
                    // Only non-container visuals below the nearest container are recorded and
                    // hooked for location changes.
                    _parentVisuals.Add((Visual)parent);
                    ((Visual)parent).LocationChanged += Visual_LocationChanged;
                }
            }
        }

        void UnwireEvents()
        {
            for (var i = 0; i < _parentVisuals.Count; i++)
            {
                _parentVisuals[i].LocationChanged -= Visual_LocationChanged;
            }
            _parentVisuals.Clear();
            _containers.Clear();
        }

        private void Visual_ContainerChanged(object sender, EventArgs e)
        {
            // Unwiring first removes handlers from the old chain, so rewiring does not subscribe
            // any ancestor twice.
            this.UnwireEvents(); this.WireEvents();
        }

        private void Visual_LocationChanged(object sender, EventArgs e)
        {
            if(OffsetChanged != null)
                OffsetChanged.Invoke(this, EventArgs.Empty);
        }
        #endregion

        public void Dispose()
        {
            this.UnwireEvents();
            // Unhooking the visual itself stops later container changes from rewiring after
            // disposal.
            _visual.ContainerChanged -= Visual_ContainerChanged;
            _visual.LocationChanged -= Visual_LocationChanged;
        }
    }
}

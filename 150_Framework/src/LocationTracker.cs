/*
 * Raises Changed when a visual or any Visual ancestor below its nearest enclosing
 * IElementContainer moves. Movement at that container, when the container has a parent, is handed
 * to the ContainerHandler through Track. A parent change rebuilds the ancestor subscriptions, and
 * Dispose unsubscribes from the visual and those ancestors.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Framework.Views;

internal sealed class LocationTracker : IDisposable
{
    private List<Visual> _parentVisuals;
    private List<IElementContainer> _containers;
    private ContainerHandler _handler;
    private Visual _visual;

    public event EventHandler Changed;

    public LocationTracker(Visual visual, ContainerHandler handler)
    {
        _parentVisuals = new List<Visual>();
        _containers = new List<IElementContainer>();
        _visual = visual;
        _handler = handler;
        _visual.ParentChanged += new EventHandler(this.OnParentChanged);
        _visual.LocationChanged += new EventHandler(this.OnLocationChanged);
        this.Attach();
    }

    private void Attach()
    {
        for (IElement parent = _visual.Parent; parent != null; parent = parent.Parent)
        {
            if (parent is IElementContainer)
            {
                // The walk stops at the first container, and the container is tracked only when it
                // has a parent and a handler exists.
                if (parent.Parent == null || _handler == null)
                    break;

                _handler.Track(parent);
                return;
            }

            if (parent is Visual parentVisual)
            {
                _parentVisuals.Add(parentVisual);
                parentVisual.LocationChanged += new EventHandler(this.OnLocationChanged);
            }
        }
    }

    private void Detach()
    {
        // New delegates of the same handler compare equal, so these removals detach the
        // subscriptions made in Attach.
        for (int i = 0; i < _parentVisuals.Count; i++)
            _parentVisuals[i].LocationChanged -= new EventHandler(this.OnLocationChanged);

        _parentVisuals.Clear();
        _containers.Clear();
    }

    private void OnParentChanged(object sender, EventArgs e)
    {
        // Detaching first keeps an ancestor that is still in the chain from being subscribed
        // twice.
        this.Detach();
        this.Attach();
    }

    private void OnLocationChanged(object sender, EventArgs e)
    {
        this.Changed?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        this.Detach();
        _visual.ParentChanged -= new EventHandler(this.OnParentChanged);
        _visual.LocationChanged -= new EventHandler(this.OnLocationChanged);
    }
}

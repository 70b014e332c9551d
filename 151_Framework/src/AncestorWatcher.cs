/*
 * Raises Changed when the watched element or any VisualElement ancestor below the nearest
 * IElementContainer changes location. The constructor subscribes to two events. The base
 * ViewElement ContainerChanged rebuilds the ancestor list. VisualElement.ContainerChanged is
 * raised by OnLocationChanged, and each recorded ancestor gets that same handler. Dispose removes
 * all of these subscriptions.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Framework.Views;

internal sealed class AncestorWatcher : IDisposable
{
    private List<VisualElement> viewElements = new List<VisualElement>();
    private List<IElementContainer> views = new List<IElementContainer>();

    public event EventHandler Changed;

    private ElementFilter builder;
    private VisualElement element;

    public AncestorWatcher(VisualElement element, ElementFilter builder)
    {
        this.element = element;
        this.builder = builder;

        ((ViewElement)element).ContainerChanged += ElementContainerChanged;
        element.ContainerChanged += ElementMoving;

        ListVisualElements();
    }

    private void ListVisualElements()
    {
        // The walk goes upward and stops at the first IElementContainer. That container is passed
        // to builder.Filter only if it has a parent of its own and a builder exists. Elements
        // above the container are never watched.
        for (IElement p = element.Parent; p != null; p = p.Parent)
        {
            if (p is IElementContainer)
            {
                if (p.Parent != null && builder != null)
                    builder.Filter(p);

                break;
            }

            if (p is VisualElement)
            {
                viewElements.Add(p as VisualElement);
                (p as VisualElement).ContainerChanged += ElementMoving;
            }
        }
    }

    private void RemoveElements()
    {
        for (int i = 0; i < viewElements.Count; i++)
        {
            viewElements[i].ContainerChanged -= ElementMoving;
        }
        viewElements.Clear();

        views.Clear();
    }

    private void ElementContainerChanged(object sender, EventArgs e)
    {
        // Unsubscribing before relisting stops an ancestor from collecting duplicate handlers
        // after repeated container changes.
        RemoveElements();
        ListVisualElements();
    }

    private void ElementMoving(object sender, EventArgs e)
    {
        if (Changed != null)
            Changed(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        RemoveElements();
        ((ViewElement)element).ContainerChanged -= ElementContainerChanged;
        element.ContainerChanged -= ElementMoving;
    }
}

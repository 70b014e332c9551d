/*
 * Keeps a container's shared caret at a fixed point given in a ContextMenuContainer's own
 * coordinates. While the element is focused, the point is converted to container coordinates and
 * the stored caret face is applied. Focus gain, size changes, and moves of the element or of
 * tracked VisualElement ancestors reposition the caret. Focus loss, container changes and Dispose
 * clear it by setting Face to null and Position to Point.Empty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Framework.Views;

#region Mod

internal sealed class CaretSynchronizer : IDisposable
{
    private CaretFace face;
    private Point position;
    private ContextMenuContainer element;
    private IElementContainer container;

    public CaretSynchronizer(ContextMenuContainer element, Point position, CaretFace face)
    {
        this.element = element;

        // GotFocus pushes both position and face. The VisualElement ContainerChanged handler is
        // raised by location changes and only moves the position, and only while focused.
        // ElementAdded is raised by size changes and updates both while focused.
        element.GotFocus += ElementMoving;
        element.LostFocus += TextBoxLostFocus;
        ((ViewElement)element).ContainerChanged += TextBoxContainerChanged;
        ((VisualElement)element).ContainerChanged += TextBoxPaintChildElements;
        ((VisualElement)element).ElementAdded += ElementFocusedChanged;

        this.face = face;
        this.position = position;
    }

    /// <summary>
    /// Ancestors below the nearest IElementContainer whose location changes move the caret. The
    /// list is filled only by TextBoxContainerChanged.
    /// </summary>
    private System.Collections.Generic.List<VisualElement> elements = new System.Collections.Generic.List<VisualElement>();

    /// <summary>
    /// This runs only from TextBoxContainerChanged, so ancestor moves are followed only after the
    /// element's first base container change.
    /// </summary>
    private void ListVisualElements()
    {
        for (IElement p = element.Parent; p != null; p = p.Parent)
        {
            if (p is IElementContainer)
                break;

            if (p is VisualElement)
            {
                elements.Add(p as VisualElement);
                (p as VisualElement).ContainerChanged += TextBoxPaintChildElements;
            }
        }
    }

    private void RemoveElements()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            elements[i].ContainerChanged -= TextBoxPaintChildElements;
        }
        elements.Clear();
    }

    private void TextBoxContainerChanged(object sender, EventArgs e)
    {
        RemoveElements();
        ListVisualElements();

        // container still holds the container from before this change, so that container's caret
        // is cleared before the new one is recorded. When the element has no parent, container
        // stays null.
        if (container != null)
        {
            container.Caret.Face = null;
            container.Caret.Position = Point.Empty;
        }

        container = null;

        if (element.Parent != null)
        {
            container = element.Container;
        }
    }

    private void TextBoxPaintChildElements(object sender, EventArgs e)
    {
        if (element.Focused)
        {
            element.Container.Caret.Position = element.PointVisualToContainer(position);
        }
    }

    private void ElementFocusedChanged(object sender, EventArgs e)
    {
        if (element.Focused)
        {
            UpdateCaret();
        }
    }

    private void ElementMoving(object sender, EventArgs e)
    {
        UpdateCaret();
    }

    private void TextBoxLostFocus(object sender, EventArgs e)
    {
        if (!element.Focused)
        {
            element.Container.Caret.Face = null;
            element.Container.Caret.Position = Point.Empty;
        }
    }

    private void UpdateCaret()
    {
        Point p = element.PointVisualToContainer(position);

        // Each caret property is written only when it differs from the wanted value, so repeated
        // focus or size events with no real change leave the caret alone.
        if (element.Container.Caret.Position != p)
        {
            element.Container.Caret.Position = p;
        }

        if (element.Container.Caret.Face != face)
        {
            element.Container.Caret.Face = face;
        }
    }

    public CaretFace CaretFace
    {
        get { return face; }
        // While the element is unfocused the new face is only stored, and it reaches the caret on
        // the next GotFocus.
        set
        {
            face = value;
            if (element.Focused)
            {
                UpdateCaret();
            }
        }
    }

    public Point CartPosition
    {
        get { return position; }
        // For example, setting (4, 2) while focused moves the caret to PointVisualToContainer((4,
        // 2)) at once. While unfocused, the caret moves only on the next GotFocus.
        set
        {
            position = value;
            if (element.Focused)
            {
                UpdateCaret();
            }
        }
    }

    public void Dispose()
    {
        // The caret is cleared here only while this element is focused. When it is unfocused, the
        // LostFocus handler has already cleared it.
        if (element.Focused)
        {
            element.Container.Caret.Face = null;
            element.Container.Caret.Position = Point.Empty;
        }

        element.GotFocus -= ElementMoving;
        element.LostFocus -= TextBoxLostFocus;

        ((VisualElement)element).ContainerChanged -= TextBoxPaintChildElements;
        ((ViewElement)element).ContainerChanged -= TextBoxContainerChanged;
        ((VisualElement)element).ElementAdded -= ElementFocusedChanged;
    }

}

#endregion

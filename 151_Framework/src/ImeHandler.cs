using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing.Gdi;
using GrapeCity.Framework.Views;
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;

/// <summary>
/// The IME of an element editor (SingleLineEditor): one handler per container's IME device is the
/// active one; activating pushes its work area, caret position, modes and font to the device,
/// inactivating reads the modes the user left back and resets the device. The same logic as 094's
/// ImeAssistant, over 151's IElement/ImeDevice.
/// </summary>
internal class ImeHandler
{
    private static readonly Dictionary<ImeDevice, ImeHandler> activeHandlers = new Dictionary<ImeDevice, ImeHandler>();

    private readonly IElement owner;
    private ImeSentenceMode imeSentenceMode;
    private ImeMode imeMode = ImeMode.Inherit;
    private Rectangle workArea;
    private Point position;
    private Font font = Control.DefaultFont;

    public ImeHandler(IElement owner)
    {
        this.owner = owner;
    }

    private ImeDevice Ime => owner.Container != null ? owner.Container.Ime : null;

    public bool IsActive
    {
        get
        {
            var ime = Ime;
            return ime != null && activeHandlers.TryGetValue(ime, out var active) && ReferenceEquals(active, this);
        }
    }

    public void Activate()
    {
        var ime = Ime;
        if (ime == null)
            return;
        if (activeHandlers.TryGetValue(ime, out var active) && active != null && !ReferenceEquals(active, this))
            active.Inactivate();
        activeHandlers[ime] = this;
        ime.WorkArea = DisplayDevice.RectangleElementToContainer(owner, workArea);
        ime.Position = DisplayDevice.PointElementToContainer(owner, position);
        ime.ImeMode = imeMode;
        ime.ImeSentenceMode = imeSentenceMode;
        ime.Font = new FontBuilder(font);
    }

    public void Inactivate()
    {
        var ime = Ime;
        if (ime == null)
            return;
        // Only the active handler resets the device; another one's settings are left alone.
        if (!activeHandlers.TryGetValue(ime, out var active) || !ReferenceEquals(active, this))
            return;
        activeHandlers.Remove(ime);
        // Removed first, so these setters only store the device's modes for the next Activate.
        ImeMode = ime.ImeMode;
        ImeSentenceMode = ime.ImeSentenceMode;
        ime.WorkArea = Rectangle.Empty;
        ime.Position = Point.Empty;
        ime.ImeMode = ImeMode.Inherit;
        ime.ImeSentenceMode = ImeSentenceMode.Inherit;
        ime.Font = new FontBuilder(Control.DefaultFont);
    }

    public Rectangle WorkArea
    {
        get { return workArea; }
        set
        {
            if (workArea == value) return;
            workArea = value;
            if (IsActive) Ime.WorkArea = DisplayDevice.RectangleElementToContainer(owner, value);
        }
    }

    public Point Position
    {
        get { return position; }
        set
        {
            if (position == value) return;
            position = value;
            if (IsActive) Ime.Position = DisplayDevice.PointElementToContainer(owner, value);
        }
    }

    public Font Font
    {
        get { return font; }
        set
        {
            if (ReferenceEquals(font, value)) return;
            font = value;
            if (IsActive) Ime.Font = new FontBuilder(value);
        }
    }

    public ImeMode ImeMode
    {
        get { return imeMode; }
        set
        {
            var old = imeMode;
            imeMode = value;
            if (old != value && IsActive) Ime.ImeMode = value;
        }
    }

    public ImeSentenceMode ImeSentenceMode
    {
        get { return imeSentenceMode; }
        set
        {
            var old = imeSentenceMode;
            imeSentenceMode = value;
            if (old != value && IsActive) Ime.ImeSentenceMode = value;
        }
    }
}

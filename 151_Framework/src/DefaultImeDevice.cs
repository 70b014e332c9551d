/*
 * Stores IME settings for an element container as plain values: mode, sentence mode, position,
 * work area and font. When the owner is a Win32 window and the system has DBCS input enabled, it
 * also creates an IME controller for that window. Opened is derived from ImeMode, deferring to the
 * parent container's IME when the mode is Inherit.
 */
using GrapeCity.Framework.Drawing.Gdi;
using GrapeCity.Framework;
using GrapeCity.Framework.Input;
using GrapeCity.Framework.Views;
using System.Drawing;
using System.Windows.Forms;

internal class DefaultImeDevice : ImeDevice 
{
    
    #region Private Fields
    private ImeMode _mode;
    
    private Point _position;
    
    private FontBuilder _font;
    private Rectangle _workarea;
    
    /// <summary>
    /// Sentence mode starts as NoControl; the other settings start at their type defaults until
    /// assigned.
    /// </summary>
    private ImeSentenceMode _sentenceMode = ImeSentenceMode.NoControl;
    #endregion
    
    #region Constructors
    public DefaultImeDevice(IElementContainer owner) : base(owner) 
	{
        // The native IME of the owner's window, where the system has one (DBCS input).
        IWin32Window window = owner as IWin32Window;
        // Otherwise _ime stays null, so callers of Ime must check for null.
        if (window != null && SystemInformation.DbcsEnabled)
        {
            _ime = new ImeController(window);
        }
    }

    private ImeController _ime;

    /// <summary>The owner window's IME controller; null where no IME is present.</summary>
    public ImeController Ime
    {
        get { return _ime; }
    }
    #endregion

    #region Properties

    public override ImeMode ImeMode 
	{
        get 
		{
            return _mode;
        }
        set 
		{
            _mode = value;
        }
    }

    public override ImeSentenceMode ImeSentenceMode 
	{
        get 
		{
            return _sentenceMode;
        }
        set 
		{
            _sentenceMode = value;
        }
    }
    
    public override Point Position 
	{
        get 
		{
            return _position;
        }
        set 
		{
            _position = value;
        }
    }
    
    public override Rectangle WorkArea 
	{
        get 
		{
            return _workarea;
        }
        set 
		{
            _workarea = value;
        }
    }
    
    public override FontBuilder Font 
	{
        get 
		{
            return _font;
        }
        set 
		{
            _font = value;
        }
    }
    #endregion

    #region Methods
    public override void Convert(string inputString, ConvertMode convertMode) 
	{
    }
    
    public override void ReConvert(string inputStirng) 
	{
    }
    #endregion
    
    #region Properties

    /// <summary>
    /// Always reports false in this implementation.
    /// </summary>
    public override bool Enable 
	{
        get 
		{
            return false;
        }
    }
    
    public override bool Opened 
	{
        get 
		{
            // Off, Disable, NoControl and Close count as closed. Inherit asks the owner's
            // container's IME, giving false when there is no container or the container has no
            // IME. Any other mode counts as open.
            switch(ImeMode) 
			{
                case ImeMode.Off:
                case ImeMode.Disable:
                case ImeMode.NoControl:
                case ImeMode.Close:
                    return false;
                case ImeMode.Inherit:
                    return (Owner.Container == null ||
                            Owner.Container.Ime == null)?false:Owner.Container.Ime.Opened;
                default:
                    return true;
            }
        }
    }
    #endregion
}

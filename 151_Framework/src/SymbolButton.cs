/*
 * Paints a button face from the current button state: a themed frame, an optional background
 * image, and a symbol drawn in the rendered fore color. Symbol, SymbolDirection and
 * UseContentOffset repaint only when their value actually changes.
 */
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Controls;
using ButtonBase = GrapeCity.Framework.Views.Controls.ButtonBase;
using ComponentState = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentState;

/// <summary>
/// 按钮
/// </summary>
internal class SymbolButton: ButtonBase
{
	#region 字段
	private SymbolType _symbol;
	private SymbolDirection _symbolDirection;
	private bool _useContentOffset;
	#endregion

    
	///<summary>
	///构造函数
	///</summary>
	public SymbolButton()
    {
		_symbol = SymbolType.Empty;
		_symbolDirection = SymbolDirection.Left;
    }

    public SymbolButton(SymbolType symbol, SymbolDirection symbolDirection)
    {
        _symbol = symbol;
        _symbolDirection = symbolDirection;
    }

	#region 公共属性
	/// <summary>
	/// 按下按钮时，指示前景色向下偏移
	/// </summary>
	public virtual bool UseContentOffset
	{
		get
		{
			return _useContentOffset;
		}
		set
		{
			if (_useContentOffset != value)
			{
				_useContentOffset = value;
				Refresh();
			}
		}
	}

	/// <summary>
	/// 获取或设置按钮显示的图形
	/// </summary>
	public virtual SymbolType Symbol
	{
		get {
			return _symbol;
		}
		set
		{
			if(_symbol != value)
			{
				_symbol = value;
				Refresh();
			}
		}
	}

	/// <summary>
	/// 获取或设置按钮显示的图形的方向
	/// </summary>
	public virtual SymbolDirection SymbolDirection
	{	
		get
		{
			return _symbolDirection;
		}
		set
		{	
			if(_symbolDirection != value)
			{
				_symbolDirection = value;
				Refresh();
			}
		}
	}
    #endregion

	#region //绘制
    /// <summary>
    /// 绘制控件
    /// </summary>
    /// <param name="paintEventArgs">绘制事件参数</param>
    protected override void OnPaintControl(ClipPaintEventArgs paintEventArgs)
    {
		ComponentState state = this.ConvertToComponentState(ButtonState);
		ControlTheme localization = UITheme.CreateTheme(this);
		Rectangle rt = this.ClientRectangle;
		ButtonLayout buttonstate = new ButtonLayout(localization, state, this.Focused, false);
		buttonstate.Padding = Padding;
		buttonstate.Draw(paintEventArgs.Context.GdiplusGraphics, rt);
		// The frame takes the full client rectangle; the rectangle then shrinks to the content
		// area used for the image and the symbol.
		rt = buttonstate.BoundsComponentToContent(rt);
		ImageUtilities.Draw(paintEventArgs.Context.GdiplusGraphics, BackgroundImage, rt, BackgroundImageLayout);
		// When the button is pressed and UseContentOffset is set, the symbol moves one pixel right
		// and down. The background image keeps its place because it was drawn before the shift.
		if ((state & ComponentState.Pressed2) == ComponentState.Pressed2 && this.UseContentOffset)
			rt.Offset(1, 1);
		// If BoundsHelper rejects the content rectangle, only the symbol is skipped; the frame and
		// image are already drawn.
		if (!BoundsHelper.IsValidBounds(rt))
			return;
		Color color = this.GetRenderedForeColor();
		// The painter picks the symbol's look from the same state and theme as the frame, along
		// with Symbol and SymbolDirection.
		SymbolPainter symbolState = new SymbolPainter(localization, state, this.Symbol, this.SymbolDirection);
		symbolState.Draw(paintEventArgs.Context.GdiplusGraphics, rt, color);
    }
	#endregion
}

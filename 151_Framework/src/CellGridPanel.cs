/// <summary>
/// Panel laid out by a grid engine. Each property reads or writes its value through static
/// accessors of ElementLayout or GridLayoutEngine that take this panel. Each setter then calls
/// PerformLayout, so the grid is arranged again with the new spacing or corner style.
/// </summary>
internal class CellGridPanel : LayoutPanel
{
	/// <summary>
	/// Each read of this property constructs a new GridLayoutEngine, so no instance returned here
	/// is kept by the panel.
	/// </summary>
	protected override ElementLayout LayoutEngine => new GridLayoutEngine();

	public int HorizontalSpace
	{
		get
		{
			return ElementLayout.GetHorizontalSpace(this);
		}
		set
		{
			ElementLayout.SetHorizontalSpace(this, value);
			PerformLayout();
		}
	}

	public int VerticalSpace
	{
		get
		{
			return ElementLayout.GetVerticalSpace(this);
		}
		set
		{
			ElementLayout.SetVerticalSpace(this, value);
			PerformLayout();
		}
	}

	public CornerStyle TopLeftCorner
	{
		get
		{
			return GridLayoutEngine.GetTopLeftCorner(this);
		}
		set
		{
			GridLayoutEngine.SetTopLeftCorner(this, value);
			PerformLayout();
		}
	}

	public CornerStyle TopRightCorner
	{
		get
		{
			return GridLayoutEngine.GetTopRightCorner(this);
		}
		set
		{
			GridLayoutEngine.SetTopRightCorner(this, value);
			PerformLayout();
		}
	}

	public CornerStyle BottomLeftCorner
	{
		get
		{
			return GridLayoutEngine.GetBottomLeftCorner(this);
		}
		set
		{
			GridLayoutEngine.SetBottomLeftCorner(this, value);
			PerformLayout();
		}
	}

	public CornerStyle BottomRightCorner
	{
		get
		{
			return GridLayoutEngine.GetBottomRightCorner(this);
		}
		set
		{
			GridLayoutEngine.SetBottomRightCorner(this, value);
			PerformLayout();
		}
	}

	/// <summary>
	/// Locality is kept per child element, not per panel, and reading it starts no layout pass.
	/// </summary>
	public LocalityKind GetLocality(GrapeCity.Framework.Views.IElement element)
	{
		return GridLayoutEngine.GetLocality(element);
	}

	/// <summary>
	/// The value is stored on the child, but it is this panel that is laid out again afterwards.
	/// </summary>
	public void SetLocality(GrapeCity.Framework.Views.IElement element, LocalityKind value)
	{
		GridLayoutEngine.SetLocality(element, value);
		PerformLayout();
	}
}

/*
 * Small state objects that renderers receive as PartState: most take everything in their
 * constructor and expose it through getters, pairing a ContentModel with details such as check or
 * pressed state, alignment, orientation, symbol, padding or caption button. Classes derived from
 * StatefulItem hand the ContentModel to its constructor, and the rest store it themselves. Several
 * outer classes carry no data and only group nested state types.
 */
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;

/// <summary>
/// A fixed checked flag beside the ContentModel.
/// </summary>
class CheckedState : StatefulItem
{
	bool isChecked;

	public CheckedState(ContentModel paint, bool isChecked)
		: base(paint)
	{
		this.isChecked = isChecked;
	}

	public bool IsChecked
	{
		get { return isChecked; }
	}
}

class CheckBoxState : StatefulItem
{
	bool isChecked;
	/// <summary>
	/// Here and in MixedCheckState the Checked initializer is always replaced, because the only
	/// constructor assigns checkState.
	/// </summary>
	CheckState checkState = CheckState.Checked;

	/// <summary>
	/// Both flags are stored as given; the constructor does not reconcile isChecked with
	/// checkState.
	/// </summary>
	public CheckBoxState(ContentModel paint, bool isChecked, CheckState checkState)
		: base(paint)
	{
		this.isChecked = isChecked;
		this.checkState = checkState;
	}

	public CheckState CheckState
	{
		get { return checkState; }
	}

	public bool IsChecked
	{
		get { return isChecked; }
	}
}

/// <summary>
/// Carries only the ContentModel given to the base.
/// </summary>
class NormalState : StatefulItem
{
	public NormalState(ContentModel paint)
		: base(paint)
	{

	}
}

/// <summary>
/// Keeps the three-valued CheckState without a separate bool.
/// </summary>
class MixedCheckState : StatefulItem
{
	CheckState checkState = CheckState.Checked;

	public MixedCheckState(ContentModel paint, CheckState checkState)
		: base(paint)
	{
		this.checkState = checkState;
	}

	public CheckState CheckState
	{
		get { return checkState; }
	}
}

class PressedState : StatefulItem
{
	bool isPressed;

	public PressedState(ContentModel paint, bool isPressed)
		: base(paint)
	{
		this.isPressed = isPressed;
	}

	public bool IsPressed
	{
		get { return isPressed; }
	}
}

/// <summary>
/// Pairs a ContentModel with an Alignment, both fixed at construction.
/// </summary>
class ElementState : PartState
{
	ContentModel status;
	Alignment data;

	public ElementState(ContentModel status, Alignment data)
	{
		this.status = status;
		this.data = data;
	}

	public ContentModel Status
	{
		get { return status; }
	}

	public Alignment Data
	{
		get { return data; }
	}

	/// <summary>
	/// Same shape as ElementState but a separate type, so a check for ElementState does not match
	/// it.
	/// </summary>
	internal class ElementStateInfo : PartState
	{
		private ContentModel status;
		private Alignment data;

		public ElementStateInfo(ContentModel status, Alignment data)
		{
			this.status = status;
			this.data = data;
		}

		public ContentModel Status
		{
			get { return status; }
		}

		public Alignment Data
		{
			get { return data; }
		}
	}
}

/// <summary>
/// Describes a symbol to draw: its look, its direction, its ContentModel and an optional colour.
/// </summary>
class SymbolState : PartState
{
	ContentModel status;
	ButtonLook symbol;
	Color foreColor;
	SymbolDirection direction;

	/// <summary>
	/// Leaves the colour as Color.Empty, whose IsEmpty is true, when none is given.
	/// </summary>
	public SymbolState(ContentModel status, ButtonLook symbol, SymbolDirection direction)
		: this(status, symbol, direction, Color.Empty)
	{
	}

	public SymbolState(ContentModel status, ButtonLook symbol, SymbolDirection direction, Color foreColor)
	{
		this.status = status;
		this.symbol = symbol;
		this.direction = direction;
		this.foreColor = foreColor;
	}

	public ContentModel Status
	{
		get { return status; }
	}

	public ButtonLook Symbol
	{
		get { return symbol; }
	}

	public SymbolDirection Direction
	{
		get { return direction; }
	}

	public Color Color
	{
		get { return foreColor; }
	}
}

/// <summary>
/// Holds nothing itself; its nested classes are the state types.
/// </summary>
class StateFactory : PartState
{
	public StateFactory()
	{

	}

	internal class DataState : StatefulItem
	{
		private Alignment data;

		public DataState(ContentModel paint, Alignment type)
			: base(paint)
		{
			this.data = type;
		}

		public Alignment Data
		{
			get { return data; }
		}
	}

	/// <summary>
	/// ContentState, ItemState and TextState below share this shape and differ only in type and in
	/// the name of the orientation getter.
	/// </summary>
	internal class ContentState : StatefulItem
	{
		Orientation orientation;

		public ContentState(ContentModel paint, Orientation orientation)
			: base(paint)
		{
			this.orientation = orientation;
		}

		public Orientation Content
		{
			get { return orientation; }
		}
	}

	internal class StatusState : PartState
	{
		ContentModel status;
		Orientation orientation;

		/// <summary>
		/// Status stays at ContentModel's zero value until it is set through the Status setter,
		/// which is the only settable property among these state types besides
		/// EnabledState.Enabled.
		/// </summary>
		public StatusState(Orientation orientation)
		{
			this.orientation = orientation;
		}

		public StatusState(Orientation orientation, ContentModel status)
		{
			this.orientation = orientation;
			this.status = status;
		}

		public ContentModel Status
		{
			get { return status; }
			set { this.status = value; }
		}

		public Orientation Handle
		{
			get { return orientation; }
		}
	}

	internal class ItemState : StatefulItem
	{
		Orientation orientation;

		public ItemState(ContentModel paint, Orientation orientation)
			: base(paint)
		{
			this.orientation = orientation;
		}

		public Orientation Item
		{
			get { return orientation; }
		}
	}

	internal class TextState : StatefulItem
	{
		Orientation orientation;

		public TextState(ContentModel paint, Orientation orientation)
			: base(paint)
		{
			this.orientation = orientation;
		}

		public Orientation Text
		{
			get { return orientation; }
		}
	}

	/// <summary>
	/// Alignment alone, with no ContentModel.
	/// </summary>
	internal class DataOnlyState : PartState
	{
		Alignment data;
		public DataOnlyState(Alignment type)
		{
			this.data = type;
		}

		public Alignment Data
		{
			get { return data; }
		}
	}
}

class ValueState : PartState
{
	ContentModel status;
	/// <summary>
	/// The global:: prefix is required because inside ValueState the simple name Orientation means
	/// the nested enum declared below.
	/// </summary>
	global::Orientation orientation;

	public ValueState(ContentModel status, global::Orientation orientation)
	{
		this.status = status;
		this.orientation = orientation;
	}

	public ContentModel Status
	{
		get { return status; }
	}

	public global::Orientation Value
	{
		get { return orientation; }
	}

	/// <summary>
	/// Drawing options: fill or outline mode, a Horizontal or Vertical style from ValueState's
	/// nested Orientation, and size and spacing.
	/// </summary>
	internal class RenderOptions : PartState
	{
		ContentModel status;
		Alignment data;
		DrawMode mode;
		Orientation style;

		/// <summary>
		/// Defaults to Horizontal with size 6 and spacing 2.
		/// </summary>
		public RenderOptions(ContentModel status, Alignment data, DrawMode mode)
			: this(status, data, mode, Orientation.Horizontal, 6, 2)
		{
		}

		/// <summary>
		/// These initializers match the defaults, but every constructor path assigns both fields,
		/// so the initial values never show.
		/// </summary>
		int size = 6;
		int spacing = 2;

		public RenderOptions(ContentModel status, Alignment data, DrawMode mode, Orientation style, int size, int spacing)
		{
			this.status = status;
			this.data = data;
			this.mode = mode;
			this.style = style;

			this.size = size;
			this.spacing = spacing;
		}

		public ContentModel Status
		{
			get { return status; }
		}

		public Alignment Data
		{
			get { return data; }
		}

		public DrawMode Mode
		{
			get { return mode; }
		}

		public Orientation Style
		{
			get { return style; }
		}

		public int Size
		{
			get { return size; }
		}

		public int Spacing
		{
			get { return spacing; }
		}
	}

	internal enum DrawMode
	{
		Fill,
		Outline,
	}

	internal enum Orientation
	{
		Horizontal,
		Vertical,
	}
}

class PlainState : PartState
{
	internal class DefaultState : PartState
	{
		
	}

	internal class EnabledState : PartState
	{
		/// <summary>
		/// Starts true and, unlike most states here, can be changed after creation.
		/// </summary>
		bool enabled = true;

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}

	internal class FallbackState : PartState
	{
		
	}
}

class PaddingState : PartState
{
	public PaddingState()
	{
		
	}

	internal class PaddedItemState : StatefulItem
	{
		EdgeKind info;
		Alignment data;
		Padding padding = Padding.Empty;

		/// <summary>
		/// Leaves Padding at Padding.Empty, with all four sides zero.
		/// </summary>
		public PaddedItemState(ContentModel paint, Alignment type, EdgeKind value)
			: base(paint)
		{
			this.data = type;
			this.info = value;
		}

		public PaddedItemState(ContentModel paint, Alignment type, EdgeKind value, Padding margin)
			: base(paint)
		{
			this.data = type;
			this.info = value;
			this.padding = margin;
		}

		public EdgeKind Info
		{
			get { return info; }
		}

		public Alignment Data
		{
			get { return data; }
		}

		public Padding Padding
		{
			get { return padding; }
		}
	}
}

class CaptionButtonState : StatefulItem
{
	CaptionButton button;

	/// <summary>
	/// Takes the button first and the ContentModel second, the reverse of the sibling states.
	/// </summary>
	public CaptionButtonState(CaptionButton btn, ContentModel paint)
		: base(paint)
	{
		this.button = btn;
	}

	public CaptionButton Button
	{
		get { return button; }
	}
}

class PaddedState : StatefulItem
{
	Alignment data;
	bool isCentered;
	bool isFilled;

	/// <summary>
	/// Chains to the full constructor, so PaddedState(paint, type) is not centered, is filled, and
	/// has Padding.Empty.
	/// </summary>
	public PaddedState(ContentModel paint, Alignment type)
		: this(paint, type, false, true)
	{
	}

	public PaddedState(ContentModel paint, Alignment type, bool isCentered, bool isFilled)
		: this(paint, type, isCentered, isFilled, Padding.Empty)
	{
	}

	/// <summary>
	/// Always overwritten by the five-argument constructor that every overload reaches.
	/// </summary>
	Padding padding = Padding.Empty;

	public PaddedState(ContentModel paint, Alignment type, bool isCentered, bool isFilled, Padding margin)
		: base(paint)
	{
		this.data = type;
		this.isCentered = isCentered;
		this.isFilled = isFilled;
		this.padding = margin;
	}

	public Alignment Data
	{
		get { return data; }
	}

	public bool IsCentered
	{
		get { return isCentered; }
	}

	public bool IsFilled
	{
		get { return isFilled; }
	}

	public Padding Padding
	{
		get { return padding; }
	}
}

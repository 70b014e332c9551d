using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing;

// The render elements: the style data that controls hand to ControlTheme.Draw (which part, its
// state, direction, orientation ...). Each holds what the themes read, fixed at construction.

namespace GrapeCity.Framework.Drawing
{
	/// <summary>Direction of a drawn symbol; the values of ArrowDirection, which themes cast to it.</summary>
	internal enum SymbolDirection
	{
		Left = 0,
		Up = 1,
		Right = 16,
		Down = 17,
	}
}

internal enum SymbolType
{
	Empty,
	Triangle,
	ChevronEx,
	AngleArrow,
	DoubleAngleArrow,
	SingleAngle,
	SingleAngleHalf,
	DoubleAngle,
	Chevron,
	Circle,
	DoubleTriangle,
	DiamondRhombus,
}

internal enum ProgressBarOrientation
{
	Horizontal,
	Vertical,
}

internal enum ProgressBarChunkSizeMode
{
	Automatic,
	Manual,
}

internal enum RenderOrientation
{
	Horizontal,
	Vertical,
}

/// <summary>Which side of a spin control a spin button sits on.</summary>
internal enum ButtonAlign
{
	Top2,
	Bottom2,
	Left2,
	Right2,
}

/// <summary>A render element that has only a state.</summary>
internal abstract class StateRenderElement : RenderElement
{
	private readonly ThemeState state;

	protected StateRenderElement(ThemeState state)
	{
		this.state = state;
	}

	public ThemeState State
	{
		get { return state; }
	}
}

internal class PushButtonElement : StateRenderElement
{
	private readonly bool isDefault;

	public PushButtonElement(ThemeState state, bool isDefault) : base(state)
	{
		this.isDefault = isDefault;
	}

	public bool IsDefault
	{
		get { return isDefault; }
	}
}




internal class CommandButtonElement : StateRenderElement
{
	public CommandButtonElement(ThemeState state) : base(state)
	{
	}
}

internal class CaptionButtonElement : StateRenderElement
{
	private readonly CaptionButton buttonType;

	public CaptionButtonElement(ThemeState state, CaptionButton buttonType) : base(state)
	{
		this.buttonType = buttonType;
	}

	public CaptionButton ButtonType
	{
		get { return buttonType; }
	}
}


internal class HeaderElement : StateRenderElement
{
	private readonly ArrowDirection direction;

	public HeaderElement(ThemeState state, ArrowDirection direction) : base(state)
	{
		this.direction = direction;
	}

	public ArrowDirection Direction { get { return direction; } }

	/// <summary>The sort arrow drawn on a header.</summary>
	internal class HeaderSortArrowElement : HeaderElement
	{
		public HeaderSortArrowElement(ThemeState state, ArrowDirection direction) : base(state, direction)
		{
		}
	}
}



/// <summary>A spin control's frame; SpinButtonElement is one of its buttons.</summary>
internal class SpinButton2 : RenderElement
{
	internal class SpinButtonElement : StateRenderElement
	{
		private readonly ArrowDirection direction;
		private readonly ButtonAlign align;
		private readonly Padding padding;

		public SpinButtonElement(ThemeState state, ArrowDirection direction, ButtonAlign align) : this(state, direction, align, Padding.Empty)
		{
		}

		public SpinButtonElement(ThemeState state, ArrowDirection direction, ButtonAlign align, Padding padding) : base(state)
		{
			this.direction = direction;
			this.align = align;
			this.padding = padding;
		}

		public ArrowDirection Direction { get { return direction; } }
		public ButtonAlign Align { get { return align; } }
		public Padding Padding { get { return padding; } }
	}
}

internal class StatusBarElement : RenderElement
{
	internal class StatusBarPaneElement : RenderElement
	{
		private bool shouldDrawRightEdge = true;

		public bool ShouldDrawRightEdge
		{
			get { return shouldDrawRightEdge; }
			set { shouldDrawRightEdge = value; }
		}
	}

	internal class StatusBarGripperElement : RenderElement
	{
	}

	internal class StatusBarGripperPaneElement : RenderElement
	{
	}
}

internal class SymbolElement : StateRenderElement
{
	private readonly SymbolType symbol;
	private readonly SymbolDirection direction;
	private readonly Color color;

	public SymbolElement(ThemeState state, SymbolType symbol, SymbolDirection direction) : this(state, symbol, direction, Color.Empty)
	{
	}

	public SymbolElement(ThemeState state, SymbolType symbol, SymbolDirection direction, Color color) : base(state)
	{
		this.symbol = symbol;
		this.direction = direction;
		this.color = color;
	}

	public SymbolType Symbol { get { return symbol; } }
	public SymbolDirection Direction { get { return direction; } }
	public Color Color { get { return color; } }
}

// These six share their names with C1.Framework classes of 088, which global-namespace files
// there import; here they stand in the themes namespace their callers import.
namespace GrapeCity.Framework.Drawing.Themes
{
	internal class CheckButtonElement : PushButtonElement
	{
		private readonly CheckState checkState;

		public CheckButtonElement(ThemeState state, CheckState checkState, bool isDefault) : base(state, isDefault)
		{
			this.checkState = checkState;
		}

		public CheckState CheckState
		{
			get { return checkState; }
		}
	}

	internal class CheckBoxElement : StateRenderElement
	{
		private readonly CheckState checkState;

		public CheckBoxElement(ThemeState state, CheckState checkState) : base(state)
		{
			this.checkState = checkState;
		}

		public CheckState CheckState
		{
			get { return checkState; }
		}
	}

	internal class RadioButtonElement : StateRenderElement
	{
		private readonly bool isChecked;

		public RadioButtonElement(ThemeState state, bool isChecked) : base(state)
		{
			this.isChecked = isChecked;
		}

		public bool Checked
		{
			get { return isChecked; }
		}
	}

	internal class DropDownButtonElement : StateRenderElement
	{
		private readonly ArrowDirection direction;
		private readonly Padding padding;
		private readonly bool useVistaVisualStyle;
		private readonly bool rightAlignLayout;

		public DropDownButtonElement(ThemeState state, ArrowDirection direction, Padding padding, bool useVistaVisualStyle, bool rightAlignLayout) : base(state)
		{
			this.direction = direction;
			this.padding = padding;
			this.useVistaVisualStyle = useVistaVisualStyle;
			this.rightAlignLayout = rightAlignLayout;
		}

		public ArrowDirection Direction { get { return direction; } }
		public Padding Padding { get { return padding; } }
		public bool UseVistaVisualStyle { get { return useVistaVisualStyle; } }
		public bool RightAlignLayout { get { return rightAlignLayout; } }
	}

	internal class ProgressBarElement : RenderElement
	{
		private readonly ProgressBarOrientation orientation;

		public ProgressBarElement(ProgressBarOrientation orientation)
		{
			this.orientation = orientation;
		}

		public ProgressBarOrientation Orientation { get { return orientation; } }

		/// <summary>How the filled part is drawn: in blocks, or as one continuous bar.</summary>
		internal enum ProgressBarChunkStyle
		{
			Blocks,
			Continuous,
		}

		/// <summary>The filled part of the bar, growing toward Direction.</summary>
		internal class ProgressBarChunkElement : RenderElement
		{
			private readonly ArrowDirection direction;
			private readonly ProgressBarChunkStyle style;
			private readonly ProgressBarChunkSizeMode sizeMode;
			private readonly int chunkSize;
			private readonly int chunkSpaceSize;

			public ProgressBarChunkElement(ArrowDirection direction) : this(direction, ProgressBarChunkStyle.Blocks, ProgressBarChunkSizeMode.Automatic, 0, 0)
			{
			}

			public ProgressBarChunkElement(ArrowDirection direction, ProgressBarChunkStyle style, ProgressBarChunkSizeMode sizeMode, int chunkSize, int chunkSpaceSize)
			{
				this.direction = direction;
				this.style = style;
				this.sizeMode = sizeMode;
				this.chunkSize = chunkSize;
				this.chunkSpaceSize = chunkSpaceSize;
			}

			public ArrowDirection Direction { get { return direction; } }
			public ProgressBarChunkStyle Style { get { return style; } }
			/// <summary>Automatic: chunks two thirds of the bar's thickness; Manual: ChunkSize and ChunkSpaceSize.</summary>
			public ProgressBarChunkSizeMode SizeMode { get { return sizeMode; } }
			public int ChunkSize { get { return chunkSize; } }
			public int ChunkSpaceSize { get { return chunkSpaceSize; } }
		}
	}

	/// <summary>The scroll bar's parts.</summary>
	internal class ScrollBarElement : RenderElement
	{
		internal class ScrollBarArrowButton : StateRenderElement
		{
			private readonly ArrowDirection direction;

			public ScrollBarArrowButton(ThemeState state, ArrowDirection direction) : base(state)
			{
				this.direction = direction;
			}

			public ArrowDirection Direction { get { return direction; } }
		}

		internal abstract class OrientedPart : StateRenderElement
		{
			private readonly ProgressBarOrientation orientation;

			protected OrientedPart(ThemeState state, ProgressBarOrientation orientation) : base(state)
			{
				this.orientation = orientation;
			}

			public ProgressBarOrientation Orientation { get { return orientation; } }
		}

		internal class ScrollBarThumbButton : OrientedPart
		{
			public ScrollBarThumbButton(ThemeState state, ProgressBarOrientation orientation) : base(state, orientation) { }
		}

		internal class ScrollBarGripper : OrientedPart
		{
			public ScrollBarGripper(ProgressBarOrientation orientation, ThemeState state) : base(state, orientation) { }
		}

		internal class ScrollBarLowerTrack : OrientedPart
		{
			public ScrollBarLowerTrack(ThemeState state, ProgressBarOrientation orientation) : base(state, orientation) { }
		}

		internal class ScrollBarUpperTrack : OrientedPart
		{
			public ScrollBarUpperTrack(ThemeState state, ProgressBarOrientation orientation) : base(state, orientation) { }
		}
	}
}

using System;

namespace C1.WPF.SpreadSheet
{
	#region Dock and Anchor

	/// <summary>
	/// Specifies how an element snaps to the boundaries of its parent.
	/// </summary>
	public enum Dock : byte
	{
		Left,
		Right,
		Top,
		Bottom
	};

	/// <summary>
	/// Specifies how a control anchors to the edges of its container.
	/// </summary>
	public enum Anchor
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		Center
	}
	#endregion

	//////////////////////////////////////////////////////////

	#region DragDrop

	/// <summary>
	/// Specifies the supported drag/drop operations and how it affects the source object
	/// after the drag/drop action has completed.
	/// </summary>
	public enum DragDropEffect
	{
		/// <summary>No drag-and-drop operation.</summary>
		None,
		/// <summary>Data should be moved from the source into the target.</summary>
		Move,
		/// <summary>Data should be copied into the target.</summary>
		Copy
	};

	public delegate void DragDropEventHandler(object source, DragDropEventArgs e);

	#endregion

	//////////////////////////////////////////////////////////

	#region Misc

	/// <summary>
	/// Determines what happens to the visual representations of items when they are not selected.
	/// </summary>
	public enum UnselectedContentMode
	{
		/// <summary>Unselected contents appear in an area outside the visual tree.</summary>
		OutsideVisualTree,

		/// <summary>Unselected contents are collapsed (but are still in the visual tree).</summary>
		Collapsed
	}

	public enum C1TabPanelOverlapDirection
	{
		/// <summary>
		/// Values start at 1, so the zero default of this enum is not a named member.
		/// </summary>
		Right = 1,
		Left = 2,
		RightLeftFromSelected = 3
	}

	/// <summary>
	/// Determines whether and how a control can be zoomed using pinch gestures.
	/// </summary>
	public enum ZoomMode
	{
		/// <summary>The control cannot be zoomed using pinch gestures.</summary>
		Disabled,

		/// <summary>The control can be zoomed using pinch gestures.</summary>
		Enabled
	}

	/// <summary>
	/// Specifies the unit by which the control zooms the content in and out.
	/// </summary>
	public enum C1ZoomUnitType
	{
		/// <summary>Use a fixed zoom unit, defined by the ZoomUnit property.</summary>
		Fixed,

		/// <summary>
		/// Calculate the zoom units so that the content either fills or is completely visible in the viewport.
		/// </summary>
		Fill,

		/// <summary>Use one content item as the zoom unit.</summary>
		OneItem
	}

	/// <summary>
	/// Determines whether and how items are expanded.
	/// </summary>
	public enum ExpandMode
	{
		/// <summary>Only a single item can be expanded at any given time.</summary>
		Single,
		Multiple
	}

	/////////////////////////////
	public enum C1ListBoxItemState
	{
		Preview,
		Full
	}

	public enum AutoScrollMode
	{
		Vertical,
		Both,
		None
	}

	public enum AutoSizeMode
	{
		GrowAndShrink,
		GrowOnly,
		GrowHorizontally
	}

	// BreakLine is built from C1WrapPanel.cs, the same four values.

	public enum BrushBuilderExtrapolationMethod
	{
		Absolute
	}

	public enum C1MessageBoxButton
	{
		OK,
		OKCancel,
		YesNoCancel,
		YesNo
	}

	public enum C1MessageBoxIcon
	{
		None,
		Error,
		Warning,
		Information,
		Question
	}

	/// <summary>
	/// Only Touch drags scroll a ScrollViewer with ScrollViewerTouchBehavior attached.
	/// </summary>
	public enum C1PointerDeviceType
	{
		Mouse,
		Touch,
		Pen
	}

	public enum C1SelectionMode
	{
		None,
		Single,
		Multiple,
		Extended
	}

	public enum C1TabItemCloseOptions
	{
		None,
		InEachTab,
		GlobalClose
	}

	public enum C1TabItemShape
	{
		Rectangle,
		Rounded,
		Sloped,
		Ribbon
	}

	public enum C1WindowState
	{
		Floating,
		Maximized,
		Minimized
	}

	public enum Condition
	{
		StartWith,
		Contains
	}

	public enum DropDownDirection
	{
		BelowOrAbove,
		AboveOrBelow,
		ForceBelow,
		ForceAbove
	}

	internal enum ItemPosition
	{
		Normal,
		Exclusive,
		Root,
		Last
	}

	public enum MaskFormat
	{
		IncludePrompt,
		IncludeLiterals,
		IncludePromptAndLiterals,
		ExcludePromptAndLiterals
	}

	public delegate void MaskedTextChangedEventHandler(object sender, MaskedTextChangedEventArgs e);

	public enum PinMode
	{
		Unpinned,
		Pinned
	}

	public enum RangeValidationMode
	{
		Always,
		AlwaysTruncate,
		OnLostFocus
	}

	public enum SelectOnFocusCondition
	{
		Never,
		Always,
		OnDefaultSelection
	}

	public enum ValidationState
	{
		Valid,
		InvalidFocused,
		InvalidUnfocused
	}
	#endregion
}

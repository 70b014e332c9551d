/*
 * Draws standard window parts (buttons, check boxes, radio buttons, headers, scroll bar pieces,
 * progress bars, status bars, text boxes, spin and caption buttons) with the operating system's
 * visual style theme, and reports the padding and preferred sizes that go with them. Callers pass
 * a PartState subclass, and the renderer picks the theme element from its runtime type and the
 * fields it carries. Each draw request enters through DrawPart, which tests the state's type and
 * forwards to one protected virtual Draw method. That method maps the resolved status to a theme
 * element and asks a VisualStyleRenderer to paint it into the given bounds. Some elements also
 * depend on the Windows version, checked either through Environment.OSVersion or
 * Platform.PlatformInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
using System.Runtime;

/// <summary>
/// ItemRenderer implementation backed by System.Windows.Forms.VisualStyles. It keeps no fields, so
/// each call builds whatever VisualStyleRenderer it needs and then lets it go. Subclasses can
/// override any Draw method to change one part without touching the type dispatch in DrawPart.
/// </summary>
internal class ThemedRenderer : ItemRenderer
{
	/// <summary>
	/// True only when the application has visual styles enabled and the OS can render them.
	/// GetPadding, GetPreferredSize and DrawPart all check it first and fall back to empty padding,
	/// the input size, or no drawing.
	/// </summary>
	public override bool IsSupported
	{
		get
		{
			return Application.RenderWithVisualStyles;
		}
	}
	/// <summary>
	/// Returns the inset between a part's outer bounds and its content area. The type tests run in
	/// a fixed order and the first match decides, so a state that matches several of them gets the
	/// earlier answer. The bounds argument is not used by any branch.
	/// </summary>
	public override System.Windows.Forms.Padding GetPadding(PartState state,Rectangle bounds)
	{
		if (!this.IsSupported)
		{
			return System.Windows.Forms.Padding.Empty;
		}
		// Themed push buttons keep a uniform 4 pixel margin on every side.
		if (state is CheckedState)
		{
			return new System.Windows.Forms.Padding(4);
		}
		if (state is ElementState)
		{
			// The 4 pixel inset goes on the side named by the alignment, with 3 on the
			// neighbouring side and 1 elsewhere. For example, Left gives (left 4, top 1, right 1,
			// bottom 3), and Top gives (left 1, top 4, right 3, bottom 1). DrawHeaderItem flips
			// and rotates the bitmap in the same way.
			switch (((ElementState)state).Data)
			{
				case Alignment.Bottom:
				{

				return new System.Windows.Forms.Padding(1, 1, 3, 4);
				}
				case Alignment.Left:
				{

				return new System.Windows.Forms.Padding(4, 1, 1, 3);
				}
				case Alignment.Right:
				{

				return new System.Windows.Forms.Padding(1, 1, 4, 3);
				}
				case Alignment.Top:
				{

				return new System.Windows.Forms.Padding(1, 4, 3, 1);
				}
				default:
				{

				return System.Windows.Forms.Padding.Empty;
				}
			}
		}
		// Scroll thumb states get 2 pixels on each side.
		if (state is StateFactory.ContentState)
		{
			return new System.Windows.Forms.Padding(2);
		}
		if (state is ValueState)
		{
			// On Windows 8 and later the progress track needs no inset. Earlier versions reserve 4
			// pixels left and right and 3 at the top and bottom.
			if (Platform.PlatformInfo.Version >= WindowsVersion.v8)
			{
				return System.Windows.Forms.Padding.Empty;
			}
			return new System.Windows.Forms.Padding(4, 3, 4, 3);
		}
		// DrawTextBox relies on this 2 pixel value when it paints only the border: the area inside
		// this padding is excluded from the clip.
		if (state is TextBoxItem)
		{
			return new System.Windows.Forms.Padding(2);
		}
		if (state is CheckBoxState)
		{
			return new System.Windows.Forms.Padding(4);
		}
		// Any other state type gets no padding.
		return System.Windows.Forms.Padding.Empty;
	}
	/// <summary>
	/// Returns the size the theme wants for glyph-style parts. Every other state gets back the size
	/// it passed in, unchanged.
	/// </summary>
	public override Size GetPreferredSize(PartState state,Size size)
	{
		if (!this.IsSupported)
		{
			return size;
		}
		// A MixedCheckState is sized from the unchecked check box glyph, measured on the screen
		// device context at its drawn size. Any check state gives the same result, because the
		// theme uses one glyph size for all of them.
		if (state is MixedCheckState)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Button.CheckBox.UncheckedNormal);
			return renderer.GetPartSize(DeviceContexts.Screen, ThemeSizeType.Draw);
		}
		// A PressedState is sized from the radio button glyph in the same way.
		if (state is PressedState)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Button.RadioButton.UncheckedNormal);
			return renderer.GetPartSize(DeviceContexts.Screen, ThemeSizeType.Draw);
		}
		return size;
	}
	/// <summary>
	/// Single entry point for painting: it picks one Draw method by the runtime type of the state
	/// and returns right after calling it. The type tests run top to bottom and the first match
	/// wins, so moving a test can send a state to a different method. A state type that matches
	/// none of the tests draws nothing.
	/// </summary>
	public override void DrawPart(Graphics graphics,PartState state,Rectangle bounds)
	{
		// Nothing is drawn when visual styles are off, or when BackgroundRenderer.IsDrawable
		// rejects the bounds.
		if (!this.IsSupported || !BackgroundRenderer.IsDrawable(bounds))
		{
			return;
		}
		if (state is CheckedState)
		{
			this.DrawButton(graphics, (CheckedState)state, bounds);
			return;
		}
		if (state is ElementState)
		{
			this.DrawHeaderItem(graphics, (ElementState)state, bounds);
			return;
		}
		if (state is ElementState.ElementStateInfo)
		{
			this.DrawSortArrow(graphics, (ElementState.ElementStateInfo)state, bounds);
			return;
		}
		if (state is MixedCheckState)
		{
			this.DrawCheckBox(graphics, (MixedCheckState)state, bounds);
			return;
		}
		// A CheckBoxState goes to DrawPushButton rather than DrawCheckBox, because it carries a
		// CheckState that selects a push-button look. Check box glyphs come from MixedCheckState.
		if (state is CheckBoxState)
		{
			this.DrawPushButton(graphics, (CheckBoxState)state, bounds);
			return;
		}
		if (state is PressedState)
		{
			this.DrawRadioButton(graphics, (PressedState)state, bounds);
			return;
		}
		if (state is StateFactory.DataState)
		{
			this.DrawScrollArrow(graphics, (StateFactory.DataState)state, bounds);
			return;
		}
		if (state is StateFactory.ContentState)
		{
			this.DrawScrollThumb(graphics, (StateFactory.ContentState)state, bounds);
			return;
		}
		if (state is StateFactory.StatusState)
		{
			this.DrawScrollGripper(graphics, (StateFactory.StatusState)state, bounds);
			return;
		}
		if (state is StateFactory.ItemState)
		{
			this.DrawLowerTrack(graphics, (StateFactory.ItemState)state, bounds);
			return;
		}
		if (state is StateFactory.TextState)
		{
			this.DrawUpperTrack(graphics, (StateFactory.TextState)state, bounds);
			return;
		}
		if (state is ValueState)
		{
			this.DrawProgressBar(graphics, (ValueState)state, bounds);
			return;
		}
		if (state is ValueState.RenderOptions)
		{
			this.DrawProgressChunk(graphics, (ValueState.RenderOptions)state, bounds);
			return;
		}
		if (state is PlainState)
		{
			this.DrawStatusBar(graphics, (PlainState)state, bounds);
			return;
		}
		if (state is PlainState.EnabledState)
		{
			this.DrawStatusPane(graphics, (PlainState.EnabledState)state, bounds);
			return;
		}
		if (state is PlainState.FallbackState)
		{
			this.DrawStatusGripper(graphics, (PlainState.FallbackState)state, bounds);
			return;
		}
		if (state is PlainState.DefaultState)
		{
			this.DrawStatusGripperPane(graphics, (PlainState.DefaultState)state, bounds);
			return;
		}
		if (state is NormalState)
		{
			this.DrawHorizontalThumb(graphics, (NormalState)state, bounds);
			return;
		}
		if (state is SymbolState)
		{
			this.DrawText(graphics, (SymbolState)state, bounds);
			return;
		}
		if (state is PaddingState.PaddedItemState)
		{
			this.DrawSpinButton(graphics, (PaddingState.PaddedItemState)state, bounds);
			return;
		}
		if (state is CaptionButtonState)
		{
			this.DrawCaptionButton(graphics, (CaptionButtonState)state, bounds);
			return;
		}
		if (state is PaddedState)
		{
			this.DrawArrowButton(graphics, (PaddedState)state, bounds);
			return;
		}
		// Last test in the chain. Since nothing follows it, it needs no return.
		if (state is TextBoxItem)
		{
			this.DrawTextBox(graphics, (TextBoxItem)state, bounds);
		}
	}
	/// <summary>
	/// Draws a push button whose look depends on both IsChecked and a three-way CheckState. The
	/// starting element comes from IsChecked, and the switch below may replace it. For example, on
	/// Windows 7 an Unchecked, Normal button becomes Default even when IsChecked is false. The same
	/// button on Windows 8 keeps whatever IsChecked chose.
	/// </summary>
	protected virtual void DrawPushButton(Graphics graphics,CheckBoxState state,Rectangle bounds)
	{
		VisualStyleElement element = (state.IsChecked) ? VisualStyleElement.Button.PushButton.Default : VisualStyleElement.Button.PushButton.Normal;
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.CheckState)
		{
			case CheckState.Checked:
			{

			// A Checked button always looks pressed, except that before Windows 8 hovering shows
			// Hot instead.
			if (status == ContentModel.Hot && Platform.PlatformInfo.Version < WindowsVersion.v8)
			{
				element = VisualStyleElement.Button.PushButton.Hot;
			}
			else
			{
				element = VisualStyleElement.Button.PushButton.Pressed;
			}
			break;
			}
			case CheckState.Unchecked:
			// Unchecked and Indeterminate share one mapping. Any status not tested here, such as
			// Focused or Hover, keeps the element chosen from IsChecked.
			case CheckState.Indeterminate:
			{

			if (status == ContentModel.Pressed)
			{
				element = VisualStyleElement.Button.PushButton.Pressed;
			}
			else
			{
				if (status == ContentModel.Hot)
				{
					element = VisualStyleElement.Button.PushButton.Hot;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Button.PushButton.Disabled;
					}
					else
					{
						if (status == ContentModel.Normal && Platform.PlatformInfo.Version < WindowsVersion.v8)
						{
							element = VisualStyleElement.Button.PushButton.Default;
						}
					}
				}
			}
			break;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Paints a text box frame and background. From OS major version 6 onward, UseEditStyle selects
	/// the Edit theme class and any other state uses the ListView class. Older systems use the
	/// TextBox element, which is either Disabled or Normal. With BorderOnly set, only the frame
	/// ring is painted and the content area is left alone.
	/// </summary>
	protected virtual void DrawTextBox(Graphics graphics,TextBoxItem state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleRenderer renderer = null;
		if (Environment.OSVersion.Version.Major >= 6)
		{
			if (state.UseEditStyle)
			{
				// Raw state number for the Edit class, picked by status: 1 by default, 4 when
				// disabled, 2 when hot or pressed, 3 when focused. The order of the checks means
				// Disabled wins over every other status.
				int editState = 1;
				if (status == ContentModel.Disabled)
				{
					editState = 4;
				}
				else
				{
					if (status == ContentModel.Hot || status == ContentModel.Pressed)
					{
						editState = 2;
					}
					else
					{
						if (status == ContentModel.Focused)
						{
							editState = 3;
						}
					}
				}
				// The Edit class is addressed by class name, part 6 and the state chosen above,
				// instead of through a predefined VisualStyleElement.
				renderer = new VisualStyleRenderer("Edit", 6, editState);
			}
			else
			{
				// Without UseEditStyle, the frame comes from part 0, state 0 of the ListView
				// class, whatever the status is.
				renderer = new VisualStyleRenderer("ListView", 0, 0);
			}
		}
		else
		{
			renderer = new VisualStyleRenderer((status == ContentModel.Disabled) ? VisualStyleElement.TextBox.TextEdit.Disabled : VisualStyleElement.TextBox.TextEdit.Normal);
		}
		if (state.BorderOnly)
		{
			// The inner rectangle is the bounds deflated by GetPadding for this state, which is 2
			// on each side for a TextBoxItem. For example, bounds of 100 by 20 leave an inner area
			// of 96 by 16.
			Rectangle inner = RectangleHelper.Deflate(bounds, this.GetPadding(state, bounds));
			if (inner.Width > 0 && inner.Height > 0)
			{
				// Graphics.Clip returns a copy of the clip region, so keeping it here lets the
				// original clip be put back after the exclusion.
				Region clip = graphics.Clip;
				// Removing the inner area from the clip means DrawBackground only reaches the
				// border ring, and any content already drawn inside is not painted over.
				graphics.ExcludeClip(inner);
				renderer.DrawBackground(graphics, bounds);
				// Restores the caller's clip so that later drawing on this Graphics is not still
				// missing the inner area.
				graphics.Clip = clip;
			}
			else
			{
				// When the padding uses up the whole bounds there is nothing to exclude, so the
				// full part is drawn.
				renderer.DrawBackground(graphics, bounds);
			}
		}
		else
		{
			renderer.DrawBackground(graphics, bounds);
		}
	}
	/// <summary>
	/// Draws a small arrow button from its direction and status. Bottom means a combo box drop-down
	/// button, and Left, Right and Top use the scroll bar arrow buttons. Within each group the
	/// element starts at Normal, and Hot, Pressed or Disabled replace it. Any other status keeps
	/// Normal.
	/// </summary>
	protected virtual void DrawArrowButton(Graphics graphics,PaddedState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleElement element = null;
		if (state.Data == Alignment.Bottom)
		{
			// From OS major version 6 onward, a centered drop-down button uses the combo box's
			// split right or left drop-down part. IsFilled chooses the right variant.
			if (Environment.OSVersion.Version.Major >= 6 && state.IsCentered)
			{
				if (state.IsFilled)
				{
					element = VisualStyleElements.ComboBoxStyles.ComboBoxRightDropDownButtons.RightDropDownNormal;
					switch (status)
					{
						case ContentModel.Hot:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxRightDropDownButtons.RightDropDownHot;
						break;
						}
						case ContentModel.Pressed:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxRightDropDownButtons.RightDropDownPressed;
						break;
						}
						case ContentModel.Disabled:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxRightDropDownButtons.RightDropDownDisabled;
						break;
						}
					}
				}
				else
				{
					element = VisualStyleElements.ComboBoxStyles.ComboBoxLeftDropDownButtons.LeftDropDownNormal;
					switch (status)
					{
						case ContentModel.Hot:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxLeftDropDownButtons.LeftDropDownHot;
						break;
						}
						case ContentModel.Pressed:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxLeftDropDownButtons.LeftDropDownPressed;
						break;
						}
						case ContentModel.Disabled:
						{

						element = VisualStyleElements.ComboBoxStyles.ComboBoxLeftDropDownButtons.LeftDropDownDisabled;
						break;
						}
					}
				}
				// Fills the bounds with white before the themed drop-down part is drawn on top of
				// it, so whatever lies underneath does not show through.
				BackgroundRenderer.FillBackground(graphics, Color.White, bounds);
			}
			else
			{
				// Otherwise the standard combo box drop-down button is used, with states mapped
				// the same way.
				element = VisualStyleElement.ComboBox.DropDownButton.Normal;
				switch (status)
				{
					case ContentModel.Hot:
					{

					element = VisualStyleElement.ComboBox.DropDownButton.Hot;
					break;
					}
					case ContentModel.Pressed:
					{

					element = VisualStyleElement.ComboBox.DropDownButton.Pressed;
					break;
					}
					case ContentModel.Disabled:
					{

					element = VisualStyleElement.ComboBox.DropDownButton.Disabled;
					break;
					}
				}
			}
		}
		else
		{
			if (state.Data == Alignment.Left)
			{
				element = VisualStyleElement.ScrollBar.ArrowButton.LeftNormal;
				switch (status)
				{
					case ContentModel.Hot:
					{

					element = VisualStyleElement.ScrollBar.ArrowButton.LeftHot;
					break;
					}
					case ContentModel.Pressed:
					{

					element = VisualStyleElement.ScrollBar.ArrowButton.LeftPressed;
					break;
					}
					case ContentModel.Disabled:
					{

					element = VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled;
					break;
					}
				}
			}
			else
			{
				if (state.Data == Alignment.Right)
				{
					element = VisualStyleElement.ScrollBar.ArrowButton.RightNormal;
					switch (status)
					{
						case ContentModel.Hot:
						{

						element = VisualStyleElement.ScrollBar.ArrowButton.RightHot;
						break;
						}
						case ContentModel.Pressed:
						{

						element = VisualStyleElement.ScrollBar.ArrowButton.RightPressed;
						break;
						}
						case ContentModel.Disabled:
						{

						element = VisualStyleElement.ScrollBar.ArrowButton.RightDisabled;
						break;
						}
					}
				}
				else
				{
					if (state.Data == Alignment.Top)
					{
						element = VisualStyleElement.ScrollBar.ArrowButton.UpNormal;
						switch (status)
						{
							case ContentModel.Hot:
							{

							element = VisualStyleElement.ScrollBar.ArrowButton.UpHot;
							break;
							}
							case ContentModel.Pressed:
							{

							element = VisualStyleElement.ScrollBar.ArrowButton.UpPressed;
							break;
							}
							case ContentModel.Disabled:
							{

							element = VisualStyleElement.ScrollBar.ArrowButton.UpDisabled;
							break;
							}
						}
					}
				}
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws the horizontal scroll thumb, starting from Normal and switching to Pressed, Hot or
	/// Disabled as the resolved status says.
	/// </summary>
	protected virtual void DrawHorizontalThumb(Graphics graphics,NormalState state,Rectangle bounds)
	{
		VisualStyleElement element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal;
		switch (ItemRenderer.ResolveState(state.Status))
		{
			case ContentModel.Pressed:
			{

			element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Pressed;
			break;
			}
			case ContentModel.Hot:
			{

			element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Hot;
			break;
			}
			case ContentModel.Disabled:
			{

			element = VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled;
			break;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a push button from a plain IsChecked flag. IsChecked only decides between Default and
	/// Normal. Pressed, Hot and Disabled replace either choice, so a checked button that is hovered
	/// shows Hot.
	/// </summary>
	protected virtual void DrawButton(Graphics graphics,CheckedState state,Rectangle bounds)
	{
		VisualStyleElement element = state.IsChecked ? VisualStyleElement.Button.PushButton.Default : VisualStyleElement.Button.PushButton.Normal;
		switch (ItemRenderer.ResolveState(state.Status))
		{
			case ContentModel.Pressed:
			{

			element = VisualStyleElement.Button.PushButton.Pressed;
			break;
			}
			case ContentModel.Hot:
			{

			element = VisualStyleElement.Button.PushButton.Hot;
			break;
			}
			case ContentModel.Disabled:
			{

			element = VisualStyleElement.Button.PushButton.Disabled;
			break;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a column header item for a header placed on any of the four sides of a control. The
	/// theme only provides a header that faces the bottom edge, so other alignments are drawn into
	/// a bitmap and then rotated or flipped.
	/// </summary>
	protected virtual void DrawHeaderItem(Graphics graphics,ElementState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleElement element = VisualStyleElement.Header.Item.Normal;
		if (status == ContentModel.Hot)
		{
			element = VisualStyleElement.Header.Item.Hot;
		}
		else
		{
			if (status == ContentModel.Pressed)
			{
				element = VisualStyleElement.Header.Item.Pressed;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		// The first four matrix elements hold the rotation, scale and shear parts of the
		// transform, and the last two hold the offset.
		float[] matrix = graphics.Transform.Elements;
		// The fast path is taken only for Bottom headers whose transform has no rotation or
		// scaling. A translation alone still counts as plain, because DrawBackground respects it.
		if (state.Data == Alignment.Bottom && matrix[0] == 1f && matrix[1] == 0f && matrix[2] == 0f && matrix[3] == 1f)
		{
			renderer.DrawBackground(graphics, bounds);
			return;
		}
		// For Left and Right the bitmap swaps width and height, so the part is drawn in its normal
		// landscape shape before it is turned. For example, Left bounds of 20 by 100 give a 100 by
		// 20 bitmap, and rotating it by 90 degrees brings it back to 20 by 100. Passing graphics
		// makes the bitmap use the same resolution as the target.
		using (Bitmap bitmap = new Bitmap((state.Data == Alignment.Left || state.Data == Alignment.Right) ? bounds.Height : bounds.Width, (state.Data == Alignment.Left || state.Data == Alignment.Right) ? bounds.Width : bounds.Height, graphics))
		{
			using (Graphics bitmapGraphics = Graphics.FromImage(bitmap))
			{
				// The bitmap Graphics is disposed before RotateFlip, so the theme drawing is
				// complete before the pixels are moved.
				renderer.DrawBackground(bitmapGraphics, new Rectangle(Point.Empty, bitmap.Size));
			}
			switch (state.Data)
			{
				case Alignment.Right:
				{

				// Right rotates by 270 degrees and then mirrors vertically, which puts the
				// bottom-facing edge on the right side.
				bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
				bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
				break;
				}
				case Alignment.Left:
				{

				bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
				break;
				}
				case Alignment.Top:
				{

				// Top only needs a vertical mirror to move the bottom edge to the top.
				bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
				break;
				}
				case Alignment.Bottom:
				{

				// A Bottom header arrives here only when the transform is not plain. It is copied
				// unchanged and then drawn through that transform by DrawImageUnscaled.
				break;
				}
			}
			// DrawImageUnscaled places the bitmap at the bounds' top-left corner at its own pixel
			// size, so bounds and bitmap must match exactly, which the swapped dimensions above
			// ensure.
			graphics.DrawImageUnscaled(bitmap, bounds.Location);
		}
	}
	/// <summary>
	/// Draws the sort glyph in a header: Bottom gives the down arrow, and every other alignment
	/// gives the up arrow.
	/// </summary>
	protected virtual void DrawSortArrow(Graphics graphics,ElementState.ElementStateInfo state,Rectangle bounds)
	{
		VisualStyleRenderer renderer = new VisualStyleRenderer((state.Data == Alignment.Bottom) ? VisualStyleElement.Header.SortArrow.SortedDown : VisualStyleElement.Header.SortArrow.SortedUp);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a three-state check box glyph. The outer switch picks the unchecked, checked or mixed
	/// family from CheckState, and the inner switch picks Normal, Hot, Disabled or Pressed within
	/// that family.
	/// </summary>
	protected virtual void DrawCheckBox(Graphics graphics,MixedCheckState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleElement element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
		CheckState checkState = state.CheckState;
		switch (checkState)
		{
			case CheckState.Unchecked:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				element = VisualStyleElement.Button.CheckBox.UncheckedNormal;
				break;
				}
				case ContentModel.Hot:
				{

				element = VisualStyleElement.Button.CheckBox.UncheckedHot;
				break;
				}
				case ContentModel.Disabled:
				{

				element = VisualStyleElement.Button.CheckBox.UncheckedDisabled;
				break;
				}
				case ContentModel.Pressed:
				{

				element = VisualStyleElement.Button.CheckBox.UncheckedPressed;
				break;
				}
			}
			break;
			}
			case CheckState.Checked:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				element = VisualStyleElement.Button.CheckBox.CheckedNormal;
				break;
				}
				case ContentModel.Hot:
				{

				element = VisualStyleElement.Button.CheckBox.CheckedHot;
				break;
				}
				case ContentModel.Disabled:
				{

				element = VisualStyleElement.Button.CheckBox.CheckedDisabled;
				break;
				}
				case ContentModel.Pressed:
				{

				element = VisualStyleElement.Button.CheckBox.CheckedPressed;
				break;
				}
			}
			break;
			}
			case CheckState.Indeterminate:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				element = VisualStyleElement.Button.CheckBox.MixedNormal;
				break;
				}
				case ContentModel.Hot:
				{

				element = VisualStyleElement.Button.CheckBox.MixedHot;
				break;
				}
				case ContentModel.Disabled:
				{

				element = VisualStyleElement.Button.CheckBox.MixedDisabled;
				break;
				}
				case ContentModel.Pressed:
				{

				element = VisualStyleElement.Button.CheckBox.MixedPressed;
				break;
				}
			}
			break;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a radio button glyph. IsPressed selects the checked family and otherwise the unchecked
	/// family. Inside each family the resolved status selects the Normal, Hot, Disabled or Pressed
	/// element.
	/// </summary>
	protected virtual void DrawRadioButton(Graphics graphics,PressedState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleElement element = VisualStyleElement.Button.RadioButton.UncheckedNormal;
		if (state.IsPressed)
		{
			switch (status)
			{
				case ContentModel.Normal:
				{

				element = VisualStyleElement.Button.RadioButton.CheckedNormal;
				break;
				}
				case ContentModel.Hot:
				{

				element = VisualStyleElement.Button.RadioButton.CheckedHot;
				break;
				}
				case ContentModel.Disabled:
				{

				element = VisualStyleElement.Button.RadioButton.CheckedDisabled;
				break;
				}
				case ContentModel.Pressed:
				{

				element = VisualStyleElement.Button.RadioButton.CheckedPressed;
				break;
				}
			}
		}
		else
		{
			switch (status)
			{
				case ContentModel.Normal:
				{

				element = VisualStyleElement.Button.RadioButton.UncheckedNormal;
				break;
				}
				case ContentModel.Hot:
				{

				element = VisualStyleElement.Button.RadioButton.UncheckedHot;
				break;
				}
				case ContentModel.Disabled:
				{

				element = VisualStyleElement.Button.RadioButton.UncheckedDisabled;
				break;
				}
				case ContentModel.Pressed:
				{

				element = VisualStyleElement.Button.RadioButton.UncheckedPressed;
				break;
				}
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a scroll bar arrow facing the direction in state.Data. Each case builds its renderer
	/// inline and draws it straight away, so a status with no case draws nothing.
	/// </summary>
	protected virtual void DrawScrollArrow(Graphics graphics,StateFactory.DataState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.Data)
		{
			case Alignment.Left:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftNormal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftHot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftPressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftDisabled).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hover:
				{

				// Hover has no predefined element. Below OS major version 6 it falls back to the
				// Normal arrow. From version 6 onward, each direction uses a raw state number of
				// the ScrollBar class's part 1 instead.
				if (Environment.OSVersion.Version.Major < 6)
				{
					new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.LeftNormal).DrawBackground(graphics, bounds);
				}
				else
				{
					new VisualStyleRenderer("ScrollBar", 1, 19).DrawBackground(graphics, bounds);
				}
				break;
				}
			}
			break;
			}
			case Alignment.Right:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightNormal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightHot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightPressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightDisabled).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hover:
				{

				if (Environment.OSVersion.Version.Major < 6)
				{
					new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.RightNormal).DrawBackground(graphics, bounds);
				}
				else
				{
					new VisualStyleRenderer("ScrollBar", 1, 20).DrawBackground(graphics, bounds);
				}
				break;
				}
			}
			break;
			}
			case Alignment.Bottom:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownHot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownPressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownDisabled).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hover:
				{

				if (Environment.OSVersion.Version.Major < 6)
				{
					new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.DownNormal).DrawBackground(graphics, bounds);
				}
				else
				{
					new VisualStyleRenderer("ScrollBar", 1, 18).DrawBackground(graphics, bounds);
				}
				break;
				}
			}
			break;
			}
			case Alignment.Top:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpNormal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpHot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpPressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpDisabled).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hover:
				{

				if (Environment.OSVersion.Version.Major < 6)
				{
					new VisualStyleRenderer(VisualStyleElement.ScrollBar.ArrowButton.UpNormal).DrawBackground(graphics, bounds);
				}
				else
				{
					new VisualStyleRenderer("ScrollBar", 1, 17).DrawBackground(graphics, bounds);
				}
				break;
				}
			}
			break;
			}
		}
	}
	/// <summary>
	/// Draws the scroll thumb for the orientation in state.Content. A status that matches no case
	/// leaves the area unpainted.
	/// </summary>
	protected virtual void DrawScrollThumb(Graphics graphics,StateFactory.ContentState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.Content)
		{
			case Orientation.Horizontal:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				// A combined Pressed and Hot value, as ResolveState may return, is treated as
				// pressed, so dragging the thumb while the pointer is over it still looks pressed.
				case ContentModel.Pressed | (ContentModel.Hot):
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonHorizontal.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
			case Orientation.Vertical:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				case ContentModel.Pressed | (ContentModel.Hot):
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.ThumbButtonVertical.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
		}
	}
	/// <summary>
	/// Draws the grip lines in the middle of a scroll thumb, but only when the thumb is big enough
	/// to show them. Unlike the other methods, it switches on state.Status directly without calling
	/// ResolveState, so only the exact Pressed, Hot and Hover values change the element.
	/// </summary>
	protected virtual void DrawScrollGripper(Graphics graphics,StateFactory.StatusState state,Rectangle bounds)
	{
		Orientation orientation = state.Handle;
		switch (orientation)
		{
			case Orientation.Horizontal:
			{

			// Along the scroll axis, the gripper is skipped unless the thumb is longer than the
			// system thumb length. Across the axis it must be more than 8 pixels. For example, if
			// the system value is 16, a 16 by 17 thumb draws no gripper and a 17 by 17 thumb does.
			if (bounds.Width > SystemInformation.HorizontalScrollBarThumbWidth && bounds.Height > 8)
			{
				VisualStyleElement element = VisualStyleElement.ScrollBar.GripperHorizontal.Normal;
				// Only on Windows 8 and later do Pressed and Hot/Hover switch to dedicated gripper
				// elements. Earlier versions always draw the Normal gripper.
				if (Platform.PlatformInfo.Version >= WindowsVersion.v8)
				{
					switch (state.Status)
					{
						case ContentModel.Pressed:
						{

						element = VisualStyleElements.ScrollBarStyles.HorizontalScrollBarGrippers.GripperHorizontalPressed;
						break;
						}
						case ContentModel.Hot:
						case ContentModel.Hover:
						{

						element = VisualStyleElements.ScrollBarStyles.HorizontalScrollBarGrippers.GripperHorizontalHot;
						break;
						}
					}
				}
				VisualStyleRenderer renderer = new VisualStyleRenderer(element);
				renderer.DrawBackground(graphics, bounds);
			}
			break;
			}
			case Orientation.Vertical:
			{

			// The vertical check mirrors the horizontal one, comparing height with the system
			// thumb height and requiring a width over 8.
			if (bounds.Height > SystemInformation.VerticalScrollBarThumbHeight && bounds.Width > 8)
			{
				VisualStyleElement element = VisualStyleElement.ScrollBar.GripperVertical.Normal;
				if (Platform.PlatformInfo.Version >= WindowsVersion.v8)
				{
					switch (state.Status)
					{
						case ContentModel.Pressed:
						{

						element = VisualStyleElements.ScrollBarStyles.VerticalScrollBarGrippers.GripperVerticalPressed;
						break;
						}
						case ContentModel.Hot:
						case ContentModel.Hover:
						{

						element = VisualStyleElements.ScrollBarStyles.VerticalScrollBarGrippers.GripperVerticalHot;
						break;
						}
					}
				}
				VisualStyleRenderer renderer = new VisualStyleRenderer(element);
				renderer.DrawBackground(graphics, bounds);
			}
			break;
			}
		}
	}
	/// <summary>
	/// Draws the track area before the thumb: the left track when horizontal and the lower track
	/// when vertical, with the element chosen by orientation and status. A status not listed draws
	/// nothing.
	/// </summary>
	protected virtual void DrawLowerTrack(Graphics graphics,StateFactory.ItemState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.Item)
		{
			case Orientation.Horizontal:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LeftTrackHorizontal.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
			case Orientation.Vertical:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.LowerTrackVertical.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
		}
	}
	/// <summary>
	/// Counterpart of DrawLowerTrack for the track after the thumb: the right track when horizontal
	/// and the upper track when vertical. An unlisted status likewise draws nothing.
	/// </summary>
	protected virtual void DrawUpperTrack(Graphics graphics,StateFactory.TextState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.Text)
		{
			case Orientation.Horizontal:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.RightTrackHorizontal.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
			case Orientation.Vertical:
			{

			switch (status)
			{
				case ContentModel.Normal:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Normal).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Hot:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Hot).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Pressed:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Pressed).DrawBackground(graphics, bounds);
				break;
				}
				case ContentModel.Disabled:
				{

				new VisualStyleRenderer(VisualStyleElement.ScrollBar.UpperTrackVertical.Disabled).DrawBackground(graphics, bounds);
				break;
				}
			}
			break;
			}
		}
	}
	/// <summary>
	/// Draws the empty progress bar track. A Value of Left means horizontal, and any other
	/// alignment means vertical. Below OS major version 6 the classic bar elements are used. From
	/// version 6 onward the track elements from VisualStyleElements.ProgressStyles are used.
	/// </summary>
	protected virtual void DrawProgressBar(Graphics graphics,ValueState state,Rectangle bounds)
	{
		VisualStyleElement element = null;
		if (Environment.OSVersion.Version.Major < 6)
		{
			if (state.Value == Alignment.Left)
			{
				element = VisualStyleElement.ProgressBar.Bar.Normal;
			}
			else
			{
				element = VisualStyleElement.ProgressBar.BarVertical.Normal;
			}
		}
		else
		{
			if (state.Value == Alignment.Left)
			{
				element = VisualStyleElements.ProgressStyles.ProgressTracks.Track;
			}
			else
			{
				element = VisualStyleElements.ProgressStyles.ProgressVerticalTracks.TrackVertical;
			}
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(element);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws the filled part of a progress bar. Left and Right use the horizontal fill and Top and
	/// Bottom the vertical one. The OS major version chooses between the classic chunk elements and
	/// the newer fill elements. Before Windows 8, Left and Top fills are mirrored so that the
	/// fill's shading runs in the direction the bar grows.
	/// </summary>
	protected virtual void DrawProgressChunk(Graphics graphics,ValueState.RenderOptions state,Rectangle bounds)
	{
		VisualStyleElement element = null;
		if (Environment.OSVersion.Version.Major < 6)
		{
			if (state.Data == Alignment.Left || state.Data == Alignment.Right)
			{
				element = VisualStyleElement.ProgressBar.Chunk.Normal;
			}
			else
			{
				element = VisualStyleElement.ProgressBar.ChunkVertical.Normal;
			}
		}
		else
		{
			if (state.Data == Alignment.Left || state.Data == Alignment.Right)
			{
				element = VisualStyleElements.ProgressStyles.ProgressFills.Fill;
			}
			else
			{
				element = VisualStyleElements.ProgressStyles.ProgressVerticalFills.FillVertical;
			}
		}
		// On Windows 8 and later the fill is drawn as is, whatever its direction.
		if (Platform.PlatformInfo.Version >= WindowsVersion.v8)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(graphics, bounds);
			return;
		}
		switch (state.Data)
		{
			case Alignment.Right:
			// Right and Bottom match the theme's natural direction, so no mirroring is needed.
			case Alignment.Bottom:
			{

			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(graphics, bounds);
			break;
			}
			case Alignment.Left:
			{

			// The fill is drawn into a bitmap the same size as the bounds, mirrored, and then
			// copied back at its own pixel size.
			Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, graphics);
			Graphics bitmapGraphics = Graphics.FromImage(bitmap);
			// Clearing to transparent keeps the parts of the bitmap the theme does not paint from
			// covering the track already drawn underneath.
			bitmapGraphics.Clear(Color.Transparent);
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(bitmapGraphics, new Rectangle(Point.Empty, bounds.Size));
			bitmapGraphics.Dispose();
			// A horizontal mirror reverses a Left fill, so its shading starts from the right side
			// of the bounds.
			bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
			graphics.DrawImageUnscaled(bitmap, bounds.Location);
			bitmap.Dispose();
			break;
			}
			case Alignment.Top:
			{

			Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height, graphics);
			Graphics bitmapGraphics = Graphics.FromImage(bitmap);
			bitmapGraphics.Clear(Color.Transparent);
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(bitmapGraphics, new Rectangle(Point.Empty, bounds.Size));
			bitmapGraphics.Dispose();
			// A vertical mirror does the same for a Top fill, reversing it top to bottom.
			bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);
			graphics.DrawImageUnscaled(bitmap, bounds.Location);
			bitmap.Dispose();
			break;
			}
		}
	}
	/// <summary>
	/// Draws the status bar background in its single Normal theme state.
	/// </summary>
	protected virtual void DrawStatusBar(Graphics graphics,PlainState state,Rectangle bounds)
	{
		VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Status.Bar.Normal);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws one status bar pane. When the pane is not enabled, its right border is cut off by
	/// drawing the part one pixel wider than a clip set to the original bounds. For example, a 100
	/// pixel pane is drawn 101 wide, so the frame's last column falls outside the clip.
	/// </summary>
	protected virtual void DrawStatusPane(Graphics graphics,PlainState.EnabledState state,Rectangle bounds)
	{
		GraphicsState savedState = null;
		if (!(state.Enabled))
		{
			// Saving the graphics state first lets the clip change be undone afterwards, so the
			// caller's own clip is not affected.
			savedState = graphics.Save();
			graphics.SetClip(bounds, CombineMode.Replace);
			// Only the local copy of the Rectangle struct is widened, so the caller's bounds stay
			// unchanged.
			bounds.Width += 1;
		}
		VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Status.Pane.Normal);
		renderer.DrawBackground(graphics, bounds);
		if (!(state.Enabled) && savedState != null)
		{
			graphics.Restore(savedState);
		}
	}
	/// <summary>
	/// Draws the sizing grip in its single Normal theme state.
	/// </summary>
	protected virtual void DrawStatusGripper(Graphics graphics,PlainState.FallbackState state,Rectangle bounds)
	{
		VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Status.Gripper.Normal);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws the status bar pane that holds the sizing grip, with no state variants.
	/// </summary>
	protected virtual void DrawStatusGripperPane(Graphics graphics,PlainState.DefaultState state,Rectangle bounds)
	{
		VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Status.GripperPane.Normal);
		renderer.DrawBackground(graphics, bounds);
	}
	/// <summary>
	/// Draws a symbol glyph rather than a themed part. Its colour is chosen in order of priority:
	/// an explicit state.Color if set, then GrayText when disabled, then WindowText.
	/// </summary>
	protected virtual void DrawText(Graphics graphics,SymbolState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		Color color = SystemColors.WindowText;
		if (status == ContentModel.Disabled)
		{
			color = SystemColors.GrayText;
		}
		// A non-empty Color on the state wins even over the disabled grey.
		if (!(state.Color.IsEmpty))
		{
			color = state.Color;
		}
		SymbolRenderer.DrawSymbol(graphics, bounds, state.Symbol, state.Direction, color, false);
	}
	/// <summary>
	/// Draws one half of a spin control. Up and Down map to the vertical spin buttons, and Right
	/// and Left to the horizontal up and down buttons. Within each, the status picks Disabled, Hot
	/// or Pressed, falling back to Normal.
	/// </summary>
	protected virtual void DrawSpinButton(Graphics graphics,PaddingState.PaddedItemState state,Rectangle bounds)
	{
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		VisualStyleElement element = null;
		switch (state.Info)
		{
			case EdgeKind.Up:
			{

			if (status == ContentModel.Disabled)
			{
				element = VisualStyleElement.Spin.Up.Disabled;
			}
			else
			{
				if (status == ContentModel.Hot)
				{
					element = VisualStyleElement.Spin.Up.Hot;
				}
				else
				{
					if (status == ContentModel.Pressed)
					{
						element = VisualStyleElement.Spin.Up.Pressed;
					}
					else
					{
						element = VisualStyleElement.Spin.Up.Normal;
					}
				}
			}
			break;
			}
			case EdgeKind.Down:
			{

			if (status == ContentModel.Disabled)
			{
				element = VisualStyleElement.Spin.Down.Disabled;
			}
			else
			{
				if (status == ContentModel.Hot)
				{
					element = VisualStyleElement.Spin.Down.Hot;
				}
				else
				{
					if (status == ContentModel.Pressed)
					{
						element = VisualStyleElement.Spin.Down.Pressed;
					}
					else
					{
						element = VisualStyleElement.Spin.Down.Normal;
					}
				}
			}
			break;
			}
			case EdgeKind.Right:
			{

			if (status == ContentModel.Disabled)
			{
				element = VisualStyleElement.Spin.UpHorizontal.Disabled;
			}
			else
			{
				if (status == ContentModel.Hot)
				{
					element = VisualStyleElement.Spin.UpHorizontal.Hot;
				}
				else
				{
					if (status == ContentModel.Pressed)
					{
						element = VisualStyleElement.Spin.UpHorizontal.Pressed;
					}
					else
					{
						element = VisualStyleElement.Spin.UpHorizontal.Normal;
					}
				}
			}
			break;
			}
			case EdgeKind.Left:
			{

			if (status == ContentModel.Disabled)
			{
				element = VisualStyleElement.Spin.DownHorizontal.Disabled;
			}
			else
			{
				if (status == ContentModel.Hot)
				{
					element = VisualStyleElement.Spin.DownHorizontal.Hot;
				}
				else
				{
					if (status == ContentModel.Pressed)
					{
						element = VisualStyleElement.Spin.DownHorizontal.Pressed;
					}
					else
					{
						element = VisualStyleElement.Spin.DownHorizontal.Normal;
					}
				}
			}
			break;
			}
		}
		// An EdgeKind outside the four cases leaves element null, and the method then draws
		// nothing.
		if (element != null)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(graphics, bounds);
		}
	}
	/// <summary>
	/// Draws a window caption button chosen by state.Button. Each button maps the status to Hot,
	/// Pressed or Disabled and uses Normal for everything else.
	/// </summary>
	protected virtual void DrawCaptionButton(Graphics graphics,CaptionButtonState state,Rectangle bounds)
	{
		VisualStyleElement element = null;
		ContentModel status = ItemRenderer.ResolveState(state.Status);
		switch (state.Button)
		{
			case CaptionButton.Close:
			{

			if (status == ContentModel.Hot)
			{
				element = VisualStyleElement.Window.CloseButton.Hot;
			}
			else
			{
				if (status == ContentModel.Pressed)
				{
					element = VisualStyleElement.Window.CloseButton.Pressed;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Window.CloseButton.Disabled;
					}
					else
					{
						element = VisualStyleElement.Window.CloseButton.Normal;
					}
				}
			}
			break;
			}
			case CaptionButton.Help:
			{

			if (status == ContentModel.Hot)
			{
				element = VisualStyleElement.Window.HelpButton.Hot;
			}
			else
			{
				if (status == ContentModel.Pressed)
				{
					element = VisualStyleElement.Window.HelpButton.Pressed;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Window.HelpButton.Disabled;
					}
					else
					{
						element = VisualStyleElement.Window.HelpButton.Normal;
					}
				}
			}
			break;
			}
			case CaptionButton.Maximize:
			{

			if (status == ContentModel.Hot)
			{
				element = VisualStyleElement.Window.MaxButton.Hot;
			}
			else
			{
				if (status == ContentModel.Pressed)
				{
					element = VisualStyleElement.Window.MaxButton.Pressed;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Window.MaxButton.Disabled;
					}
					else
					{
						element = VisualStyleElement.Window.MaxButton.Normal;
					}
				}
			}
			break;
			}
			case CaptionButton.Minimize:
			{

			if (status == ContentModel.Hot)
			{
				element = VisualStyleElement.Window.MinButton.Hot;
			}
			else
			{
				if (status == ContentModel.Pressed)
				{
					element = VisualStyleElement.Window.MinButton.Pressed;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Window.MinButton.Disabled;
					}
					else
					{
						element = VisualStyleElement.Window.MinButton.Normal;
					}
				}
			}
			break;
			}
			case CaptionButton.Restore:
			{

			if (status == ContentModel.Hot)
			{
				element = VisualStyleElement.Window.RestoreButton.Hot;
			}
			else
			{
				if (status == ContentModel.Pressed)
				{
					element = VisualStyleElement.Window.RestoreButton.Pressed;
				}
				else
				{
					if (status == ContentModel.Disabled)
					{
						element = VisualStyleElement.Window.RestoreButton.Disabled;
					}
					else
					{
						element = VisualStyleElement.Window.RestoreButton.Normal;
					}
				}
			}
			break;
			}
		}
		// A CaptionButton value with no case leaves element null, so nothing is drawn.
		if (element != null)
		{
			VisualStyleRenderer renderer = new VisualStyleRenderer(element);
			renderer.DrawBackground(graphics, bounds);
		}
	}
}

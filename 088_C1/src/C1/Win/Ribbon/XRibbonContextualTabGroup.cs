/*
 * Draws the header of a contextual tab group: a stack panel whose only child is a text element,
 * paired with a separate top-line panel. Setters for color, font and text ask the owning ribbon
 * control to update when the value actually changes. UpdateStyle maps TabColor to a background
 * brush, a top border color and a text color. The background brush spans the combined bounds of
 * header and top line. A left click selects the group's first visible, clickable tab, a right
 * click is passed on to the ribbon's tab strip, and design mode uses its own hit test.
 */
using System;
namespace C1.Win.Ribbon
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class XRibbonContextualTabGroup : C1.Framework.StackPanel, IRibbonElement, C1.Framework.IToolTipElement
	{
		private IRibbonItem _ribbonItem;
		private RibbonTextElement _textElement;
		private ContextualTabGroupPanel _topLine;
		private System.Drawing.Font _font;
		/// <summary>
		/// Orange is the default header color until TabColor is set.
		/// </summary>
		private RibbonTabColor _tabColor = RibbonTabColor.Orange;
		/// <summary>
		/// Transparent means no explicit text color, so UpdateStyle falls back to the theme color
		/// for TabColor.
		/// </summary>
		private System.Drawing.Color _textColor = System.Drawing.Color.Transparent;
		private string _toolTipText = string.Empty;
		private bool _showWhenContextual = true;
		/// <summary>
		/// The top line is created with this header as its owner but is not added to Children; only
		/// the text element is a child.
		/// </summary>
		internal XRibbonContextualTabGroup(IRibbonItem item)
		{
			HitTestable = true;
			_ribbonItem = item;
			_textElement = new RibbonTextElement(null);
			_topLine = new ContextualTabGroupPanel(this);
			Children.Add(_textElement);
		}
		/// <summary>
		/// ApplyStyle reads this to decide visibility when headers are shown; setting it does not
		/// trigger a refresh.
		/// </summary>
		internal bool ShowWhenContextual
		{
			get
			{
				return _showWhenContextual;
			}
			set
			{
				_showWhenContextual = value;
			}
		}
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public C1.Framework.TextElement TextElement
		{
			get
			{
				return _textElement;
			}
		}
		internal ContextualTabGroupPanel TopLine
		{
			get
			{
				return _topLine;
			}
		}
		/// <summary>
		/// Only a real change refreshes, through BackColorSynch.
		/// </summary>
		internal RibbonTabColor TabColor
		{
			get
			{
				return _tabColor;
			}
			set
			{
				if (_tabColor != value)
				{
					_tabColor = value;
					BackColorSynch();
				}
			}
		}
		internal System.Drawing.Font TabGroupFont
		{
			get
			{
				return _font;
			}
			// A change goes through synchro, which asks for a fuller update when the header is
			// visible.
			set
			{
				if (_font != value)
				{
					_font = value;
					synchro();
				}
			}
		}
		internal System.Drawing.Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				if (_textColor != value)
				{
					_textColor = value;
					BackColorSynch();
				}
			}
		}
		public IRibbonItem RibbonItem
		{
			get
			{
				return _ribbonItem;
			}
		}
		internal string Text
		{
			get
			{
				return _textElement.Text;
			}
			// Null is stored as empty. The ribbon updates only when the text changes, a control
			// exists and the header is visible.
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				if (_textElement.Text != value)
				{
					_textElement.Text = value;
					IRibbonControl r = _ribbonItem.RibbonControl;
					if (r != null && Visible)
					{
						r.Update(false, true);
					}
				}
			}
		}
		public string ToolTipText
		{
			get
			{
				return _toolTipText;
			}
			// Null becomes empty; no refresh is requested.
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}
				_toolTipText = value;
			}
		}
		internal bool IsDesignMode()
		{
			IRibbonControl r = _ribbonItem.RibbonControl;
			return r != null && r.DesignMode;
		}
		internal RibbonThemeStyle RibbonStyleSet
		{
			get
			{
				IRibbonControl r = _ribbonItem.RibbonControl;
				if (r == null)
				{
					return null;
				}
				return r.RibbonStyle;
			}
		}
		internal System.Drawing.Rectangle GetCombinedBounds(RibbonThemeStyle palette)
		{
			System.Drawing.Rectangle bounds = GetBounds(null);
			System.Drawing.Rectangle lineBounds = _topLine.GetBounds(null);
			int topLine = ((ISupportDpi)_ribbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.TabGroupTopLineHeight]);
			int left = Math.Min(bounds.X, lineBounds.X);
			int right = Math.Max(bounds.Right, lineBounds.Right);
			return new System.Drawing.Rectangle(left, bounds.Y + topLine, right - left, bounds.Height - topLine + lineBounds.Height - 1);
		}
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			RibbonThemeStyle palette = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colors = palette.ColorSet;

			switch (ds.Name)
			{
				case "ContextTabGroup":
					// Only the top edge gets a border, as thick as the theme's
					// TabGroupTopLineHeight.
					ds.Border = new C1.Framework.Thickness(0,
						palette.ConstSet[StyleConst.TabGroupTopLineHeight],
						0,
						0
						);

					StyleBrush brush;
					StyleColor lineColor;
					switch (((XRibbonContextualTabGroup)te).TabColor)
					{
						case RibbonTabColor.Blue:
							brush = StyleBrush.TabGroup_Blue;
							lineColor = StyleColor.TabGroupLine_Blue;
							break;
						case RibbonTabColor.Cyan:
							brush = StyleBrush.TabGroup_Cyan;
							lineColor = StyleColor.TabGroupLine_Cyan;
							break;
						case RibbonTabColor.Green:
							brush = StyleBrush.TabGroup_Green;
							lineColor = StyleColor.TabGroupLine_Green;
							break;
						case RibbonTabColor.Orange:
							brush = StyleBrush.TabGroup_Orange;
							lineColor = StyleColor.TabGroupLine_Orange;
							break;
						case RibbonTabColor.Red:
							brush = StyleBrush.TabGroup_Red;
							lineColor = StyleColor.TabGroupLine_Red;
							break;
						case RibbonTabColor.Violet:
							brush = StyleBrush.TabGroup_Violet;
							lineColor = StyleColor.TabGroupLine_Violet;
							break;
						case RibbonTabColor.Yellow:
							brush = StyleBrush.TabGroup_Yellow;
							lineColor = StyleColor.TabGroupLine_Yellow;
							break;
						// Colors not listed get no brush and no line color.
						default:
							brush = StyleBrush.None;
							lineColor = StyleColor.None;
							break;
					}
					ds.BackBrushProvider = palette.BrushSet.GetRectBrushProvider(brush, GetCombinedBounds(palette));
					ds.BorderBrush = colors.GetBrush(lineColor);
					return true;

				case "TabGroupText":
					// An explicit TextColor wins over everything else. A disabled element falls
					// back to disabled text, and otherwise the parent header's TabColor picks the
					// color. An unlisted color leaves ForeColor unchanged.
					if (TextColor != System.Drawing.Color.Transparent)
					{
						ds.ForeColor = TextColor;
					}
					else
					{
						if (!te.IsEnabled)
						{
							ds.ForeColor = colors[StyleColor.DisabledText];
						}
						else
						{
							switch (((XRibbonContextualTabGroup)te.Parent).TabColor)
							{
								case RibbonTabColor.Blue:
									ds.ForeColor = colors[StyleColor.TabGroupText_Blue];
									break;
								case RibbonTabColor.Cyan:
									ds.ForeColor = colors[StyleColor.TabGroupText_Cyan];
									break;
								case RibbonTabColor.Green:
									ds.ForeColor = colors[StyleColor.TabGroupText_Green];
									break;
								case RibbonTabColor.Orange:
									ds.ForeColor = colors[StyleColor.TabGroupText_Orange];
									break;
								case RibbonTabColor.Red:
									ds.ForeColor = colors[StyleColor.TabGroupText_Red];
									break;
								case RibbonTabColor.Violet:
									ds.ForeColor = colors[StyleColor.TabGroupText_Violet];
									break;
								case RibbonTabColor.Yellow:
									ds.ForeColor = colors[StyleColor.TabGroupText_Yellow];
									break;
							}
						}
					}
					return true;

				default:
					return false;
			}
		}
		internal void ApplyStyle(XStyleSet styleSet)
		{
			RibbonThemeStyle palette = styleSet.RibbonStyle;

			Style = styleSet[XRibbonStyles.ContextTabGroup];
			Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(palette.ConstSet[StyleConst.FormTitleHeight]);

			C1.Framework.Style textStyle = styleSet[XRibbonStyles.TabGroupText];
			if (TabGroupFont != null)
			{
				// The shared text style is cloned before its font is replaced, so other users of
				// that style keep the theme font.
				textStyle = textStyle.Clone();
				textStyle.Font = TabGroupFont;
			}
			_textElement.Style = textStyle;
			_textElement.Height = -1;

			// Visibility changes only for a RibbonControl2; when it hides contextual headers, the
			// group stays hidden whatever ShowWhenContextual says.
			RibbonControl2 ribbon = RibbonItem.RibbonControl as RibbonControl2;
			if (ribbon != null)
			{
				if (ribbon.ShowContextualGroupsHeaders)
				{
					Visible = ShowWhenContextual;
				}
				else
				{
					Visible = false;
				}
			}
		}
		private void synchro()
		{
			IRibbonControl r = _ribbonItem.RibbonControl;
			if (r != null)
			{
				if (Visible)
				{
					r.Update(true, true);
				}
				else
				{
					r.Update(false);
				}
			}
		}
		/// <summary>
		/// Skipped while the control is initializing; otherwise it asks for an update and marks
		/// this element dirty for repainting.
		/// </summary>
		private void BackColorSynch()
		{
			IRibbonControl r = _ribbonItem.RibbonControl;
			if (r != null && !r.Initializing)
			{
				r.Update(false);
				SetDirty();
			}
		}
		/// <summary>
		/// The item must be a ContextualTabGroup for the cast to succeed. A hidden ribbon view is
		/// brought back before a tab is chosen. The first tab that is both visible and clickable
		/// gets selected. The group's click is raised even when there is no ribbon or no tab
		/// qualifies.
		/// </summary>
		internal void SelectFirstVisibleTab()
		{
			ContextualTabGroup group = (ContextualTabGroup)_ribbonItem;
			RibbonControl2 ribbon = group.Ribbon;
			if (ribbon != null)
			{
				ILicenseStatus view = ribbon.RootElement;
				if (view.IsHidden)
					view.ToggleMinimized();
				foreach (RibbonTabItem tab in group.Tabs)
				{
					if (tab.Visible && tab.Clickable)
					{
						ribbon.SelectedTab = tab;
						break;
					}
				}
			}
			group.RaiseClick();
		}
		/// <summary>
		/// Outside design mode the base hit test runs. In design mode any point inside the
		/// margin-deflated bounds returns this header, so its text child never receives the hit.
		/// </summary>
		public override C1.Framework.Element HitTest(System.Drawing.Point pt)
		{
			if (!IsDesignMode())
			{
				return base.HitTest(pt);
			}
			if (!Visible || !Bounds.Contains(pt))
			{
				return null;
			}
			System.Drawing.Rectangle r = RenderStyle.MarginsRtl.Deflate(Bounds);
			if (!r.Contains(pt))
			{
				return null;
			}
			return this;
		}
		protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			// The XOR is true only when the hot flag differs from its old value, so enter and
			// leave events fire once per change.
			if (IsHot ^ (oldFlags & C1.Framework.Element.ElementFlags.Hot) == C1.Framework.Element.ElementFlags.Hot)
			{
				UpdateTabHotState();
			}
		}
		/// <summary>
		/// Presses are ignored unless the header is hot.
		/// </summary>
		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			if (IsHot)
			{
				base.OnMouseDown(e);
				if (e.Button == System.Windows.Forms.MouseButtons.Left)
				{
					SelectFirstVisibleTab();
				}
				else if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					RibbonControl2 ribbon = _ribbonItem.RibbonControl as RibbonControl2;
					if (ribbon != null)
					{
						ribbon.RootElement.TabStrip.OnMouseDown(e);
					}
				}
			}
		}

		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			// At run time a release over a non-hot header only makes it hot. In design mode a left
			// release selects the first tab instead.
			if (!IsHot)
			{
				if (!IsDesignMode())
				{
					IsHot = true;
					return;
				}
				else
				{
					if (e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						SelectFirstVisibleTab();
					}
				}
			}
			else
			{
				if (e.Button == System.Windows.Forms.MouseButtons.Right)
				{
					RibbonControl2 ribbon = _ribbonItem.RibbonControl as RibbonControl2;
					if (ribbon != null)
					{
						ribbon.RootElement.TabStrip.OnMouseUp(e);
					}
				}
			}
		}
		/// <summary>
		/// Only acts when the item is a RibbonTabItem; any other item gets no enter or leave
		/// events.
		/// </summary>
		internal void UpdateTabHotState()
		{
			RibbonTabItem r = _ribbonItem as RibbonTabItem;
			if (r != null)
			{
				if (IsHot)
				{
					r.RaiseMouseEnter();
				}
				else
				{
					r.RaiseMouseLeave();
				}
			}
		}
	}
}

/*
 * Keeps the shape-format ribbon controls in step with the current shape selection. Fill, outline
 * and effects pickers are refreshed through event handlers that read SelectedShapes and pass a
 * flag choosing between the shapes themselves and their text. The fill handler also redraws the
 * gradient preview shapes. UpdateRibbonState enables or disables the ShapeStyles and WordArtStyles
 * groups from selection flags and shape types. The line-weight gallery is built here and
 * owner-drawn with DPI-scaled geometry.
 */
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System;
using C1.Win.Ribbon;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Commands;
using System.Text;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.Spreadsheet.Localization;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Imaging;
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	// 154's UI.FillType (internal, seen by this assembly) would make the shapes' fill type ambiguous.
	using FillType = GrapeCity.Spreadsheet.Drawing.FillType;

	public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
	{
		#region event handler

		/// <summary>
		/// Shows the selection's fill colour on the split button and rebuilds its "Gradient"
		/// gallery. The gallery is rebuilt only when that gallery exists. The third argument picks
		/// the text font fill instead of the shape fill. Each visible item's preview shape gets a
		/// copy of the current fill and then the gradient preset whose number equals the item's
		/// index.
		/// </summary>
		private void UpdateFillGallery(global::SplitButton2 a, GrapeCity.Spreadsheet.Drawing.IShapeRange b, bool c)
		{
			var lf = c ? b.TextFrame.TextRange.Font.Fill : b.Fill;
			// A hidden fill shows as Color.Empty on the picker instead of its stored colour.
			Color lg = lf.Visible ? GetThemeColorFromTransforms(this.Workbook, lf.ForeColor.Color) : Color.Empty;
			SetPickerColor(a, lg);
			{
				global::RibbonGallery2 lp;
				if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(a.Items, "Gradient", out lp))
				{
					var lq = CreateRibbonResources();
					RibbonGallery lr = (RibbonGallery)lp.Tag;
					int ls = lr.Items.Count;
					Workbook lt = (Workbook)spreadControl.AsWorkbook();
					Worksheet lu = lt.ActiveSheet;
					var lv = c ? b.TextFrame.TextRange.Font.Fill : b.Fill;
					var lw = this.CreateFillColorPreview(lv);
					bool lx = this.IsFillEditable(lv);
					// Index 0 labels the light group, 1 the dark group, and 2 the single group
					// used when the fill is not editable.
					string[] ly = new string[] { "ShapeFormat.ShapeStyles.LightVariations", "ShapeFormat.ShapeStyles.DarkVariations", "ShapeFormat.ShapeStyles.Variations" };
					// True keeps items 1–13 visible and false keeps the items after 13 visible.
					// Solid and editable fills always give true. Other fills decide by the
					// luminosity of their preview colour.
					bool lz;
					if (lv.Type == GrapeCity.Spreadsheet.Drawing.FillType.Solid)
					{
						lz = true;
					}
					else if (lx)
					{
						lz = true;
					}
					else
					{
						Color ma = spreadControl.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor(spreadControl.AsWorkbook(), lw.Color);
						HslColor mb = new HslColor(ma);
						// The two tests together reduce to luminosity at most 0.8412, so 0.5 gives
						// true and 0.9 gives false.
						lz = (mb.Luminosity >= 0.203921586 && mb.Luminosity <= 0.8412) || (mb.Luminosity < 0.203921586);
					}
					for (int mc = 0; mc < ls; mc++)
					{
						RibbonGalleryItem md = lr.Items[mc];
						// Index 0 is not regrouped or hidden here. Editable fills split the items
						// into light (1–13) and dark (after 13) groups, both visible. Other fills
						// show only one of the two ranges under the shared group name.
						if (mc > 0 && mc <= 13)
						{
							md.GroupName = lx ? lq.GetString(ly[0]) : lq.GetString(ly[2]);
							md.Visible = lx || lz;
						}
						else if (mc > 13)
						{
							if (lx)
							{
								md.Visible = true;
								md.GroupName = lq.GetString(ly[1]);
							}
							else
							{
								md.Visible = !lz;
								md.GroupName = lq.GetString(ly[2]);
							}
						}
						if (md.Visible)
						{
							Tuple<ShapeActionsCommand.ShapeGradientPreset, GrapeCity.Spreadsheet.Drawing.Shape, object> me = ((RibbonItem)md).TagData as Tuple<ShapeActionsCommand.ShapeGradientPreset, GrapeCity.Spreadsheet.Drawing.Shape, object>;
							if (me != null)
							{
								// The preview shape is created again when missing, or when it
								// belongs to a different workbook than the first selected shape.
								// This keeps theme colours resolved against the active workbook.
								if (me.Item2 == null || me.Item2.WorksheetDrawing.Worksheet.Workbook != (b[0] as GrapeCity.Spreadsheet.Drawing.Shape).WorksheetDrawing.Worksheet.Workbook)
								{
									var mi = ApplyGradientPreset(me, null, c);
									((RibbonItem)md).TagData = me = new Tuple<ShapeActionsCommand.ShapeGradientPreset, GrapeCity.Spreadsheet.Drawing.Shape, object>(me.Item1, mi.Item1, mi.Item2);
								}
								var mf = me.Item2;
								var mg = mf.Fill;
								// The preview is reset to solid before copying, so the earlier
								// preset's gradient does not carry over into the copy.
								mg.Solid();
								CopyFillFormat(lv, mg);
								// The loop index doubles as the preset value, so gallery order
								// must match the ShapeGradientPreset enum.
								GrapeCity.Spreadsheet.Commands.Command mh = ShapeActionsCommand.Gradient(new GrapeCity.Spreadsheet.Drawing.Shape[] { mf }, (ShapeActionsCommand.ShapeGradientPreset)mc, false);
								mh.Execute(null);
								// An item is marked selected only for a visible solid fill whose
								// format equals the preview's fill after the preset is applied.
								if (lv.Visible && lv.Type == FillType.Solid && this.AreFillFormatsEqual(lv, mf.Fill))
								{
									lr.Items[mc].Selected = true;
								}
							}
						}
					}
					// A hidden or non-solid current fill forces the selection back to the first
					// item.
					if (!lv.Visible || lv.Type != FillType.Solid)
					{
						lr.NativeGallery.SelectedIndex = 0;
					}
				}
			}
		}
		private void SetPickerColor(global::SplitButton2 a, Color b)
		{
			((RibbonColorPicker)a.Tag).SelectedColor = b;
		}

		/// <summary>
		/// IsUpdatingState is true only while the picker is being synced to the current selection,
		/// then set back to false. The sender must be a RibbonSplitButton, because its Core is the
		/// button that gets updated.
		/// </summary>
		private void OnFillColorChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateFillGallery(((RibbonSplitButton)a).Core, lp, false);
			}
			IsUpdatingState = false;
		}
		private void OnTextFillColorChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateFillGallery(((RibbonSplitButton)a).Core, lp, true);
			}
			IsUpdatingState = false;
		}
		private void OnLineColorChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateLinePicker(((RibbonSplitButton)a).Core, lp, false);
			}
			IsUpdatingState = false;
		}
		private void OnTextLineColorChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateLinePicker(((RibbonSplitButton)a).Core, lp, true);
			}
			IsUpdatingState = false;
		}

		private void OnShapeEffectsChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateEffectsMenu(((RibbonMenu)a).NativeMenu, lp, false);
			}
			IsUpdatingState = false;
		}
		private void OnTextEffectsChanged(object a, System.EventArgs b)
		{
			IsUpdatingState = true;
			{
				var lp = SelectedShapes;
				this.UpdateEffectsMenu(((RibbonMenu)a).NativeMenu, lp, true);
			}
			IsUpdatingState = false;
		}

		#endregion

		/// <summary>
		/// A hidden line returns Color.Empty. A visible line returns its theme-resolved colour,
		/// taken from the font outline when the flag is set.
		/// </summary>
		private Color GetLineColor(GrapeCity.Spreadsheet.Drawing.IShape a, bool b)
		{
			var lp = b ? a.TextFrame.TextRange.Font.Line : a.Line;
			return lp.Visible ? GetThemeColorFromTransforms(this.Workbook, lp.ForeColor.Color) : Color.Empty;
		}

		/// <summary>
		/// Returns the single line colour shared by the range, or Color.Auto when colours differ or
		/// nothing was examined. For a text update, shapes without supported text are skipped. A
		/// group contributes its selected children, or all its items when none are selected. The
		/// loop stops as soon as a second distinct colour is counted.
		/// </summary>
		private Color GetCommonColor(GrapeCity.Spreadsheet.Drawing.IShapeRange a, bool b)
		{
			Color lp = Color.Auto;
			int lq = 0;
			for (int lr = 0; lr < a.Count && lq < 2; lr++)
			{
				var ls = a[lr];
				if (b == false || ((GrapeCity.Spreadsheet.Drawing.Shape)ls).IsSupportedText())
				{
					var lt = ls as GrapeCity.Spreadsheet.Drawing.GroupShape;
					if (lt != null)
					{
						var lu = lt.GetSelectedChilds();
						if (lu == null)
						{
							for (int lv = 0; lv < lt.GroupItems.Count && lq < 2; lv++)
							{
								AccumulateColor(lt.GroupItems[lv], ref lp, ref lq, b);
							}
						}
						else
						{
							foreach (var lv in lu)
							{
								AccumulateColor(lv, ref lp, ref lq, b);
							}
						}
					}
					else
					{
						this.AccumulateColor(ls, ref lp, ref lq, b);
					}
				}
			}
			// Example: red then red leaves the count at 1 and returns red. Red then blue makes it
			// 2 and returns Color.Auto.
			if (lq > 1)
			{
				lp = Color.Auto;
			}
			return lp;
		}
		/// <summary>
		/// The first colour seeds the result. Later colours are compared only with that first one,
		/// and each mismatch bumps the count. Hidden lines count as Color.Empty.
		/// </summary>
		private void AccumulateColor(GrapeCity.Spreadsheet.Drawing.IShape a, ref Color b, ref int c, bool d)
		{
			Color e = GetLineColor(a, d);
			if (c == 0)
			{
				b = e;
				c++;
			}
			else
			{
				if (b.Equals(e) == false)
				{
					c++;
				}
			}
		}

		/// <summary>
		/// Syncs the outline picker's colour, then its "Dashes" and "Arrows" galleries when they
		/// exist.
		/// </summary>
		private void UpdateLinePicker(global::SplitButton2 a, GrapeCity.Spreadsheet.Drawing.IShapeRange b, bool c)
		{
			Color lp = GetCommonColor(b, c);
			this.SetPickerColor(a, lp);

			var lq = c ? b.TextFrame.TextRange.Font.Line : b.Line;
			global::RibbonGallery2 lr;
			if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(a.Items, "Dashes", out lr))
			{
				// The dash index is the line's DashStyle position in GetDashStyles(). It is -1,
				// meaning no selection, when the line is hidden or the style is not in the list.
				GrapeCity.Drawing.DashStyle[] ls = this.GetDashStyles();
				int lt = -1;
				if (lq.Visible)
				{
					lt = System.Array.IndexOf<GrapeCity.Drawing.DashStyle>(ls, lq.DashStyle);
				}
				lr.SelectedIndex = lt;
			}
			global::RibbonGallery2 lt2;
			global::RibbonGallery2 lu;
			if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(a.Items, "Arrows", out lt2))
			{
				lu = lt2;
				lt2.Enabled = this.IsTextBoxShape(b.AutoShapeType);
				lu.SelectedIndex = this.GetArrowIndex(b.Line);
			}
		}

		/// <summary>
		/// Maps ten begin/end arrowhead pairs to gallery indices 1–10, and no arrowheads at either
		/// end to 0. Example: None at the start with Triangle at the end gives 4. Any other pair
		/// returns -1.
		/// </summary>
		private int GetArrowIndex(GrapeCity.Spreadsheet.Drawing.ILineFormat a)
		{
			int lp = -1;
			if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None)
			{
				lp = 0;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Open)
			{
				lp = 1;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Open && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None)
			{
				lp = 2;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Open && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Open)
			{
				lp = 3;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle)
			{
				lp = 4;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.None)
			{
				lp = 5;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle)
			{
				lp = 6;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Diamond && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle)
			{
				lp = 7;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Oval && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Triangle)
			{
				lp = 8;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Diamond && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Diamond)
			{
				lp = 9;
			}
			else if (a.BeginArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Oval && a.EndArrowheadStyle == GrapeCity.Drawing.ArrowheadStyle.Oval)
			{
				lp = 10;
			}
			return lp;
		}

		/// <summary>
		/// Walks the menu's items by name and sets the matching gallery's selection from the shape
		/// or text effect. Items with other names are ignored.
		/// </summary>
		private void UpdateEffectsMenu(global::RibbonMenuItem a, GrapeCity.Spreadsheet.Drawing.IShapeRange b, bool c)
		{
			foreach (global::RibbonItem2 ld in a.Items)
			{
				global::RibbonGallery2 lp;
				switch (ld.Name)
				{
					case "Shadow":
						lp = (global::RibbonGallery2)ld;

						var lq = c ? b.TextFrame.TextRange.Font.Shadow : b.Shadow;
						// Shadow types are shifted down by 19. A visible shadow whose shifted
						// value lies strictly between 0 and the item count selects that item.
						// Everything else, including a hidden shadow, selects item 0.
						int lr = (int)lq.Type - 19;
						if (lq.Visible && lr > 0 && lr < lp.Items.Count)
						{
							lp.SelectedIndex = lr;
						}
						else
						{
							lp.SelectedIndex = 0;
						}
						break;
					case "Reflection":
						global::RibbonGallery2 ls;
						{
							ls = (global::RibbonGallery2)ld;

							var lt = c ? b.TextFrame.TextRange.Font.Reflection : b.Reflection;
							// The reflection type value is used directly as the gallery index.
							ls.SelectedIndex = (int)lt.Type;
						}
						break;
					case "SoftEdges":
						bool lu = false;
						{
							// Only the first group shape found decides. When IsProcessedShape
							// reports true for it, the soft-edge gallery is disabled and its
							// selection is left unchanged.
							for (int lv = 0, lw = b.Count; lv < lw; lv++)
							{
								if (b[lv].Type == ShapeType.Group)
								{
									lu = WorksheetDrawing.IsProcessedShape(b[lv]);
									break;
								}
							}
						}
						global::RibbonGallery2 lv2;
						global::RibbonGallery2 lw2;
						lw2 = lv2 = (global::RibbonGallery2)ld;
						if ((lw2.Enabled = !lu))
						{
							var lx = c ? b.TextFrame.TextRange.Font.SoftEdgeFormat : b.SoftEdge;
							lv2.SelectedIndex = (int)lx.Type;
						}
						break;
				}
			}
		}
		/// <summary>
		/// Selects the style shared by every selected shape, or -1 when any shape differs. It is
		/// also -1 when the range reports style value 77. With the flag set, preview layouts are
		/// refreshed as well.
		/// </summary>
		private void UpdateShapeStyleGallery(global::RibbonGallery2 a, GrapeCity.Spreadsheet.UI.StateEventArgs b, bool c)
		{
			var lp = SelectedShapes;
			if (lp.ShapeStyle != (ShapeStyle)77)
			{
				int lq = (int)lp[0].ShapeStyle;
				for (int lr = 1; lr < lp.Count; lr++)
				{
					if ((int)lp[lr].ShapeStyle != lq)
					{
						lq = -1;
						break;
					}
				}
				a.SelectedIndex = lq;
			}
			else
			{
				a.SelectedIndex = -1;
			}
			if (c)
			{
				this.RefreshGalleryLayouts(a);
			}
		}
		/// <summary>
		/// Each gallery item may carry a tuple of style, text effect or gradient preset whose
		/// second element is a preview shape. Clearing that shape's cached painting layout makes
		/// the preview repaint with current settings. Items with other tag data are skipped.
		/// </summary>
		private void RefreshGalleryLayouts(global::RibbonGallery2 a)
		{
			var lp = (RibbonGallery)a.Tag;
			for (int lq = lp.Items.Count, ls = 0; ls < lq; ls++)
			{
				RibbonGalleryItem lr = lp.Items[ls];
				GrapeCity.Spreadsheet.Drawing.Shape lt = null;
				Tuple<GrapeCity.Spreadsheet.Drawing.ShapeStyle, GrapeCity.Spreadsheet.Drawing.Shape, object> lu;
				Tuple<GrapeCity.Spreadsheet.Drawing.PresetTextEffect, GrapeCity.Spreadsheet.Drawing.Shape, object> lv;
				Tuple<ShapeActionsCommand.ShapeGradientPreset, GrapeCity.Spreadsheet.Drawing.Shape, object> lw;
				var lx = ((RibbonItem)lr).TagData;
				if ((lu = lx as Tuple<GrapeCity.Spreadsheet.Drawing.ShapeStyle, GrapeCity.Spreadsheet.Drawing.Shape, object>) != null)
				{
					lt = lu.Item2;
				}
				else if ((lv = lx as Tuple<GrapeCity.Spreadsheet.Drawing.PresetTextEffect, GrapeCity.Spreadsheet.Drawing.Shape, object>) != null)
				{
					lt = lv.Item2;
				}
				else if ((lw = lx as Tuple<ShapeActionsCommand.ShapeGradientPreset, GrapeCity.Spreadsheet.Drawing.Shape, object>) != null)
				{
					lt = lw.Item2;
				}
				if (lt != null)
				{
					lt.WorksheetDrawing.ClearCachePaintingLayout(lt, true, false, false);
				}
			}
		}
		/// <summary>
		/// Enables the shape-format groups from bit flags that GetShapeFlags computes for the
		/// selection.
		/// </summary>
		private void UpdateRibbonState(global::RibbonTabItem a, GrapeCity.Spreadsheet.UI.StateEventArgs b)
		{
			var lp = SelectedShapes2;
			int lq = this.GetShapeFlags(lp);
			// Bit 128 turns off the fill controls and the WordArt controls. Bits 8 and 32 are
			// narrowed below so that they stay set only when every selected shape is a form
			// control or a chart.
			bool lr = (lq & 128) != 0;
			bool ls = (lq & 8) != 0;
			bool lt = (lq & 32) != 0;
			bool lu;
			int lv;
			// After this loop the flag means "all shapes are form controls", so a mixed selection
			// clears it.
			if (ls)
			{
				for (lv = 0; lv < lp.Length; lv++)
				{
					if (lp[lv].Type != ShapeType.FormControl)
					{
						ls = false;
						break;
					}
				}
			}
			if (lt)
			{
				for (lv = 0; lv < lp.Length; lv++)
				{
					if (lp[lv].Type != ShapeType.Chart)
					{
						lt = false;
						break;
					}
				}
			}
			// The ShapeStyles group is disabled for an all-chart selection. Otherwise each named
			// item is set individually.
			var lw = a.Groups.IndexOf("ShapeStyles");
			if (lw != -1)
			{
				var lx = a.Groups[lw];
				var ly = !lt;
				lx.Enabled = ly;
				if (ly)
				{
					foreach (global::RibbonItem2 lz in lx.Items)
					{
						GrapeCity.Spreadsheet.Drawing.FormControl md;
						switch (lz.Name)
						{
							// For an all-form-control selection, Fill is allowed only when the
							// first control is a DropDown or Label, and its Gradient gallery stays
							// disabled.
							case "Fill":
								ly = !lr;
								if (ly && ls)
								{
									md = ((GrapeCity.Spreadsheet.Drawing.IShape)lp[0]).FormControlType;
									ly = md == FormControl.DropDown || md == FormControl.Label;
								}
								lz.Enabled = lu = ly;
								if (lu == false)
								{
									continue;
								}
								{
									global::RibbonGallery2 mb;
									if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(((global::SplitButton2)lz).Items, "Gradient", out mb))
									{
										mb.Enabled = !ls;
									}
								}
								continue;
							// Outline ignores bit 128 but applies the same form-control rule,
							// disabling Arrows instead of Gradient.
							case "Outline":
								ly = true;
								if (ls)
								{
									md = ((GrapeCity.Spreadsheet.Drawing.IShape)lp[0]).FormControlType;
									ly = md == FormControl.DropDown || md == FormControl.Label;
								}
								lz.Enabled = lu = ly;
								if (lu == false)
								{
									continue;
								}
								{
									global::RibbonGallery2 mc;
									if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(((global::SplitButton2)lz).Items, "Arrows", out mc))
									{
										mc.Enabled = !ls;
									}
								}
								continue;
							case "Effects":
								lz.Enabled = !ls;
								continue;
							case "ShapeStyles":
								lz.Enabled = lu = !ls;
								if (lu == false)
								{
									continue;
								}
								// A full refresh also refreshes preview layouts. A partial refresh
								// updates the selection only when the event carries a ShapeStyle
								// change.
								if (b.RefreshAll == true)
								{
									this.UpdateShapeStyleGallery((global::RibbonGallery2)lz, b, b.RefreshAll);
								}
								else
								{
									var ma = b as ShapeStateEventArgs;
									if (ma != null && ma.ShapeStyle == true)
									{
										this.UpdateShapeStyleGallery((global::RibbonGallery2)lz, b, false);
									}
								}
								continue;
							default:
								continue;
						}
					}
				}
			}
			// WordArt styles need a selection that is neither all charts nor all form controls.
			lw = a.Groups.IndexOf("WordArtStyles");
			if (lw != -1)
			{
				var me = a.Groups[lw];
				var mf = !lt && !ls;
				me.Enabled = lu = mf;
				if (lu)
				{
					bool mg = false;
					for (int mh = 0; mh < lp.Length; mh++)
					{
						if (this.HasSupportedText(lp[mh]))
						{
							mg = true;
							break;
						}
					}
					// When no selected shape, or no child of an unselected-child composite,
					// supports text, the whole group is disabled instead.
					if (mg)
					{
						global::RibbonItem2 mi;
						if (RibbonItemCollection.TryFindByName<global::RibbonItem2>(me.Items, "Fill", out mi))
						{
							mi.Enabled = !lr;
						}
						global::RibbonItem2 mj;
						if (RibbonItemCollection.TryFindByName<global::RibbonItem2>(me.Items, "Outline", out mj))
						{
							mj.Enabled = !lr;
						}
						global::RibbonItem2 mk;
						if (RibbonItemCollection.TryFindByName<global::RibbonItem2>(me.Items, "Effects", out mk))
						{
							mk.Enabled = !lr;
						}
						global::RibbonGallery2 ml;
						if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(me.Items, "WordArt", out ml))
						{
							ml.Enabled = !lr;
							if (b.RefreshAll)
							{
								this.RefreshGalleryLayouts(ml);
							}
						}
					}
					else if (me.Enabled)
					{
						// The WordArt previews are refreshed when the group becomes disabled, so
						// they repaint in that state.
						me.Enabled = false;
						global::RibbonGallery2 mm;
						if (RibbonItemCollection.TryFindByName<global::RibbonGallery2>(me.Items, "WordArt", out mm))
						{
							this.RefreshGalleryLayouts(mm);
						}
					}
				}
			}
		}
		/// <summary>
		/// Recurses into composite children only when none of them is selected. A composite with a
		/// selected child counts only through its own IsSupportedText.
		/// </summary>
		private bool HasSupportedText(GrapeCity.Spreadsheet.Drawing.Shape a)
		{
			if (a.IsSupportedText())
			{
				return true;
			}
			var lp = a as GrapeCity.Spreadsheet.Drawing.ICompositeShape;
			// Child shapes are cast to Shape, so every composite child must be one.
			if (lp != null && lp.ContainsSelectedChild() == false)
			{
				for (int lq = 0, lr = lp.Count; lq < lr; lq++)
				{
					if (this.HasSupportedText((GrapeCity.Spreadsheet.Drawing.Shape)lp[lq]))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a one-row, owner-drawn gallery with nine line weights in points, stored as each
		/// item's tag data.
		/// </summary>
		private RibbonGallery CreateWeightGallery(RibbonDropDownBase a, global::RibbonResourceManager b, string c)
		{
			RibbonGallery lp = new RibbonGallery("Weight");
			lp.CommandName = c;
			((RibbonItem)lp).ResourceKeyBase = "ShapeFormat.WordArtStyles.Outline";
			lp.VisibleItems = 1;
			lp.GripHandleVisible = false;
			lp.ItemSize = new System.Drawing.Size(172, 26);
			lp.NativeGallery.OwnerDraw = true;
			lp.NativeGallery.DrawItem += this.DrawWeightItem;
			var lq = lp.Items;
			// Points are turned into 96-DPI pixels for the command. Example: 1.5 / 72 × 96 = 2 and
			// 6 gives 8. With an empty command name, no parameter is set.
			double[] lr = new double[] { 0.25, 0.5, 0.75, 1, 1.5, 2.25, 3, 4.5, 6 };
			for (int ls = 0; ls < lr.Length; ls++)
			{
				RibbonGalleryItem lt = new RibbonGalleryItem();
				((RibbonItem)lt).TagData = lr[ls];
				if (string.IsNullOrEmpty(c) == false)
				{
					lt.CommandParameter = lr[ls] / 72 * 96;
				}
				lq.Add(lt);
			}
			a.Items.Add(lp);
			return lp;
		}
		/// <summary>
		/// Paints one weight item: an optional highlight, a black bar as thick as the weight, and a
		/// right-aligned label to the bar's left.
		/// </summary>
		private void DrawWeightItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
		{
			string lp = "½";
			string lq = "¼";
			string lr = "¾";
			string ls = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			// Japanese and Chinese UIs use decimal suffixes instead of fraction glyphs.
			if (ls == "ja" || ls == "zh")
			{
				lp = ".5";
				lq = ".25";
				lr = ".75";
			}
			var lt = b.Graphics;
			float lu = lt.DpiX;
			// All layout constants are given at 96 DPI and scaled. At 144 DPI the bar starts 84 px
			// in and ends 38 px from the right edge.
			float lv = lu / 96;

			int lw = (int)Math.Round(56f * lv, MidpointRounding.AwayFromZero);
			int lx = (int)Math.Round(25f * lv, MidpointRounding.AwayFromZero);

			System.Drawing.Rectangle ly = b.Bounds;
			int lz = ly.X + lw;
			var ma = (RibbonGalleryItem)b.Item.Tag;
			System.Drawing.Brush mb;
			if (ma.Selected == true)
			{
				mb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(FillColor));
			}
			else if (b.State == System.Windows.Forms.DrawItemState.HotLight)
			{
				mb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(HotLightFill));
			}
			else
			{
				mb = null;
			}
			// The highlight leaves a 17-unit scaled strip on the right unfilled.
			if (mb != null)
			{
				int mc = (int)Math.Round(17f * lv, MidpointRounding.AwayFromZero);
				lt.FillRectangle(mb, ly.X, ly.Y, ly.Width - mc, ly.Height);
				mb.Dispose();
			}
			double md = (double)((RibbonItem)ma).TagData;
			// Points become device pixels at the current DPI, never less than 1. At 96 DPI, 0.25
			// pt gives 0.33, which rounds to 0 and is raised to 1.
			int me = Math.Max(1, (int)Math.Round(md / 72 * lu, MidpointRounding.AwayFromZero));
			int mf = ly.Y + (ly.Height - me) / 2;
			lt.FillRectangle(System.Drawing.Brushes.Black, lz, mf, ly.Right - lx - lz, me);
			lz = lz - (int)Math.Round(10f * lv, MidpointRounding.AwayFromZero);

			ly.Width = lz - ly.X;

			int mg = (int)md;
			// Quarters of the fractional part pick the suffix. Example: 2.25 gives 2 and 1, so
			// "2¼", or "2.25" in ja/zh. For 0.5 the zero is dropped outside ja/zh, giving "½",
			// while ja/zh give "0.5".
			int mh = (int)Math.Round((md - mg) * 4, MidpointRounding.AwayFromZero);

			string mi = System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			string mj;
			if (mi == "ja" || mi == "zh")
			{
				mj = mg.ToString();
			}
			else
			{
				mj = mg == 0 ? "" : mg.ToString();
			}
			switch (mh)
			{
				case 1:
					mj += lq;
					break;
				case 2:
					mj += lp;
					break;
				case 3:
					mj += lr;
					break;
			}
			// The resource string is a format pattern that places the unit around the number.
			string mk = CreateRibbonResources().GetString("ShapeFormat.ShapeStyles.Outline.Weight.Unit");
			mj = string.Format(mk, mj);
			TextRenderer.DrawText(lt, mj, b.Font, ly, b.ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
		}
		/// <summary>
		/// Both queries go through ApplyShapeEffect: false asks whether the command is enabled and
		/// true asks whether it is visible.
		/// </summary>
		private bool IsCommandEnabled(BuiltInCommands a, object b)
		{
			return this.ApplyShapeEffect(a, b, false);
		}
		private bool IsCommandVisible(BuiltInCommands a, object b)
		{
			return this.ApplyShapeEffect(a, b, true);
		}
	}
}

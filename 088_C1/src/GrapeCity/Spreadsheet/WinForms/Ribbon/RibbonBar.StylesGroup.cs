/*
 * Builds the ribbon's Styles group and carries out the conditional formatting and cell style
 * commands its items raise. BuildStylesGroup gives each menu item, button and gallery a
 * CommandName and a string or icon-set CommandParameter, and the handlers below switch on those
 * same values, so the two sides must be changed together. Handlers that apply a rule read the
 * active sheet's selection through GetSelectedRanges and add the rule through
 * ConditionalFormattingUtils as an undoable action. Clearing goes through the spread control's
 * UndoManager. The cell styles gallery hosts a CellStylesUIViewControl, which is shown or hidden
 * by the lowest bit of LegacyBehaviors.
 */
#nullable disable
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.WinForms.Ribbon.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#nullable enable

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
	using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting; // not 154's
	using Color = System.Drawing.Color; // not 154's GrapeCity.Spreadsheet.Color
	public partial class RibbonBar
	{
		/// <summary>
		/// Creates the Styles group and adds it to rbBar. The conditional formatting menu is always
		/// added, but its contents are only built outside design mode. The table style and cell
		/// style galleries are only added when CanMergeCells is true. Nothing here applies
		/// formatting; it only wires command names and parameters for the handlers below.
		/// </summary>
		private void BuildStylesGroup(RibbonTab rbBar, global::RibbonResourceManager manager)
		{
			RibbonGroup RibbonGroup7 = new RibbonGroup("Styles");
			RibbonGroup7.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.Styles);
			RibbonMenu ribbonMenu = new RibbonMenu("ConditionalFormatting");
			RibbonGroup7.Items.Add((RibbonItem)ribbonMenu);
			// In design mode the ConditionalFormatting menu is left empty. The submenus, galleries
			// and their event handlers are only created at run time.
			if (!this.DesignMode)
			{
				RibbonMenu ribbonMenu1 = new RibbonMenu("HighlightCellsRules");
				RibbonButton ribbonButton = new RibbonButton("GreaterThan");
				RibbonButton ribbonButton1 = new RibbonButton("LessThan");
				RibbonButton ribbonButton2 = new RibbonButton("Between");
				RibbonButton ribbonButton3 = new RibbonButton("EqualTo");
				RibbonButton ribbonButton4 = new RibbonButton("TextThatContains");
				RibbonButton ribbonButton5 = new RibbonButton("ADateOccurring");
				RibbonButton ribbonButton6 = new RibbonButton("DuplicateValues");
				// Each "CfRule" parameter in this submenu matches a case in
				// HandleConditionalFormatCommand that opens a modeless dialog for the selection,
				// so renaming one here needs the same change there.
				ribbonButton.CommandName = "CfRule";
				ribbonButton.CommandParameter = "GreaterThan";
				ribbonButton1.CommandName = "CfRule";
				ribbonButton1.CommandParameter = "LessThan";
				ribbonButton2.CommandName = "CfRule";
				ribbonButton2.CommandParameter = "Between";
				ribbonButton3.CommandName = "CfRule";
				ribbonButton3.CommandParameter = "EqualTo";
				ribbonButton4.CommandName = "CfRule";
				ribbonButton4.CommandParameter = "TextThatContains";
				ribbonButton5.CommandName = "CfRule";
				ribbonButton5.CommandParameter = "ADateOccurring";
				ribbonButton6.CommandName = "CfRule";
				ribbonButton6.CommandParameter = "DuplicateValues";
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton1);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton2);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton3);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton4);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton5);
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton6);
				ribbonMenu1.Items.AddSeparator();
				// "NewCfRule" buttons go to ShowNewConditionalFormatDialog, where
				// "HighlightCellsRules" seeds the dialog with a greater-than-zero comparison rule.
				RibbonButton ribbonButton7 = new RibbonButton("MoreRules");
				ribbonButton7.CommandName = "NewCfRule";
				ribbonButton7.CommandParameter = "HighlightCellsRules";
				ribbonMenu1.Items.Add((RibbonItem)ribbonButton7);
				RibbonMenu ribbonMenu2 = new RibbonMenu("TopBottomRules");
				RibbonButton ribbonButton8 = new RibbonButton("Top10Items");
				RibbonButton ribbonButton9 = new RibbonButton("Top10Percentage");
				RibbonButton ribbonButton10 = new RibbonButton("Bottom10Items");
				RibbonButton ribbonButton11 = new RibbonButton("Bottom10Percentage");
				RibbonButton ribbonButton12 = new RibbonButton("AboveAverage");
				RibbonButton ribbonButton13 = new RibbonButton("BelowAverage");
				ribbonButton8.CommandName = "CfRule";
				ribbonButton8.CommandParameter = "Top10Items";
				ribbonButton9.CommandName = "CfRule";
				ribbonButton9.CommandParameter = "Top10Percentage";
				ribbonButton10.CommandName = "CfRule";
				ribbonButton10.CommandParameter = "Bottom10Items";
				ribbonButton11.CommandName = "CfRule";
				ribbonButton11.CommandParameter = "Bottom10Percentage";
				ribbonButton12.CommandName = "CfRule";
				ribbonButton12.CommandParameter = "AboveAverage";
				ribbonButton13.CommandName = "CfRule";
				ribbonButton13.CommandParameter = "BelowAverage";
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton8);
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton9);
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton10);
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton11);
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton12);
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton13);
				ribbonMenu2.Items.AddSeparator();
				// The ribbonButton7 variable is reused, but a new button is created for each menu,
				// so every submenu and gallery gets its own "MoreRules" item.
				ribbonButton7 = new RibbonButton("MoreRules");
				ribbonButton7.CommandName = "NewCfRule";
				ribbonButton7.CommandParameter = "TopBottomRules";
				ribbonMenu2.Items.Add((RibbonItem)ribbonButton7);
				// The DataBars and ColorScales galleries share this 40 by 40 item size; the
				// IconSets gallery sets its own.
				Size size = new Size(40, 40);
				RibbonGallery ribbonGallery = new RibbonGallery("DataBars");
				ribbonGallery.UseOriginSizeAsKey = true;
				ribbonGallery.CommandName = "CfRule";
				ribbonGallery.LegacyName = true;
				ribbonGallery.ItemSize = size;
				ribbonGallery.GripHandleVisible = false;
				// Row captions, item counts per row and a 2 by 6 table of parameters for
				// AddGalleryItems. Each string is one of the data bar cases in
				// HandleConditionalFormatCommand and ApplyDataBarRule.
				string[] lines = new string[2]
				{
					"Gradient",
					"Solid"
				};
				int[] columns = new int[2] { 6, 6 };
				object[,] items = new object[2, 6]
				{
					{
						(object) "GradientBlue",
						(object) "GradientGreen",
						(object) "GradientRed",
						(object) "GradientOrange",
						(object) "GradientLightBlue",
						(object) "GradientPurple"
					},
					{
						(object) "SolidBlue",
						(object) "SolidGreen",
						(object) "SolidRed",
						(object) "SolidOrange",
						(object) "SolidLightBlue",
						(object) "SolidPurple"
					}
				};
				this.AddGalleryItems(ribbonGallery, lines, columns, false, true, SizeF.Empty, items);
				ribbonButton7 = new RibbonButton("MoreRules");
				ribbonButton7.CommandName = "NewCfRule";
				ribbonButton7.CommandParameter = "DataBars";
				ribbonGallery.MenuItems.Add((RibbonItem)ribbonButton7);
				RibbonGallery ribbonGallery1 = new RibbonGallery("ColorScales");
				ribbonGallery1.UseOriginSizeAsKey = true;
				ribbonGallery1.CommandName = "CfRule";
				ribbonGallery1.LegacyName = true;
				ribbonGallery1.ItemSize = size;
				ribbonGallery1.VisibleItems = 4;
				ribbonGallery1.GripHandleVisible = false;
				string[] strArray1 = new string[12]
				{
					"GreenYellowRed",
					"RedYellowGreen",
					"GreenWhiteRed",
					"RedWhiteGreen",
					"BlueWhiteRed",
					"RedWhiteBlue",
					"WhiteRed",
					"RedWhite",
					"GreenWhite",
					"WhiteGreen",
					"GreenYellow",
					"YellowGreen"
				};
				// Builds twelve items named "ColorScale1" to "ColorScale12". The parameter that
				// stays on each item is the name at index1 - 1. For example, index1 = 1 gives item
				// "ColorScale1" with parameter "GreenYellowRed", which ApplyColorScaleRule turns
				// into a three-color scale.
				for (int index1 = 1; index1 <= 12; ++index1)
				{
					RibbonGalleryItem ribbonGalleryItem = new RibbonGalleryItem("ColorScale" + index1.ToString());
					ribbonGalleryItem.CommandParameter = ribbonGalleryItem.Name;
					ribbonGalleryItem.SmallIcon = false;
					ribbonGalleryItem.CommandParameter = strArray1[index1 - 1];
					ribbonGallery1.Items.Add(ribbonGalleryItem);
				}
				ribbonButton7 = new RibbonButton("MoreRules");
				ribbonButton7.CommandName = "NewCfRule";
				ribbonButton7.CommandParameter = "ColorScales";
				ribbonGallery1.MenuItems.Add((RibbonItem)ribbonButton7);
				RibbonGallery ribbonGallery2 = new RibbonGallery("IconSets");
				ribbonGallery2.CommandName = "CfRule";
				ribbonGallery2.UseOriginSizeAsKey = true;
				ribbonGallery2.LegacyName = true;
				ribbonGallery2.ItemSize = new Size(88, 24);
				ribbonGallery2.GripHandleVisible = false;
				ribbonGallery2.VisibleItems = 2;
				lines = new string[4]
				{
					"Directional",
					"Shapes",
					"Indicators",
					"Ratings"
				};
				// Row counts 7, 5, 3 and 5 match the non-null entries in each row of the 4 by 7
				// table below. Shorter rows are padded with null, so the Indicators row has three
				// styles followed by four nulls.
				columns = new int[4] { 7, 5, 3, 5 };
				// These entries are ConditionalFormattingIconSetStyle values, not strings.
				// HandleConditionalFormatCommand only accepts them if they fall between
				// ThreeArrowsColored and FiveBoxes inclusive.
				items = new object[4, 7]
				{
					{
						(object) ConditionalFormattingIconSetStyle.ThreeArrowsColored,
						(object) ConditionalFormattingIconSetStyle.ThreeArrowsGray,
						(object) ConditionalFormattingIconSetStyle.ThreeTriangles,
						(object) ConditionalFormattingIconSetStyle.FourArrowsGray,
						(object) ConditionalFormattingIconSetStyle.FourArrowsColored,
						(object) ConditionalFormattingIconSetStyle.FiveArrowsGray,
						(object) ConditionalFormattingIconSetStyle.FiveArrowsColored
					},
					{
						(object) ConditionalFormattingIconSetStyle.ThreeTrafficLightsUnrimmed,
						(object) ConditionalFormattingIconSetStyle.ThreeTrafficLightsRimmed,
						(object) ConditionalFormattingIconSetStyle.ThreeSigns,
						(object) ConditionalFormattingIconSetStyle.FourTrafficLights,
						(object) ConditionalFormattingIconSetStyle.FourRedToBlack,
						null,
						null
					},
					{
						(object) ConditionalFormattingIconSetStyle.ThreeSymbolsCircled,
						(object) ConditionalFormattingIconSetStyle.ThreeSymbolsUncircled,
						(object) ConditionalFormattingIconSetStyle.ThreeFlags,
						null,
						null,
						null,
						null
					},
					{
						(object) ConditionalFormattingIconSetStyle.ThreeStars,
						(object) ConditionalFormattingIconSetStyle.FourRatings,
						(object) ConditionalFormattingIconSetStyle.FiveQuarters,
						(object) ConditionalFormattingIconSetStyle.FiveRatings,
						(object) ConditionalFormattingIconSetStyle.FiveBoxes,
						null,
						null
					}
				};
				this.AddGalleryItems(ribbonGallery2, lines, columns, true, false, new SizeF(5f, 1f), items);
				ribbonButton7 = new RibbonButton("MoreRules");
				ribbonButton7.CommandName = "NewCfRule";
				ribbonButton7.CommandParameter = "IconSets";
				ribbonGallery2.MenuItems.Add((RibbonItem)ribbonButton7);
				RibbonButton ribbonButton14 = new RibbonButton("NewRule");
				ribbonButton14.CommandName = "NewCfRule";
				RibbonMenu ribbonMenu3 = new RibbonMenu("ClearRules");
				// The drop-down handler sets whether "ClearRulesTable" is enabled just before the
				// menu opens. This guards ClearConditionalFormatting's table case, which uses
				// ActiveTable without checking for null.
				ribbonMenu3.DropDownCore.DropDown += new System.EventHandler(this.OnClearRulesDropDown);
				RibbonButton ribbonButton15 = new RibbonButton("ClearRulesSelected");
				RibbonButton ribbonButton16 = new RibbonButton("ClearRulesSheet");
				RibbonButton ribbonButton17 = new RibbonButton("ClearRulesTable");
				ribbonButton15.CommandName = ("ClearCfRule");
				ribbonButton15.CommandParameter = ("ClearRulesSelected");
				ribbonButton16.CommandName = (("ClearCfRule"));
				ribbonButton16.CommandParameter = (("ClearRulesSheet"));
				ribbonButton17.CommandName = (("ClearCfRule"));
				ribbonButton17.CommandParameter = (("ClearRulesTable"));
				ribbonMenu3.Items.Add((RibbonItem)ribbonButton15);
				ribbonMenu3.Items.Add((RibbonItem)ribbonButton16);
				ribbonMenu3.Items.Add((RibbonItem)ribbonButton17);
				RibbonButton ribbonButton18 = new RibbonButton("ManageRules");
				ribbonButton18.CommandName = "ManageCfRules";
				// Assembles the top-level menu in display order: the two rule submenus, a
				// separator, the three galleries, a separator, then New Rule, Clear Rules and
				// Manage Rules.
				ribbonMenu.Items.Add((RibbonItem)ribbonMenu1);
				ribbonMenu.Items.Add((RibbonItem)ribbonMenu2);
				ribbonMenu.Items.AddSeparator();
				ribbonMenu.Items.Add((RibbonItem)ribbonGallery);
				ribbonMenu.Items.Add((RibbonItem)ribbonGallery1);
				ribbonMenu.Items.Add((RibbonItem)ribbonGallery2);
				ribbonMenu.Items.AddSeparator();
				ribbonMenu.Items.Add((RibbonItem)ribbonButton14);
				ribbonMenu.Items.Add((RibbonItem)ribbonMenu3);
				ribbonMenu.Items.Add((RibbonItem)ribbonButton18);
			}
			// The table style and cell style galleries are only created when CanMergeCells is
			// true. RefreshCellStylesGallery's lookup of "CellStyles" depends on this block having
			// run.
			if (this.CanMergeCells)
			{
				RibbonGallery ribbonGallery = this.CreateTableStyleGallery(manager, false);
				RibbonGroup7.Items.Add((RibbonItem)ribbonGallery);
				ribbonGallery.Name = "FormatAsTable";
				ribbonGallery.Expanded = false;
				// Each time the table style gallery opens, its contents are refreshed by
				// UpdateTableStyleGallery instead of being fixed at build time.
				ribbonGallery.DropDownCore.DropDown += new System.EventHandler(this.UpdateTableStyleGallery);
				RibbonGallery ribbonGallery1 = new RibbonGallery("CellStyles");
				ribbonGallery1.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.CellStyles);
				ribbonGallery1.CommandName = "CellStyle";
				// The opened and closed handlers move keyboard focus into the hosted cell styles
				// view and back to the spread control.
				ribbonGallery1.DropDownCore.DropDown += new System.EventHandler(this.OnCellStylesDropDown);
				ribbonGallery1.DropDownCore.DropDownClosed += new System.EventHandler(this.OnCellStylesDropDownClosed);
				ribbonGallery1.Expanded = true;
				ribbonGallery1.VisibleItems = 3;
				RibbonButton ribbonButton = new RibbonButton("NewCellStyles");
				ribbonButton.CommandName = "NewCellStyle";
				ribbonButton.Text = "&New Cell Style...";
				ribbonGallery1.MenuItems.Add((RibbonItem)ribbonButton);
				// VisibleItems was set to 3 above, but if this call creates the hosted panel it
				// sets VisibleItems to 2, and that later value is the one kept. Passing false
				// avoids generating the collection a second time.
				this.InitializeCellStylesPanel(ribbonGallery1, false);
				RibbonGroup7.Items.Add((RibbonItem)ribbonGallery1);
			}
			rbBar.Groups.Add(RibbonGroup7);
		}

		/// <summary>
		/// Runs as the Clear Rules menu opens. The table item is enabled only when an active table
		/// exists, so its command always has a table to clear.
		/// </summary>
		private void OnClearRulesDropDown(object sender, EventArgs e)
		{
			((global::RibbonMenuItem)sender).Items["ClearRulesTable"].Enabled = this.ActiveTable != null;
		}

		/// <summary>
		/// Turns a data bar gallery parameter into a DatabarConditionalFormattingRule and adds it
		/// to the current selection with undo. Gradient variants set Gradient, a fill colour and a
		/// border of the same colour. Solid variants set only Gradient = false and the fill colour.
		/// For example, "GradientRed" uses color1 for both fill and border, while "SolidRed" uses
		/// color1 as fill only.
		/// </summary>
		private void ApplyDataBarRule(string commandParameter)
		{
			DatabarConditionalFormattingRule formattingRule1 = (DatabarConditionalFormattingRule)null;
			Color color1 = Color.FromArgb(byte.MaxValue, 85, 90);
			Color color2 = Color.FromArgb(byte.MaxValue, 182, 40);
			Color color3 = Color.FromArgb(99, 195, 132);
			Color color4 = Color.FromArgb(99, 142, 198);
			Color color5 = Color.FromArgb(252, 252, 255);
			Color color6 = Color.FromArgb(0, 138, 239);
			Color color7 = Color.FromArgb(214, 0, 123);
			switch (commandParameter)
			{
				case "GradientBlue":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color4,
						BorderColor = color4,
						ShowBorder = true
					};
					break;
				case "GradientGreen":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color3,
						BorderColor = color3,
						ShowBorder = true
					};
					break;
				case "GradientRed":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color1,
						BorderColor = color1,
						ShowBorder = true
					};
					break;
				case "GradientOrange":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color2,
						BorderColor = color2,
						ShowBorder = true
					};
					break;
				case "GradientLightBlue":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color6,
						BorderColor = color6,
						ShowBorder = true
					};
					break;
				case "GradientPurple":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = true,
						FillColor = color7,
						ShowBorder = true,
						BorderColor = color7
					};
					break;
				case "SolidBlue":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color4
					};
					break;
				case "SolidGreen":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color3
					};
					break;
				case "SolidRed":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color1
					};
					break;
				case "SolidOrange":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color2
					};
					break;
				case "SolidLightBlue":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color6
					};
					break;
				case "SolidPurple":
					formattingRule1 = new DatabarConditionalFormattingRule()
					{
						Gradient = false,
						FillColor = color7
					};
					break;
				// An unknown parameter returns before the selection is read, so nothing is
				// changed.
				default:
					return;
			}
			// The selection is read again here instead of being passed in.
			// HandleConditionalFormatCommand has already returned on an empty selection, so this
			// path only has to handle null.
			CellRange[] selectedRanges = this.GetSelectedRanges();
			if (selectedRanges == null)
				return;
			ConditionalFormatting formatting = new ConditionalFormatting((IEnumerable<CellRange>)selectedRanges);
			ConditionalFormattingUtils.AddConditionalFormattingRuleWithUndoAction(this.spreadControl, formatting, (IConditionalFormattingRule)formattingRule1);
		}

		/// <summary>
		/// Builds a two- or three-colour scale rule from the parameter and adds it to the given
		/// selections with undo. A name and its reversed form pass the same colours in reverse
		/// order. For example, "GreenYellowRed" passes (color1, color2, color3) and
		/// "RedYellowGreen" passes (color3, color2, color1). The two-colour cases follow the same
		/// pattern.
		/// </summary>
		private void ApplyColorScaleRule(string commandParameter, CellRange[] selections)
		{
			IConditionalFormattingRule formattingRule1 = (IConditionalFormattingRule)null;
			Color color1 = Color.FromArgb(248, 105, 107);
			Color color2 = Color.FromArgb(byte.MaxValue, 235, 132);
			Color color3 = Color.FromArgb(99, 190, 123);
			Color color4 = Color.FromArgb(90, 138, 198);
			Color color5 = Color.FromArgb(252, 252, 255);
			switch (commandParameter)
			{
				case "GreenYellowRed":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color1, color2, color3);
					break;
				case "RedYellowGreen":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color3, color2, color1);
					break;
				case "GreenWhiteRed":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color1, color5, color3);
					break;
				case "RedWhiteGreen":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color3, color5, color1);
					break;
				case "BlueWhiteRed":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color1, color5, color4);
					break;
				case "RedWhiteBlue":
					formattingRule1 = (IConditionalFormattingRule)new ThreeColorScaleConditionalFormattingRule(color4, color5, color1);
					break;
				case "WhiteRed":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color1, color5);
					break;
				case "RedWhite":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color5, color1);
					break;
				case "GreenWhite":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color5, color3);
					break;
				case "WhiteGreen":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color3, color5);
					break;
				case "GreenYellow":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color2, color3);
					break;
				case "YellowGreen":
					formattingRule1 = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule(color3, color2);
					break;
			}
			// A parameter that matches no case leaves the rule null, so no formatting is created
			// and nothing is added to the undo history.
			if (formattingRule1 == null)
				return;
			ConditionalFormatting formatting = new ConditionalFormatting((IEnumerable<CellRange>)selections);
			ConditionalFormattingUtils.AddConditionalFormattingRuleWithUndoAction(this.spreadControl, formatting, formattingRule1);
		}

		/// <summary>
		/// Dispatches every "CfRule" parameter and returns true only when it handled the command.
		/// An empty or missing selection returns false before the parameter is looked at. A string
		/// parameter picks one of three outcomes: a dialog for highlight and top/bottom rules, a
		/// data bar rule, or a colour scale rule. Unknown strings return false. A parameter that is
		/// not a string is checked as an icon set style instead.
		/// </summary>
		private bool HandleConditionalFormatCommand(BuiltInCommands command, object commandParameter)
		{
			CellRange[] selectedRanges = this.GetSelectedRanges();
			if (selectedRanges == null || selectedRanges.Length == 0)
				return false;
			string str = commandParameter as string;
			if (str != null)
			{
				switch (str)
				{
					case "GreaterThan":
					case "LessThan":
					case "Between":
					case "EqualTo":
					case "TextThatContains":
					case "ADateOccurring":
					case "DuplicateValues":
					case "TopBottomRules":
					case "Top10Items":
					case "Top10Percentage":
					case "Bottom10Items":
					case "Bottom10Percentage":
					case "AboveAverage":
					case "BelowAverage":
						// These rules need values entered by the user, so a modeless dialog is
						// opened for the current selection instead of a rule being applied
						// directly.
						this.ShowModelessDialog(ConditionalFormattingUtils.ConditionalFormatDialog(this.spreadControl, str, selectedRanges));
						return true;
					case "GradientBlue":
					case "GradientGreen":
					case "GradientRed":
					case "GradientOrange":
					case "GradientLightBlue":
					case "GradientPurple":
					case "SolidBlue":
					case "SolidGreen":
					case "SolidRed":
					case "SolidOrange":
					case "SolidLightBlue":
					case "SolidPurple":
						this.ApplyDataBarRule(str);
						return true;
					case "GreenYellowRed":
					case "RedYellowGreen":
					case "GreenWhiteRed":
					case "RedWhiteGreen":
					case "BlueWhiteRed":
					case "RedWhiteBlue":
					case "WhiteRed":
					case "RedWhite":
					case "GreenWhite":
					case "WhiteGreen":
					case "GreenYellow":
					case "YellowGreen":
						this.ApplyColorScaleRule(str, selectedRanges);
						return true;
					default:
						return false;
				}
			}
			// The range test relies on the enum's declared order. Any style whose value lies
			// between ThreeArrowsColored and FiveBoxes inclusive is applied with its default
			// settings, with no dialog.
			if (commandParameter is ConditionalFormattingIconSetStyle iconSetStyle
				&& iconSetStyle >= ConditionalFormattingIconSetStyle.ThreeArrowsColored
				&& iconSetStyle <= ConditionalFormattingIconSetStyle.FiveBoxes)
			{
				IconSetConditionalFormattingRule formattingRule = new IconSetConditionalFormattingRule(iconSetStyle);
				ConditionalFormatting formatting = new ConditionalFormatting((IEnumerable<CellRange>)selectedRanges);
				ConditionalFormattingUtils.AddConditionalFormattingRuleWithUndoAction(this.spreadControl, formatting, (IConditionalFormattingRule)formattingRule);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the ranges conditional formatting should apply to. If the sheet has at least one
		/// selection, that list is used. Otherwise the active cell becomes a single 1 by 1 range.
		/// If there is no active row or column (index -1), it returns null. Every range is then
		/// passed through NormalizeRange before being returned.
		/// </summary>
		private CellRange[] GetSelectedRanges()
		{
			CellRange[] selectedRanges = (CellRange[])null;
			if (this.spreadControl.ActiveSheet.SelectionCount >= 1)
			{
				selectedRanges = this.spreadControl.ActiveSheet.GetSelections();
			}
			else
			{
				if (this.spreadControl.ActiveSheet.ActiveRowIndex == -1 || this.spreadControl.ActiveSheet.ActiveColumnIndex == -1)
					return (CellRange[])null;
				selectedRanges = new CellRange[1]
				{
					new CellRange(this.spreadControl.ActiveSheet.ActiveRowIndex, this.spreadControl.ActiveSheet.ActiveColumnIndex, 1, 1)
				};
			}
			for (int index = 0; index < selectedRanges.Length; ++index)
				selectedRanges[index] = NormalizeRange(this.spreadControl, selectedRanges[index], false, false);
			return selectedRanges;
		}

		/// <summary>
		/// Opens the new rule dialog with a default rule chosen by the "MoreRules" parameter.
		/// "HighlightCellsRules" starts from a greater-than-zero comparison, and "TopBottomRules",
		/// "DataBars" and "IconSets" each start from their own rule type. Any other value,
		/// including "ColorScales", null or a non-string, falls to a two-colour scale. It does not
		/// read the selection and always returns true.
		/// </summary>
		private bool ShowNewConditionalFormatDialog(BuiltInCommands command, object commandParameter)
		{
			IConditionalFormattingRule formattingRule;
			string str = commandParameter as string;
			switch (str)
			{
				case "HighlightCellsRules":
					formattingRule = (IConditionalFormattingRule)new UnaryComparisonConditionalFormattingRule(FarPoint.Win.Spread.UnaryComparisonOperator.GreaterThan, (object)0, false);
					break;
				case "TopBottomRules":
					formattingRule = (IConditionalFormattingRule)new TopRankedValuesConditionalFormattingRule();
					break;
				case "DataBars":
					formattingRule = (IConditionalFormattingRule)new DatabarConditionalFormattingRule();
					break;
				case "IconSets":
					formattingRule = (IConditionalFormattingRule)new IconSetConditionalFormattingRule(ConditionalFormattingIconSetStyle.ThreeTrafficLightsUnrimmed);
					break;
				default:
					formattingRule = (IConditionalFormattingRule)new TwoColorScaleConditionalFormattingRule();
					break;
			}
			Form form = ConditionalFormattingUtils.ConditionalFFormattingForm(this.spreadControl, formattingRule);
			this.ShowModelessDialog(form);
			return true;
		}

		/// <summary>
		/// Opens the rules manager as a modeless window, passing the form that contains the spread
		/// control and the spread control itself. It always reports the command as handled.
		/// </summary>
		private bool ShowConditionalFormattingManager(BuiltInCommands command, object commandParameter)
		{
			Form form = ConditionalFormattingUtils.ConditionalFormattingManagerForm(((Control)this.spreadControl).FindForm(), this.spreadControl);
			this.ShowModelessDialog(form);
			return true;
		}

		/// <summary>
		/// Builds one ClearConditionalFormattingUndoAction for the chosen scope and runs it through
		/// the UndoManager, so a clear can be undone. It returns false when no action was built:
		/// for an unknown or non-string parameter, or when there is no selection for
		/// "ClearRulesSelected". Otherwise it returns the result of Perform.
		/// </summary>
		private bool ClearConditionalFormatting(BuiltInCommands command, object commandParameter)
		{
			UndoAction undoAction = (UndoAction)null;
			string str = commandParameter as string;
			if (str != null)
			{
				switch (str)
				{
					case "ClearRulesSelected":
						CellRange[] selectedRanges = this.GetSelectedRanges();
						if (selectedRanges != null)
							undoAction = new ClearConditionalFormattingUndoAction(this.spreadControl.ActiveSheet, selectedRanges);
						break;
					case "ClearRulesTable":
						// No null check here; the Clear Rules drop-down only enables this item
						// when ActiveTable is not null.
						ITable table = this.ActiveTable;
						IRange range = table.Range;
						// The table's row, column, row2 and column2 bounds become a Reference,
						// which is then used to build the single CellRange to clear.
						Reference reference = new Reference(range.Row, range.Column, range.Row2, range.Column2);
						CellRange[] selections = new CellRange[1]
						{
							new CellRange((GrapeCity.CalcEngine.RangeReference)reference)
						};
						undoAction = new ClearConditionalFormattingUndoAction(this.spreadControl.ActiveSheet, selections);
						break;
					case "ClearRulesSheet":
						// Passing null instead of a range list is how the sheet-wide clear is
						// requested.
						undoAction = new ClearConditionalFormattingUndoAction(this.spreadControl.ActiveSheet, (CellRange[])null);
						break;
				}
			}
			if (undoAction == null)
				return false;
			return this.spreadControl.UndoManager.Perform((FarPoint.Win.Spread.Action)undoAction);
		}

		/// <summary>
		/// Reapplies the LegacyBehaviors setting to the existing cell styles gallery and rebuilds
		/// its styles when the gallery is shown. It finds the gallery by name under Home, Styles,
		/// CellStyles, and returns if it is not there.
		/// </summary>
		private void RefreshCellStylesGallery()
		{
			RibbonGallery ribbonGallery = (RibbonGallery)this.Tabs["Home"].Groups["Styles"].Items["CellStyles"];
			if (ribbonGallery == null)
				return;
			// This assignment sets Visible and tests the same value. For example, with
			// LegacyBehaviors equal to 1 the lowest bit is set, so the gallery is hidden and not
			// regenerated. With 0 it is shown and its collection is rebuilt.
			if (ribbonGallery.Visible = ((int)this.spreadControl.LegacyBehaviors & 1) == 0)
			{
				CellStylesUIViewControl control = (CellStylesUIViewControl)ribbonGallery.ItemsPanel.Control;
				control.GenerateCollection(this.spreadControl, true);
			}
		}

		/// <summary>
		/// Creates the hosted CellStylesUIViewControl the first time it is called for a gallery and
		/// reuses it on later calls, then applies the legacy visibility rule. flag marks a panel
		/// created during this call, because creation already generated the collection and
		/// regenerateCollection must not rebuild it again.
		/// </summary>
		private void InitializeCellStylesPanel(RibbonGallery gallery, bool regenerateCollection)
		{
			bool flag = false;
			CellStylesUIViewControl viewControl;
			if (gallery.ItemsPanel == null)
			{
				flag = true;
				viewControl = new CellStylesUIViewControl(this.spreadControl, this);
				viewControl.GenerateCollection(this.spreadControl, true);
				// The host takes its height from the view's preferred height when it is created.
				// OnCellStylesViewChanged updates it when the view changes.
				viewControl.Height = viewControl.PreferredHeight;
				gallery.ItemsPanel = new RibbonControlHost((Control)viewControl);
				gallery.VisibleItems = 2;
				gallery.ItemSize = viewControl.ItemSize;
				gallery.ItemSpacing = viewControl.ItemSpacing;
				// Subscribed only when the panel is created, so repeated calls do not attach the
				// handler twice.
				viewControl.SelectedViewChanged += new System.EventHandler<SelectedViewChangedEventArgs>(this.OnCellStylesViewChanged);
			}
			else
				viewControl = (CellStylesUIViewControl)gallery.ItemsPanel.Control;
			// When the lowest LegacyBehaviors bit is set, both the gallery and the hosted view are
			// hidden and the collection is not regenerated.
			if (((int)this.spreadControl.LegacyBehaviors & 1) != 0)
			{
				if (gallery != null)
					gallery.Visible = false;
				if (viewControl == null)
					return;
				((Control)viewControl).Visible = false;
			}
			else
			{
				((Control)viewControl).Visible = true;
				gallery.Visible = true;
				// The collection is only rebuilt when the caller asks for it and the panel was not
				// just created by this call.
				if (!regenerateCollection || flag)
					return;
				viewControl.GenerateCollection(this.spreadControl, true);
			}
		}

		/// <summary>
		/// When the view switches, the control's height is set to its new preferred height so the
		/// hosted panel fits what it shows.
		/// </summary>
		private void OnCellStylesViewChanged(object sender, SelectedViewChangedEventArgs e)
		{
			CellStylesUIViewControl viewControl = (CellStylesUIViewControl)sender;
			((Control)viewControl).Height = viewControl.PreferredHeight;
		}

		/// <summary>
		/// sender is the gallery whose drop-down opened. Its hosted view is marked as dropped down
		/// and given keyboard focus.
		/// </summary>
		private void OnCellStylesDropDown(object sender, EventArgs e)
		{
			CellStylesUIViewControl control = (CellStylesUIViewControl)((global::RibbonGallery2)sender).ItemsPanel.Control;
			control.DroppedDown = true;
			((Control)control).Focus();
		}

		/// <summary>
		/// Clears the hosted view's dropped-down state and returns keyboard focus to the spread
		/// control once the gallery closes.
		/// </summary>
		private void OnCellStylesDropDownClosed(object sender, EventArgs e)
		{
			CellStylesUIViewControl control = (CellStylesUIViewControl)((global::RibbonGallery2)sender).ItemsPanel.Control;
			control.DroppedDown = false;
			((Control)this.spreadControl).Focus();
		}
	}
}

/*
 * Gives each cell one icon from a set by comparing a numeric value derived from the cell against
 * thresholds held in an IconSetCriterionCollection. MeetsCriteria fixes the first threshold at 0
 * and resolves the rest for the cell. It then walks the criteria from last to first and returns
 * the icon of the first one the value passes, falling back to the first criterion. Static tables
 * list each set's icons in criterion order and map an icon back to its position, switching to the
 * icon's own set when needed. Changing IconSet is recorded with a context that snapshots the old
 * set and clones of the criteria, which UndoIconSet uses to restore both.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	/// <summary>
	/// Represents an icon set condition.
	/// </summary>
	public sealed class IconSetConditionalFormat : ThresholdConditionBase
	{
		internal const string IconSetPropertyName = "IconSet";
		internal const string IconCriteriaPropertyName = "IconCriteria";

		internal const string IsReverseOrderPropertyName = "IsReverseOrder";
		internal const string ShowValuePropertyName = "ShowValue";

		/// <summary>
		/// Used by the public constructor when no set is given.
		/// </summary>
		internal const FormatConditionIconSet DefaultIconSetPropertyValue = FormatConditionIconSet.IconSet3TrafficLights1;

		#region ChangeInfo Related

		#region Constants

		/// <summary>
		/// IconSetID, IsReverseOrderID and ShowValueID index _ChangeInfos; NextID (3) is its size.
		/// </summary>
		private const int IconSetID = 0;
			
		private const int IsReverseOrderID = IconSetID + 1;
		private const int ShowValueID = IsReverseOrderID + 1;		

		private const int NextID = ShowValueID + 1;

		#endregion //Constants

		/// <summary>
		/// Filled by the static constructor, which runs before any instance is created or any
		/// static member is used.
		/// </summary>
		private static readonly ChangeInfo[] _ChangeInfos;

		#endregion //ChangeInfo Related

		#region Member Variables

		private bool _isPercentile;
		private bool _isReverseOrder;
		private bool _showValue;
		private IconSetCriterionCollection _iconCriteria;
		private FormatConditionIconSet _iconSet;

		#endregion //Member Variables

		#region Constructors

		static IconSetConditionalFormat()
		{
			_ChangeInfos = CreateChangeInfos();
		}

		/// <summary>
		/// Used only by CreateInstance; the criteria collection stays null until InitializeFrom
		/// copies it, which is why the overrides below check _iconCriteria for null.
		/// </summary>
		private IconSetConditionalFormat()
		{

		}

		internal IconSetConditionalFormat(
				IList<WorksheetRegion> regions,
				FormatConditionIconSet iconSet = DefaultIconSetPropertyValue)
			: base(regions, FormatConditionType.IconSets)
		{
			// Fields are written directly, so building the format records no change; ShowValue
			// starts true and the criteria are built for the initial set.
			this._iconSet = iconSet;
			this._showValue = true;
			this._iconCriteria = new IconSetCriterionCollection(this, iconSet);
		}

		#endregion //Constructors

		#region Base Class Overrides

		internal override ConditionBase CreateInstance()
		{
			return new IconSetConditionalFormat();
		}

		internal override void DirtyCachedValues()
		{
			// Cached values live in the criteria collection, so dirtying this format clears them
			// there.
			this.ClearCachedValues();
		}

		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			// The source must be an IconSetConditionalFormat, since isc is dereferenced without a
			// check.
			var isc = source as IconSetConditionalFormat;

			this._iconSet = isc._iconSet;
			this._isPercentile = isc._isPercentile;
			this._isReverseOrder = isc._isReverseOrder;
			this._showValue = isc._showValue;
			
			// The criteria are cloned with this format as owner rather than shared with the
			// source.
			if (isc._iconCriteria != null)
				this._iconCriteria = isc._iconCriteria.Clone(this, isc._iconSet);
		}

		internal override void IterateFormulas(Action<Worksheet, Formula> callback)
		{
			// Base formulas are reported first, then the criteria's; without a criteria collection
			// only the base ones are reported.
			base.IterateFormulas(callback);

			var ic = this._iconCriteria;

			if (ic != null)
				ic.IterateFormulas(callback);			
		}

		internal override void ShiftFormulasImpl(Action<ISupportFormulaShifts, object, string> callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			var ic = this._iconCriteria;

			// Criteria are shifted before the base class shifts its own formulas.
			if (ic != null)
				((ISupportFormulaShifts)ic).ShiftFormulas(callback, shiftOperation, operationOverride);

			base.ShiftFormulasImpl(callback, shiftOperation, operationOverride);
		}

		internal override bool HasCrossSheetReference
		{
			get 
			{
				// True when either the base class or the criteria collection reports a reference
				// to another sheet.
				if (base.HasCrossSheetReference)
					return true;

				return this._iconCriteria != null && this._iconCriteria.HasCrossSheetReference;
			}
		}

		#endregion //Base Class Overrides

		#region Properties

		#region Public

			#region IconCriteria


		/// <summary>
		/// Gets a collection of <see cref="IconCriterion"/> objects that 
		/// describe icons and thresholds used in an <see cref="IconSetConditionalFormat"/> object.
		/// </summary>
		/// <remarks>
		/// <p class="body">
		/// Each <see cref="IconCriteria"/> collection must contain either 3, 4, or 5 Criterion objects.
		/// </p>
		/// </remarks>
		public IconSetCriterionCollection IconCriteria
		{
			get { return this._iconCriteria; }
		}

			#endregion // IconCriteria

			#region IconSet

		/// <summary>
		/// Gets or sets the icon set for this conditional formatting object.
		/// </summary>
		public FormatConditionIconSet IconSet
		{
			get
			{
				return this._iconSet;
			}
			set
			{
				// Setting the current set again does nothing, so the NoIcon check below is skipped
				// too.
				if (value != this._iconSet)
				{
					if (value == FormatConditionIconSet.IconSetNoIcon)
					{
						// IconSetNoIcon cannot be chosen through this property; it throws a
						// general Exception with a localized message.
						throw new Exception(Utilities.GetString("LE_IconSetInvalid"));
					}
					// true makes SetIconSetCore rebuild the criteria for the new set and raise the
					// IconSet notification.
					this.SetIconSetCore(value, true);
				}
			}
		}


		/// <summary>
		/// Switches the set and, when initializeCriteria is true, reinitializes the criteria for it
		/// and raises the IconSet notification; UndoIconSet passes false when it restores criteria
		/// from its snapshot and raises the notification itself afterwards.
		/// </summary>
		private void SetIconSetCore(FormatConditionIconSet value, bool initializeCriteria)
		{
			ChangeInfo ci = _ChangeInfos[IconSetID];
			// Built before _iconSet changes, because the context's constructor reads the old set
			// and clones the current criteria.
			IconSetChangeContext ctx = new IconSetChangeContext(this, value);
			// OnBeforeChange runs before the write; its token, which can be null, decides whether
			// OnAfterChange runs once OnChangeProcessed has received the context.
			Object token = ci.OnBeforeChange(this.Workbook, this.Worksheet, ci.Name);

			this._iconSet = value;

			

			if (initializeCriteria)
			{
				this.IconCriteria.InitializeCriteria(value);
			}

			// invoke the change processed method
			ci.OnChangeProcessed(ctx, this);

			if (null != token)
				ci.OnAfterChange(this.Workbook, token);

			if (initializeCriteria)
				this.RaisePropertyChangedNotification(IconSetPropertyName);
		}

			#endregion // IconSet

			#region IsCustom

		/// <summary>
		/// Gets a boolean indicating whether the <see cref="IconSetConditionalFormat"/>
		/// has at least one custom icon defined.
		/// </summary>
		public bool IsCustom
		{
			get
			{
				return this.IconCriteria.HasCustomIcon;
			}
		}

			#endregion // IsCustom

		#endregion //Public

		#region Internal

		#region IsPercentile
		/// <summary>
		/// Plain field with no change tracking or notification; InitializeFrom copies it.
		/// </summary>
		internal bool IsPercentile
		{
			get { return this._isPercentile; }
			set { this._isPercentile = value; }
		}
		#endregion // IsPercentile
		#endregion //Internal

		#region Public Exposed

		#region IsReverseOrder

		/// <summary>
		/// Gets or sets a boolean value specifying whether the icons in the icon set have their order reversed. Defaults to false.
		/// </summary>
		public bool IsReverseOrder
		{
			get { return this._isReverseOrder; }
			set
			{
				// The icons are reversed before the flag is recorded; because the ChangeInfo
				// setter assigns IsReverseOrder, restoring the old value reverses the icons back
				// through this same path.
				if (value != this._isReverseOrder)
				{
					this.IconCriteria.ReverseOrderOfIcons();
					_ChangeInfos[IsReverseOrderID].UpdateField(this, ref this._isReverseOrder, value);
				}
			}
		}

		#endregion // IsReverseOrder

		#region ShowValue

		/// <summary>
		/// An object indicating whether the values in the cells with icons are shown.
		/// </summary>
		public bool ShowValue
		{
			get { return this._showValue; }
			set
			{
				// Equal values are ignored; otherwise the change is recorded through its
				// ChangeInfo.
				if (value != _showValue)
				{
					_ChangeInfos[ShowValueID].UpdateField(this, ref this._showValue, value);
				}
			}

		}

		#endregion // ShowValue

		#endregion // Public Exposed

		#endregion //Properties

		#region Methods

		#region Private

		/// <summary>
		/// Only the criteria collection holds cached values here; without criteria there is nothing
		/// to clear.
		/// </summary>
		private void ClearCachedValues()
		{
			if (_iconCriteria != null)
				_iconCriteria.ClearCachedValues();
		}

		/// <summary>
		/// Entries from this helper target the format itself and are tagged as ConditionalFormat
		/// changes.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			Func<IconSetConditionalFormat, TValue> getter,
			Action<IconSetConditionalFormat, TValue> setter,
			Action<IconSetConditionalFormat, TValue> setterCore = null,
			bool isUndoable = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<IconSetConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired, false);
		}

		/// <summary>
		/// Entries from this helper target an IconSetChangeContext instead of the format, so the
		/// setter receives the snapshot taken before the set changed.
		/// </summary>
		private static ChangeInfo CreateIconSetChangeInfo<TValue>(
			string name,
			ExcelChangeAction changeType,
			Func<IconSetChangeContext, TValue> getter,
			Action<IconSetChangeContext, TValue> setter,
			Action<IconSetChangeContext, TValue> setterCore = null,
			bool isUndoable = true,
			bool isTransactional = true,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<IconSetChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional);
		}

		private static ChangeInfo[] CreateChangeInfos()
		{
			var result = new ChangeInfo[NextID];

			// The IconSet entry's getter returns the format held in the context, and its setter
			// calls UndoIconSet, which restores the old set and criteria from that context.
			ChangeInfo.PopulateArray(result, IconSetID, CreateIconSetChangeInfo<IconSetConditionalFormat>(
				"IconSSet",
				ExcelChangeAction.ConditionalFormatIconSet                      ,
				d => d._condition,
				(d, v) => UndoIconSet(d, v)				));

			// The reverse-order and ShowValue entries apply values through the public setters, so
			// restoring a value runs the same side effects as setting it.
			ChangeInfo.PopulateArray(result, IsReverseOrderID, CreateChangeInfo<bool>(
				IsReverseOrderPropertyName,
				d => d.IsReverseOrder,
				(d, v) => d.IsReverseOrder = v	));

			ChangeInfo.PopulateArray(result, ShowValueID, CreateChangeInfo<bool>(
				ShowValuePropertyName,
				d => d.ShowValue,
				(d, v) => d.ShowValue = v));


			return result;
		}

		

		#endregion //Private

		/// <summary>
		/// Icons are listed in criterion order: a criterion at index i that is not custom shows
		/// icon i, and index 0 is the band MeetsCriteria gives the fixed 0 threshold. A new array
		/// is built on every call, so callers may change it.
		/// </summary>
		internal static FormatConditionIcon[] GetIcons(
			FormatConditionIconSet iconSet, 
			bool reverse = false)
		{
			FormatConditionIcon[] icons = null;

			switch (iconSet)
			{
				case FormatConditionIconSet.IconSet3Arrows:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedDownArrow;
					icons[1] = FormatConditionIcon.YellowSideArrow;
					icons[2] = FormatConditionIcon.GreenUpArrow;
					break;
				case FormatConditionIconSet.IconSet3ArrowsGray:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.GrayDownArrow;
					icons[1] = FormatConditionIcon.GraySideArrow;
					icons[2] = FormatConditionIcon.GrayUpArrow;
					break;

				case FormatConditionIconSet.IconSet3Flags:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedFlag;
					icons[1] = FormatConditionIcon.YellowFlag;
					icons[2] = FormatConditionIcon.GreenFlag;
					break;

				case FormatConditionIconSet.IconSet3TrafficLights1:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedCircleWithBorder;
					icons[1] = FormatConditionIcon.YellowCircle;
					icons[2] = FormatConditionIcon.GreenCircle;
					break;

				case FormatConditionIconSet.IconSet3TrafficLights2:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedTrafficLight;
					icons[1] = FormatConditionIcon.YellowTrafficLight;
					icons[2] = FormatConditionIcon.GreenTrafficLight;
					break;

				case FormatConditionIconSet.IconSet3Signs:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedDiamond;
					icons[1] = FormatConditionIcon.YellowTriangle;
					icons[2] = FormatConditionIcon.GreenCircle;
					break;

				case FormatConditionIconSet.IconSet3Symbols:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedCrossSymbol;
					icons[1] = FormatConditionIcon.YellowExclamationSymbol;
					icons[2] = FormatConditionIcon.GreenCheckSymbol;
					break;

				case FormatConditionIconSet.IconSet3Symbols2:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedCross;
					icons[1] = FormatConditionIcon.YellowExclamation;
					icons[2] = FormatConditionIcon.GreenCheck;
					break;

				case FormatConditionIconSet.IconSet4Arrows:

					icons = new FormatConditionIcon[4];
					icons[0] = FormatConditionIcon.RedDownArrow;
					icons[1] = FormatConditionIcon.YellowDownInclineArrow;
					icons[2] = FormatConditionIcon.YellowUpInclineArrow;
					icons[3] = FormatConditionIcon.GreenUpArrow;
					break;

				case FormatConditionIconSet.IconSet4ArrowsGray:

					icons = new FormatConditionIcon[4];
					icons[0] = FormatConditionIcon.GrayDownArrow;
					icons[1] = FormatConditionIcon.GrayDownInclineArrow;
					icons[2] = FormatConditionIcon.GrayUpInclineArrow;
					icons[3] = FormatConditionIcon.GrayUpArrow;
					break;
				case FormatConditionIconSet.IconSet4RedToBlack:

					icons = new FormatConditionIcon[4];
					icons[0] = FormatConditionIcon.BlackCircle;
					icons[1] = FormatConditionIcon.GrayCircle;
					icons[2] = FormatConditionIcon.PinkCircle;
					icons[3] = FormatConditionIcon.RedCircle;
					break;
				case FormatConditionIconSet.IconSet4Rating:

					icons = new FormatConditionIcon[4];
					icons[0] = FormatConditionIcon.OneBar;
					icons[1] = FormatConditionIcon.TwoBars;
					icons[2] = FormatConditionIcon.ThreeBars;
					icons[3] = FormatConditionIcon.FourBars;
					break;

				case FormatConditionIconSet.IconSet4TrafficLights:

					icons = new FormatConditionIcon[4];
					icons[0] = FormatConditionIcon.BlackCircleWithBorder;
					icons[1] = FormatConditionIcon.RedCircleWithBorder;
					icons[2] = FormatConditionIcon.YellowCircle;
					icons[3] = FormatConditionIcon.GreenCircle;
					break;

				case FormatConditionIconSet.IconSet5Arrows:

					icons = new FormatConditionIcon[5];
					icons[0] = FormatConditionIcon.RedDownArrow;
					icons[1] = FormatConditionIcon.YellowDownInclineArrow;
					icons[2] = FormatConditionIcon.YellowSideArrow;
					icons[3] = FormatConditionIcon.YellowUpInclineArrow;
					icons[4] = FormatConditionIcon.GreenUpArrow;
					break;

				case FormatConditionIconSet.IconSet5ArrowsGray:

					icons = new FormatConditionIcon[5];
					icons[0] = FormatConditionIcon.GrayDownArrow;
					icons[1] = FormatConditionIcon.GrayDownInclineArrow;
					icons[2] = FormatConditionIcon.GraySideArrow;
					icons[3] = FormatConditionIcon.GrayUpInclineArrow;
					icons[4] = FormatConditionIcon.GrayUpArrow;
					break;

				case FormatConditionIconSet.IconSet5Rating:

					icons = new FormatConditionIcon[5];
					icons[0] = FormatConditionIcon.ZeroBars;
					icons[1] = FormatConditionIcon.OneBar;
					icons[2] = FormatConditionIcon.TwoBars;
					icons[3] = FormatConditionIcon.ThreeBars;
					icons[4] = FormatConditionIcon.FourBars;
					break;

				case FormatConditionIconSet.IconSet5Quarters:

					icons = new FormatConditionIcon[5];
					icons[0] = FormatConditionIcon.WhiteCircleAllWhiteQuarters;
					icons[1] = FormatConditionIcon.CircleWithThreeWhiteQuarters;
					icons[2] = FormatConditionIcon.CircleWithTwoWhiteQuarters;
					icons[3] = FormatConditionIcon.CircleWithOneWhiteQuarter;
					icons[4] = FormatConditionIcon.BlackCircle;
					break;
				case FormatConditionIconSet.IconSet3Stars:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.SilverStar;
					icons[1] = FormatConditionIcon.HalfGoldStar;
					icons[2] = FormatConditionIcon.GoldStar;
					break;
				case FormatConditionIconSet.IconSet3Triangles:

					icons = new FormatConditionIcon[3];
					icons[0] = FormatConditionIcon.RedDownTriangle;
					icons[1] = FormatConditionIcon.YellowDash;
					icons[2] = FormatConditionIcon.GreenUpTriangle;
					break;

				case FormatConditionIconSet.IconSet5Boxes:

					icons = new FormatConditionIcon[5];
					icons[0] = FormatConditionIcon.ZeroFilledBoxes;
					icons[1] = FormatConditionIcon.OneFilledBox;
					icons[2] = FormatConditionIcon.TwoFilledBoxes;
					icons[3] = FormatConditionIcon.ThreeFilledBoxes;
					icons[4] = FormatConditionIcon.FourFilledBoxes;
					break;
				// IconSetNoIcon yields a single NoCellIcon, so its threshold count is 1.
				case FormatConditionIconSet.IconSetNoIcon:

					icons = new FormatConditionIcon[1];
					icons[0] = FormatConditionIcon.NoCellIcon;
					break;

				// A set without a case yields an empty array, which GetIndexOfIcon treats as not
				// found and GetThresholdCount as 0.
				default:
					icons = new FormatConditionIcon[] { };
					break;
			}

			// With reverse, a reversed copy is returned, so IconSet3Arrows gives GreenUpArrow,
			// YellowSideArrow, RedDownArrow.
			if (reverse == false)
				return icons;

			return Reverse(icons);
		}

		/// <summary>
		/// Builds a new array with element i at Length-1-i: for [a, b, c], a goes to 2, b to 1 and
		/// c to 0; the input is left untouched and an empty array stays empty.
		/// </summary>
		private static FormatConditionIcon[] Reverse(FormatConditionIcon[] values)
		{
			var downIndex = values.Length - 1;
			var result = new FormatConditionIcon[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				var upIndex = downIndex - i;
				result[upIndex] = values[i];
			}
			return result;
		}

		/// <summary>
		/// Returns the icon's position in iconSet; when it is not there, iconSet is replaced by the
		/// set the switch assigns to the icon and the search runs once more. GrayCircle with
		/// IconSet3Arrows is not found, iconSet becomes IconSet4RedToBlack and the result is 1.
		/// Every set the switch assigns lists its icon, so the second search finds it.
		/// </summary>
		internal static int GetIndexOfIcon(FormatConditionIcon icon, ref FormatConditionIconSet iconSet)
		{
			// NoCellIcon has no position in any set and leaves iconSet unchanged.
			if (icon == FormatConditionIcon.NoCellIcon)
				return -1;

			var icons = GetIcons(iconSet);

			for (var i = 0; i < icons.Length; i++)
			{
				if (icon == icons[i])
					return i;
			}

			// the indexes of some of these icons is not preserved in the schema. in theory it 
			// should be though. anyway the property we are interested in here is the number of 
			// values which is preserved.
			//
			var oldIconSet = iconSet;

			#region Switch
			// Maps each listed icon to a set that contains it; oldIconSet, saved above, tells
			// whether the set moved.
			switch (icon)
			{
				case FormatConditionIcon.BlackCircle:
					iconSet = FormatConditionIconSet.IconSet5Quarters;
					break;
				case FormatConditionIcon.BlackCircleWithBorder:
					iconSet = FormatConditionIconSet.IconSet4TrafficLights;
					break;
				case FormatConditionIcon.CircleWithOneWhiteQuarter:
					iconSet = FormatConditionIconSet.IconSet5Quarters;
					break;
				case FormatConditionIcon.CircleWithThreeWhiteQuarters:
					iconSet = FormatConditionIconSet.IconSet5Quarters;
					break;
				case FormatConditionIcon.CircleWithTwoWhiteQuarters:
					iconSet = FormatConditionIconSet.IconSet5Quarters;
					break;
				case FormatConditionIcon.FourBars:
					iconSet = FormatConditionIconSet.IconSet4Rating;
					break;
				case FormatConditionIcon.FourFilledBoxes:
					iconSet = FormatConditionIconSet.IconSet5Boxes;
					break;
				case FormatConditionIcon.GoldStar:
					iconSet = FormatConditionIconSet.IconSet3Stars;
					break;
				case FormatConditionIcon.GrayCircle:
					iconSet = FormatConditionIconSet.IconSet4RedToBlack;
					break;
				case FormatConditionIcon.GrayDownArrow:
					iconSet = FormatConditionIconSet.IconSet3ArrowsGray;
					break;
				case FormatConditionIcon.GrayDownInclineArrow:
					iconSet = FormatConditionIconSet.IconSet4ArrowsGray;
					break;
				case FormatConditionIcon.GraySideArrow:
					iconSet = FormatConditionIconSet.IconSet3ArrowsGray;
					break;
				case FormatConditionIcon.GrayUpArrow:
					iconSet = FormatConditionIconSet.IconSet3ArrowsGray;
					break;
				case FormatConditionIcon.GrayUpInclineArrow:
					iconSet = FormatConditionIconSet.IconSet4ArrowsGray;
					break;
				case FormatConditionIcon.GreenCheck:
					iconSet = FormatConditionIconSet.IconSet3Symbols2;
					break;
				case FormatConditionIcon.GreenCheckSymbol:
					iconSet = FormatConditionIconSet.IconSet3Symbols;
					break;
				case FormatConditionIcon.GreenCircle:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights1;
					break;
				case FormatConditionIcon.GreenFlag:
					iconSet = FormatConditionIconSet.IconSet3Flags;
					break;
				case FormatConditionIcon.GreenTrafficLight:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights2;
					break;
				case FormatConditionIcon.GreenUpArrow:
					iconSet = FormatConditionIconSet.IconSet3Arrows;
					break;
				case FormatConditionIcon.GreenUpTriangle:
					iconSet = FormatConditionIconSet.IconSet3Triangles;
					break;
				case FormatConditionIcon.HalfGoldStar:
					iconSet = FormatConditionIconSet.IconSet3Stars;
					break;
				case FormatConditionIcon.OneBar:
					iconSet = FormatConditionIconSet.IconSet4Rating;
					break;
				case FormatConditionIcon.OneFilledBox:
					iconSet = FormatConditionIconSet.IconSet5Boxes;
					break;
				case FormatConditionIcon.PinkCircle:
					iconSet = FormatConditionIconSet.IconSet4RedToBlack;
					break;
				case FormatConditionIcon.RedCircle:
					iconSet = FormatConditionIconSet.IconSet4RedToBlack;
					break;
				case FormatConditionIcon.RedCircleWithBorder:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights1;
					break;
				case FormatConditionIcon.RedCross:
					iconSet = FormatConditionIconSet.IconSet3Symbols2;
					break;
				case FormatConditionIcon.RedCrossSymbol:
					iconSet = FormatConditionIconSet.IconSet3Symbols;
					break;
				case FormatConditionIcon.RedDiamond:
					iconSet = FormatConditionIconSet.IconSet3Signs;
					break;
				case FormatConditionIcon.RedDownArrow:
					iconSet = FormatConditionIconSet.IconSet3Arrows;
					break;
				case FormatConditionIcon.RedDownTriangle:
					iconSet = FormatConditionIconSet.IconSet3Triangles;
					break;
				case FormatConditionIcon.RedFlag:
					iconSet = FormatConditionIconSet.IconSet3Flags;
					break;
				case FormatConditionIcon.RedTrafficLight:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights2;
					break;
				case FormatConditionIcon.SilverStar:
					iconSet = FormatConditionIconSet.IconSet3Stars;
					break;
				case FormatConditionIcon.ThreeBars:
					iconSet = FormatConditionIconSet.IconSet4Rating;
					break;
				case FormatConditionIcon.ThreeFilledBoxes:
					iconSet = FormatConditionIconSet.IconSet5Boxes;
					break;
				case FormatConditionIcon.TwoBars:
					iconSet = FormatConditionIconSet.IconSet4Rating;
					break;
				case FormatConditionIcon.TwoFilledBoxes:
					iconSet = FormatConditionIconSet.IconSet5Boxes;
					break;
				case FormatConditionIcon.WhiteCircleAllWhiteQuarters:
					iconSet = FormatConditionIconSet.IconSet5Quarters;
					break;
				case FormatConditionIcon.YellowCircle:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights1;
					break;
				case FormatConditionIcon.YellowDash:
					iconSet = FormatConditionIconSet.IconSet3Triangles;
					break;
				case FormatConditionIcon.YellowDownInclineArrow:
					iconSet = FormatConditionIconSet.IconSet4Arrows;
					break;
				case FormatConditionIcon.YellowExclamation:
					iconSet = FormatConditionIconSet.IconSet3Symbols2;
					break;
				case FormatConditionIcon.YellowExclamationSymbol:
					iconSet = FormatConditionIconSet.IconSet3Symbols;
					break;
				case FormatConditionIcon.YellowFlag:
					iconSet = FormatConditionIconSet.IconSet3Flags;
					break;
				case FormatConditionIcon.YellowSideArrow:
					iconSet = FormatConditionIconSet.IconSet3Arrows;
					break;
				case FormatConditionIcon.YellowTrafficLight:
					iconSet = FormatConditionIconSet.IconSet3TrafficLights2;
					break;
				case FormatConditionIcon.YellowTriangle:
					iconSet = FormatConditionIconSet.IconSet3Signs;
					break;
				case FormatConditionIcon.YellowUpInclineArrow:
					iconSet = FormatConditionIconSet.IconSet4Arrows;
					break;
				case FormatConditionIcon.ZeroBars:
					iconSet = FormatConditionIconSet.IconSet5Rating;
					break;
				case FormatConditionIcon.ZeroFilledBoxes:
					iconSet = FormatConditionIconSet.IconSet5Boxes;
					break;
					
			}
			#endregion //Switch

			// An icon the switch does not list leaves iconSet unchanged, so -1 is returned without
			// recursing.
			if (oldIconSet == iconSet)
				return -1;

			return GetIndexOfIcon(icon, ref iconSet);
		}

		/// <summary>
		/// Forwards a criterion change under an indexed name, so a change to "Icon" on criterion 2
		/// is raised as "IconCriteria[2].Icon"; nothing is raised when there is no workbook or
		/// while it loads.
		/// </summary>
		internal void OnCriterionPropertyChanged(
			IconCriterion sender, 
			string propertyName)
		{
			var wb = this.Workbook;

			// CustomIcon is set very early and the Index is not set.
			if (wb != null && !wb.IsLoading)
			{
				var pName = string.Format("IconCriteria[{0}].{1}", sender.Index, propertyName);

				this.RaisePropertyChangedNotification(pName);
			}
		}

		/// <summary>
		/// Walks thresholds from the last criterion down. With three GreaterThanOrEqualTo criteria
		/// whose later thresholds resolve to 33 and 67, a value of 80 passes 67 and gets criterion
		/// 2's icon. A value of 50 fails 67 but passes 33 and gets criterion 1's icon, and -5 fails
		/// both and falls back to criterion 0.
		/// </summary>
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, RefBase cellRef)
		{
			int count = this.IconCriteria.Count;
			if (count == 0)
				return ConditionMatchResult.NoMatch;

			// Cells that ShouldProcessCell turns away get no icon.
			if (false == this.ShouldProcessCell(cellRef))
				return ConditionMatchResult.NoMatch;

			var comparisonValue = GetCellValueForComparision(this.Workbook, cellValue, cellRef, null);
			// A NaN comparison value gives no icon.
			if (double.IsNaN(comparisonValue))
				return ConditionMatchResult.NoMatch;

			// Criteria and thresholds are gathered in collection order first so the loop below can
			// walk them backwards by index.
			double[] compareAgainsts = new double[count];
			IconCriterion[] criteria = new IconCriterion[count];
			int i = 0;
			foreach (IconCriterion criterion in this.IconCriteria)
			{
				criteria[i] = criterion;
				if (i == 0)
				{
					// the starting comparison value must be >= 0 which works out if the 
					// value is negative percent, pecentile or -infinity
					compareAgainsts[0] = 0.0;
				}
				else
				{
					// Later thresholds are resolved by the base class for this cell's row, column
					// and reference.
					var resolved = this.GetResolvedConditionValue(rowIndex, columnIndex, criterion.InternalConditionValue, cellRef);
					compareAgainsts[i] = resolved;
				}

				++i;
			}

			for (var criteriaIndex = count - 1; criteriaIndex >= 0; criteriaIndex--)
			{
				var criterion = criteria[criteriaIndex];
				double compareAgainst = compareAgainsts[criteriaIndex];
				// Each criterion uses its own comparison: GreaterThanOrEqualTo means >=, any other
				// value means strict >, so with > and a threshold of 33 a value of exactly 33
				// falls to the next lower criterion.
				bool greaterThanEqual = criterion.Comparison == ThresholdComparison.GreaterThanOrEqualTo;

				bool match = greaterThanEqual
					? comparisonValue >= compareAgainst
					: comparisonValue > compareAgainst;

				// The result carries the criterion's own icon set and position, which differ from
				// this format's IconSet for a custom icon, together with ShowValue.
				if (match || criteriaIndex == 0) // Assume the first icon is the correct one anyway.
				{
					// The last matching icon will be the one to use.
					return new ConditionMatchResult(new CellIconInfo(criterion.IconSet, criterion.Icon, criterion.IndexInIconSet, this.ShowValue));
				}
			}

			return ConditionMatchResult.NoMatch;
		}

		#region IconSetChangeContext Structure

		/// <summary>
		/// Snapshot of an icon-set change, taken in SetIconSetCore before the field changes: the
		/// format, the old and requested sets, and clones of the criteria as they were.
		/// </summary>
		private struct IconSetChangeContext : IChangeInfoContext
		{
			internal readonly FormatConditionIconSet _oldIconset;
			internal readonly FormatConditionIconSet _newIconset;
			internal readonly IconSetConditionalFormat _condition;
			internal readonly IconCriterion[] _criteria;

			internal IconSetChangeContext(IconSetConditionalFormat condition, FormatConditionIconSet newIconset)
			{
				this._condition = condition;
				// Read before the change, so this is the set an undo restores.
				this._oldIconset = condition.IconSet;
				this._newIconset = newIconset;

				this._criteria = new IconCriterion[condition.IconCriteria.Count];
				for(int i =0; i<this._criteria.Length; i++)
				{
					// Each clone is a separate object with its own copy of the comparison and icon
					// info, so later changes to the live criteria, such as reinitializing them for
					// the new set, leave these values as they were.
					this._criteria[i] = condition.IconCriteria[i].Clone(condition.IconCriteria);
				}
			}

			#region IChangeInfoContext Members

			public Workbook Workbook
			{
				get { return this._condition.Workbook; }
			}

			public Sheet Sheet
			{
				get { return this._condition.Worksheet; }
			}

			public object Source
			{
				// Returns a boxed copy of this struct as the change source.
				get { return this; }
			}

			#endregion
		}
		#endregion //IconSetChangeContext Structure

		/// <summary>
		/// Restores the snapshot. With saved criteria, the old set is applied without
		/// reinitializing, the saved criteria are put back and the IconSet notification is raised
		/// last. With none, the old set is applied with the usual reinitialization and
		/// SetIconSetCore raises the notification.
		/// </summary>
		private static void UndoIconSet(IconSetChangeContext context, IconSetConditionalFormat oldCondition)
		{
			var condition = context._condition;

			bool needsCriteria = context._criteria.Length > 0;
			// initializeCriteria is true only when the snapshot holds no criteria.
			condition.SetIconSetCore(context._oldIconset, needsCriteria == false);

			if (needsCriteria)
			{
				condition.IconCriteria.OnUndoIconSet(context._criteria);

				condition.RaisePropertyChangedNotification(IconSetPropertyName);
			}
		}

		#endregion // Methods
	}
}

/*
 * Holds one threshold of an icon-set format: a comparison, the icon shown when the threshold is
 * met, and the criterion's position in its owning collection. The icon is kept as an
 * IconCriterionInfo that also records which icon set the icon belongs to and where it sits there,
 * resolved through IconSetConditionalFormat.GetIndexOfIcon. Comparison and Icon changes go through
 * the _ChangeInfos table, while the constructors, Initialize, InitializeIcon and InitializeFrom
 * write fields directly. Because IconCriterionInfo equality looks only at icon and set, a new info
 * that differs only in its index counts as no change.
 */
using System;
using System.Diagnostics;

namespace Infragistics.Documents.Excel.ConditionalFormatting
{
#region IconCriterion class
/// <summary>
/// Class describing an individual threshold range within an icon set conditional format.
/// </summary>
public sealed class IconCriterion : CriterionBase
{
	#region Infrastructure

	internal const string ThresholdComparisonPropertyName = "ThresholdComparison";
	internal const string IconPropertyName = "Icon";

	internal ThresholdComparison DefaultThresholdComparison;

	/// <summary>
	/// The IDs index _ChangeInfos; NextID (2) is the table size.
	/// </summary>
	private const int ComparisonID = 0;
	private const int IconInfoID = ComparisonID + 1;
	private const int NextID = IconInfoID + 1;

	private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

	#region CreateChangeInfo methods

	private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<IconCriterion, TValue> getter,
		Action<IconCriterion, TValue> setter, Action<IconCriterion, TValue> setterCore = null,
		bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
	{
		return new ChangeInfo<IconCriterion, TValue>(name, ExcelChangeAction.ConditionalFormat,
			getter, setter, setterCore, isUndoable, permissionsRequired, false, null, null);
	}
	#endregion //CreateChangeInfo methods

	#region CreateChangeInfos

	private static ChangeInfo[] CreateChangeInfos()
	{
		ChangeInfo[] changeInfos = new ChangeInfo[NextID];
		// Both setters route back through the properties, so a value applied by a ChangeInfo is
		// compared and recorded like a direct assignment.
		ChangeInfo.PopulateArray(changeInfos, ComparisonID,
			CreateChangeInfo("Comparison",
				delegate(IconCriterion d) { return d.Comparison; },
				delegate(IconCriterion d, ThresholdComparison v) { d.Comparison = v; },
				permissionsRequired: WorksheetPermissions.FormatCells));
		ChangeInfo.PopulateArray(changeInfos, IconInfoID,
			CreateChangeInfo("IconInternal",
				delegate(IconCriterion d) { return d.IconInternal; },
				delegate(IconCriterion d, IconCriterionInfo v) { d.IconInternal = v; },
				permissionsRequired: WorksheetPermissions.FormatCells));

		return changeInfos;
	}
	#endregion //CreateChangeInfos
	#endregion //Infrastructure

	#region Member Vars
	/// <summary>
	/// The owning collection; through it Owner reaches the icon-set format whose IconSet icons are
	/// resolved against.
	/// </summary>
	private IconSetCriterionCollection _owner;
	private int _index;
	private IconCriterionInfo _iconInfo;
	private ThresholdComparison _comparison;
	#endregion //Member Vars

    #region Constructor
	internal IconCriterion(IconSetCriterionCollection owner, int index)
    {
		// A null owner is rejected here because Owner, Icon, InitializeIcon and IsCustom all
		// dereference it.
		if (owner == null)
			throw new ArgumentNullException("owner");

		this._owner = owner;
		this._index = index;
		// Starts with no icon; -1 matches what GetIndexOfIcon returns for NoCellIcon.
		this._iconInfo = new IconCriterionInfo(FormatConditionIcon.NoCellIcon, FormatConditionIconSet.IconSet3Arrows, -1);
    }

	internal IconCriterion(IconSetCriterionCollection owner, int index,
		FormatConditionIconSet iconset, FormatConditionIcon icon)
		: this(owner, index)
    {
		// Resolves the icon's set and position; the set passed in can be replaced by the set the
		// icon belongs to.
		this.Initialize(iconset, icon, index);
    }
    #endregion //Constructor

	#region Base class overrides

	#region Owner
	internal override ThresholdConditionBase Owner
	{
		get
		{
			return this._owner.Owner;
		}
	}
	#endregion //Owner

	#region InitializeFrom

	internal override void InitializeFrom(CriterionBase source, bool keepSourceFormatting)
	{
		base.InitializeFrom(source, keepSourceFormatting);

		IconCriterion sourceFormat = source as IconCriterion;
		Debug.Assert(sourceFormat != null);

		// Only comparison and icon info are copied; owner and index come from the constructor, so
		// a copy can sit in a different collection.
		this._comparison = sourceFormat._comparison;
		this._iconInfo = sourceFormat._iconInfo;
	}
	#endregion //InitializeFrom

	#region OnConditionValuePropertyChanged
	internal override void OnConditionValuePropertyChanged(ConditionValue sender, string propertyName)
	{
		// A change to property X of this criterion's value is forwarded to the collection as
		// "Value.X".
		this._owner.OnCriterionPropertyChanged(this, "Value." + propertyName);
	}
	#endregion //OnConditionValuePropertyChanged

	#region ShouldSerialize
	internal override bool ShouldSerialize()
	{
		return true;
	}
	#endregion //ShouldSerialize

	#region ValidateValueType
	internal override void ValidateValueType(ConditionValue sender, double value, FormatConditionValueType valueType)
	{
		// Automatic minimum, automatic maximum, highest value and lowest value types throw
		// ArgumentException; every other type is accepted here.
		switch (valueType)
		{
			case FormatConditionValueType.AutomaticMaximum:
			case FormatConditionValueType.AutomaticMinimum:
			case FormatConditionValueType.HighestValue:
			case FormatConditionValueType.LowestValue:
				throw new ArgumentException(Utilities.GetString("LE_InvalidValueType", valueType));
		}
	}
	#endregion //ValidateValueType

    #endregion //Base class overrides

	#region Properties

	#region Public Properties

	#region Comparison
	/// <summary>
	/// Gets/sets whether the value is greater than or greater than and equal to the threshold value.
    /// </summary>
    /// <remarks>
    /// <para class="note"><b>Note:</b> This condition applies per <see cref="IconCriterion"/> and not across all criteria within an <see cref="IconSetConditionalFormat"/>.</para>
    /// </remarks>
	/// <seealso cref="Value"/>
	/// <seealso cref="IconSetConditionalFormat.IconSet"/>
	/// <seealso cref="ConditionalFormatBase.Values"/>
	/// <seealso cref="ConditionalFormatBase.Criteria"/>
	/// <seealso cref="ConditionalFormatBase.Compile(Worksheet)"/>
	/// <seealso cref="ConditionalFormatCollection.AutoApply(bool)"/>
	public ThresholdComparison Comparison
	{
		get
		{
			return this._comparison;
		}
		set
		{
			// Equal values are ignored, so no change is recorded.
			if (value != this._comparison)
				_ChangeInfos[ComparisonID].UpdateField(this, ref this._comparison, value);
		}
	}
	
	#endregion //Comparison

	#region Icon

	/// <summary>
	/// Gets/sets the icon associated with the <see cref="IconCriterion"/>.
	/// </summary>
	/// <remarks>
	/// <p class="note"><b>Note:</b> This property is applicable to the <see cref="IconCriterion"/> specific to the indexed
	/// threshold value.</p>
	/// <seealso cref="Comparison"/>
	/// <seealso cref="Value"/>
	/// <seealso cref="IconSetConditionalFormat.IconSet"/>
	/// <seealso cref="ConditionalFormatBase.Values"/>
	/// <seealso cref="ConditionalFormatBase.Criteria"/>
	/// <seealso cref="ConditionalFormatBase.Compile(Worksheet)"/>
	/// <seealso cref="ConditionalFormatCollection.AutoApply(bool)"/>
	/// </remarks>
	public FormatConditionIcon Icon
	{
		get
		{
			return this._iconInfo._icon;
		}
		set
		{
			// Only the icon is compared; setting the same icon does nothing even when its set
			// differs from the owner's.
			if (value != this._iconInfo._icon)
			{
				// GetIndexOfIcon can swap iconset for the icon's own set: with an owner set of
				// IconSet3Arrows and GoldStar, the star is not found, the set becomes
				// IconSet3Stars and the stored info is (GoldStar, IconSet3Stars, 2).
				FormatConditionIconSet iconset = this._owner.Owner.IconSet;
				int index = IconSetConditionalFormat.GetIndexOfIcon(value, ref iconset);
				this.IconInternal = new IconCriterionInfo(value, iconset, index);
			}
		}
	}

	internal void InitializeIcon(FormatConditionIcon icon)
	{
		// Do not report a property change
		FormatConditionIconSet iconset = this._owner.Owner.IconSet;
		// Same resolution as the Icon setter, set swap included, but stored without going through
		// _ChangeInfos.
		int index = IconSetConditionalFormat.GetIndexOfIcon(icon, ref iconset);
		this._iconInfo = new IconCriterionInfo(icon, iconset, index);
	}

	internal IconCriterionInfo IconInternal
	{
		get { return this._iconInfo; }
		set
		{
			// The != operator ignores the index, so a value with the same icon and set but another
			// index is not stored.
			if (value != this._iconInfo)
			{
				_ChangeInfos[IconInfoID].UpdateField(this, ref this._iconInfo, value);
			}
		}
	}
	#endregion //Icon

	#region IconSet
	/// <summary>
	/// Returns the <see cref="FormatConditionIconSet"/> to which the <see cref="Icon"/> of this <see cref="IconCriterion"/> belongs.
	/// </summary>
	/// <value>The icon set of the associated icon.</value>
	/// <seealso cref="Comparison"/>
	/// <seealso cref="Value"/>
	/// <seealso cref="IconSetConditionalFormat.IconSet"/>
	/// <seealso cref="ConditionalFormatBase.Values"/>
	/// <seealso cref="ConditionalFormatBase.Criteria"/>
	/// <seealso cref="ConditionalFormatBase.Compile(Worksheet)"/>
	/// <seealso cref="ConditionalFormatCollection.AutoApply(bool)"/>
	public FormatConditionIconSet IconSet
	{
		get
		{
			return this._iconInfo._iconSet;
		}
	}
	#endregion //IconSet

	#endregion //Public Properties

	#region Internal Properties

	#region Index

	internal int Index
	{
		get { return this._index; }
	}
	#endregion //Index

	#region IsCustom

	internal bool IsCustom
	{
		get
		{
			// Custom when the icon's position in its set differs from this criterion's index or
			// its set differs from the owner's: at index 0 in IconSet3Arrows, RedDownArrow
			// (position 0) is not custom, while GreenUpArrow (position 2) is.
			return this._iconInfo._indexInIconSet != this.Index || this._iconInfo._iconSet != this._owner.Owner.IconSet;
		}
	}
	#endregion //IsCustom

	#region IndexInIconSet
	internal int IndexInIconSet
	{
		get
		{
			// -1 for NoCellIcon or for an icon GetIndexOfIcon could not place.
			return this._iconInfo._indexInIconSet;
		}
	}
	#endregion //IndexInIconSet

	#region OwnerCollection
	internal IconSetCriterionCollection OwnerCollection
	{
		get
		{
			return this._owner;
		}
	}
	#endregion //OwnerCollection

	#endregion //Internal Properties

	#endregion //Properties

	#region Methods

	#region Clone

	internal IconCriterion Clone(IconSetCriterionCollection targetOwner)
	{
		// The copy keeps this index but belongs to targetOwner; keepSourceFormatting is passed as
		// false.
		IconCriterion color = new IconCriterion(targetOwner, this._index);
		color.InitializeFrom(this, false);
		return color;
	}

	#endregion //Clone

	#region GetThresholdCount
	internal static int GetThresholdCount(FormatConditionIconSet iconSet)
	{
		// The count is the number of icons in the set: 4 for IconSet4Rating, 1 for IconSetNoIcon
		// and 0 for a set GetIcons does not list.
		FormatConditionIcon[] icons = IconSetConditionalFormat.GetIcons(iconSet, false);
		return icons.Length;
	}
	#endregion //GetThresholdCount

	#region Initialize
	internal void Initialize(FormatConditionIconSet iconSet, FormatConditionIcon icon, int index)
	{
		this._index = this.Index;
		
		// iconSet is passed by ref and can come back as the icon's own set, and that set is what
		// gets stored.
		int indexOfIcon = IconSetConditionalFormat.GetIndexOfIcon(icon, ref iconSet);

		this._iconInfo = new IconCriterionInfo(icon, iconSet, indexOfIcon);
	}
	#endregion //Initialize

	#endregion //Methods
}
#endregion //IconCriterion class

#region IconCriterionInfo struct

/// <summary>
/// Immutable value describing a criterion's icon: the icon, the set it was resolved in and its
/// position there, or -1.
/// </summary>
internal struct IconCriterionInfo : IEquatable<IconCriterionInfo>
{
	internal readonly FormatConditionIcon _icon;
	internal readonly FormatConditionIconSet _iconSet;
	internal readonly int _indexInIconSet;

	internal IconCriterionInfo(FormatConditionIcon icon, FormatConditionIconSet iconSet, int indexInIconSet)
	{
		this._icon = icon;
		this._iconSet = iconSet;
		this._indexInIconSet = indexInIconSet;
	}

	#region Equals

	/// <summary>
	/// Equality ignores _indexInIconSet, and GetHashCode hashes the same two fields so equal values
	/// hash alike.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is IconCriterionInfo && ((IconCriterionInfo)obj)._icon == this._icon && ((IconCriterionInfo)obj)._iconSet == this._iconSet;
	}

	#endregion //Equals

	#region GetHashCode

	public override int GetHashCode()
	{
		return this._icon.GetHashCode() ^ this._iconSet.GetHashCode();
	}

	#endregion //GetHashCode

	#region ToString
	public override string ToString()
	{
		return string.Format("Icon: {0}, Set: {1}", this._icon, this._iconSet);
	}
	#endregion //ToString

	#region Operator overloads

	#region ==

	public static bool operator ==(IconCriterionInfo d1, IconCriterionInfo d2)
	{
		// Resolves to Equals(object), so d2 is boxed; the test is the same icon-and-set
		// comparison.
		return d1.Equals(d2);
	}
	#endregion //==

	#region !=

	public static bool operator !=(IconCriterionInfo d1, IconCriterionInfo d2)
	{
		return !(d1 == d2);
	}
	#endregion //!=

	#endregion //Operator overloads

	#region IEquatable<IconCriterionInfo> Members

	/// <summary>
	/// Explicit implementation, reached through IEquatable&lt;IconCriterionInfo&gt; (for example by
	/// EqualityComparer&lt;IconCriterionInfo&gt;.Default), with the same two-field test.
	/// </summary>
	bool IEquatable<IconCriterionInfo>.Equals(IconCriterionInfo other)
	{
		return this._icon == other._icon && this._iconSet == other._iconSet;
	}

	#endregion
}
#endregion //IconCriterionInfo struct
}

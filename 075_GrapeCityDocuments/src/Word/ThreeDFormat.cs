using System.Drawing;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents the 3-D format options for shapes.
	/// </summary>
	public class ThreeDFormat : FormattingBag, IFixedFormattingBag
  {
	/// <summary>
	/// Passed through to Depth and Contour, and its inverse is passed to the bevels. It also drives
	/// IsReadOnly: a format built without contour is read-only.
	/// </summary>
	bool _hasContour;

	bool _hasDepth;

	Bevel _topbevel;

	Bevel _bottombevel;

	ColoredLine _depth;

	ColoredLine _contour;

	internal ThreeDFormat(IFormattingSource2 properties, string rootKey, bool hasContour = false, bool hasDepth = false) : base(properties, rootKey)
	{
	  _hasContour = hasContour;
	  _hasDepth = hasDepth;
	}

	/// <summary>
	/// The flags are copied through the chained constructor before the stored formatting is copied
	/// into the new source.
	/// </summary>
	internal ThreeDFormat(IFormattingSource2 properties, string rootKey, ThreeDFormat copyFrom) : this(properties, rootKey, copyFrom._hasContour, copyFrom._hasDepth)
	{
	  copyFrom.CopyFormattingsTo(properties);
	}

	/// <summary>
	/// Gets an instance of <see cref="Bevel"/> class that represents the beveled edges at the top of a shape.
	/// </summary>
	public Bevel TopBevel => _topbevel ?? (_topbevel = new Bevel(Store, ConcateKeys(RootKey, "TopBevel"), FormattingKey, !_hasContour));

	/// <summary>
	/// Gets an instance of <see cref="Bevel"/> class that represents the beveled edges at the bottom of a shape.
	/// </summary>
	public Bevel BottomBevel => _bottombevel ?? (_bottombevel = new Bevel(Store, ConcateKeys(RootKey, "BottomBevel"), FormattingKey, !_hasContour));

	/// <summary>
	/// Gets an instance of <see cref="ColoredLine"/> that represents the shape depth.
	/// </summary>
	public ColoredLine Depth => _depth ?? (_depth = new ColoredLine(Store, ConcateKeys(RootKey, "Depth"), _hasContour, true, FormattingKey, null));

	/// <summary>
	/// Gets an instance of <see cref="ColoredLine"/> that represents the shape contour.
	/// </summary>
	public ColoredLine Contour => _contour ?? (_contour = new ColoredLine(Store, ConcateKeys(RootKey, "Contour"), _hasContour, _hasDepth, FormattingKey, Color.Black));

	/// <summary>
	/// Specified the material that will be used when rendering a shape or the scene.
	/// </summary>
	/// <remarks>
	/// Setting it to NoMaterial will cause all the 3-D effects to be removed from the object to which the effect applies.
	/// Setting it to Mixed is not supported.
	/// If no value is specified, the appearance of the effect is not changed.
	/// </remarks>
	public MaterialType Material
	{
	  get
	  {
		// A stored NoMaterial is not final. The checks below can still report a material when
		// other 3-D effects exist.
		var result = this.GetPropertyFormatting(DefaultMaterial, "Material");

		if (result != MaterialType.NoMaterial)
		{
		  return result;
		}

		// Reading these properties creates the bevel, depth and contour objects if they were not
		// already created.
		if (DistanceFromGround != 0 || 
			TopBevel.Type != BevelType.NoBevel || 
			BottomBevel.Type != BevelType.NoBevel || 
			Depth.HasContent || 
			Contour.HasContent)
		{
		  // For example, if there is no material but the top bevel is not NoBevel, a writable
		  // format reports WarmMatte and a read-only one reports Mixed.
		  return IsReadOnly ? MaterialType.Mixed : MaterialType.WarmMatte;  
		}
		
		return MaterialType.NoMaterial;
	  }
	  set
	  {
		// Mixed is only ever produced by the getter, for read-only formats, so it cannot be
		// stored.
		if (value == MaterialType.Mixed)
		{
			// Material of Mixed is not supported.
			throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message128, value.ToString(), null, "Material"));
		}

		// The other effects are cleared first. Otherwise the getter would still report WarmMatte
		// after NoMaterial is stored.
		if (value == MaterialType.NoMaterial)
		{
			// removing all other 3D effects
			TopBevel.Reset();
			BottomBevel.Reset();
			Depth.Reset();
			Contour.Reset();
			RemoveDirectFormatting("DistanceFromGround");
		}
		SetPropertyFormatting(value, "Material");
	  }
	}

	/// <summary>
	/// Returns or sets a value that represents the height above a ground plane on which the object is positioned (in pt), from -400.0 to 400.0.
	/// </summary>
	public float DistanceFromGround
	{
	  get => this.GetPropertyFormatting(0.0f, "DistanceFromGround");
	  set
	  {
		// The read-only check comes before the range check. A read-only format therefore throws
		// IsReadOnlyException even for a value outside the range.
		if (IsReadOnly)
		{
		  throw new IsReadOnlyException(Store);
		}

		// The range is inclusive: both -400 and 400 are accepted.
		if (value < -400 || value > 400)
		{
			throw new System.ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -400f, 400f, "DistanceFromGround"));
		}

		SetPropertyFormatting(value, "DistanceFromGround");
	  }
	}

	public bool IsFixed => UsesDirectValues;

	public void Clean()
	{
	  ClearFormattingPreservingFlag(true);
	}

	public void Reset()
	{
	  ClearFormatting();
	}

	protected internal override void FixInheritedValues()
	{
	  // DefaultMaterial is fixed first, because Material falls back on it and is fixed next.
	  this.SetFormatting<MaterialType>("DefaultMaterial", DefaultMaterial, MaterialType.NoMaterial, false);
	  this.SetFormatting<MaterialType>("Material", Material, DefaultMaterial, false);
	  this.SetFormatting<float>("DistanceFromGround", DistanceFromGround, 0.0f, false);

	  TopBevel.FixInheritedValues();
	  BottomBevel.FixInheritedValues();
	  Depth.FixInheritedValues();
	  Contour.FixInheritedValues();
	}

	/// <summary>
	/// Gets or sets the fallback value of <see cref="Material"/> property.
	/// </summary>
	internal MaterialType DefaultMaterial
	{
	  get => this.GetPropertyFormatting(MaterialType.NoMaterial, "DefaultMaterial");
	  set => SetPropertyFormatting(value, "DefaultMaterial");
	}

	internal bool HasDirectMaterial => HasDirectPropertyFormatting("HasDirectMaterial") || UsesDirectValues;

	internal bool HasDirectTopBevel => HasDirectFormatting(ConcateKeys(RootKey, "TopBevel"), nameof(Bevel)) && TopBevel.Type != BevelType.NoBevel;

	internal bool HasDirectBottomBevel => HasDirectFormatting(ConcateKeys(RootKey, "BottomBevel"), nameof(Bevel)) && BottomBevel.Type != BevelType.NoBevel;

	internal bool HasDirectDepth => HasDirectFormatting(ConcateKeys(RootKey, "Depth"), nameof(ColoredLine));

	internal bool HasDirectContour => HasDirectFormatting(ConcateKeys(RootKey, "Contour"), nameof(ColoredLine));

	internal bool HasDirectDistanceFromGround => HasDirectPropertyFormatting("HasDirectDistanceFromGround");

	/// <summary>
	/// Requires a direct material. A direct NoMaterial counts only when the format is read-only.
	/// </summary>
	internal bool HasEffectiveMaterial => HasDirectMaterial && (IsReadOnly || Material != MaterialType.NoMaterial);

	/// <summary>
	/// Gets or sets the extension list.
	/// </summary>
	internal AdjustValueCollection ExtensionList
	{
		get => this.GetPropertyFormatting<AdjustValueCollection>(null, "ExtensionList");
		set => SetPropertyFormatting(value, "ExtensionList");
	}

	private protected bool IsReadOnly => !_hasContour;
  }
}

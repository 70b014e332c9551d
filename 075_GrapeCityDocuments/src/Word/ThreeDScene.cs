using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents the 3-D effect which corresponds to the effect lists for specifying the 3-D scene.
  /// </summary>
  public class ThreeDScene : FormattingBag, IFixedFormattingBag
  {
	Lighting _lights;

	Camera _camera;

	Backdrop _backdrop;

	internal ThreeDScene(IFormattingSource2 properties, string rootKey, bool isChart) : base(properties, rootKey)
	{
		// When this flag is true, Backdrop is null and Camera is built in its chart mode.
		this.IsChart = isChart;
	}

	internal ThreeDScene(IFormattingSource2 properties, string rootKey, ThreeDScene copyFrom) : this(properties, rootKey, copyFrom.IsChart)
	{
	  copyFrom.CopyFormattingsTo(properties);
	}

	/// <summary>
	/// Gets an instance of <see cref="Lighting"/> class that represents the lighting.
	/// </summary>
	public Lighting Lighting => _lights ?? (_lights = new Lighting(Store, RootKey, FormattingKey) { TypeResolver = GetLightRigType });

	/// <summary>
	/// Gets an instance of <see cref="Camera"/> class that represents the rendering camera.
	/// </summary>
	public Camera Camera => _camera ?? (_camera =  new Camera(Store, RootKey, FormattingKey, this.IsChart));

	/// <summary>
	/// Gets an instance of <see cref="Backdrop"/> class that represents the backdrop of the scene.
	/// </summary>
	public Backdrop Backdrop => IsChart ? null : (_backdrop ?? (_backdrop = new Backdrop(Store, RootKey)));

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
	  Lighting.FixInheritedValues();
	  Camera.FixInheritedValues();
	  // Null-conditional, because Backdrop is null when IsChart is true.
	  Backdrop?.FixInheritedValues();
	}

	internal bool HasDirectLighting => HasDirectFormatting(RootKey, "Lighting");

	internal bool HasDirectCamera => HasDirectFormatting(RootKey, "Camera");

	internal bool HasDirectBackdrop => HasDirectFormatting(RootKey, "Backdrop");

	/// <summary>
	/// Gets or sets the extension list.
	/// </summary>
	internal AdjustValueCollection ExtensionList
	{
		get => this.GetPropertyFormatting<AdjustValueCollection>(null, "ExtensionList");
		set => SetPropertyFormatting(value, "ExtensionList");
	}

	/// <summary>
	/// Gets a value indicating whether the current scene is for chart.
	/// </summary>
	private protected bool IsChart { get; }

	/// <summary>
	/// Gets the light rig type.
	/// </summary>
	/// <returns>The light rig type.</returns>
	private LightRigType GetLightRigType()
	{
		// Backdrop is only read when IsChart is false. The short-circuit keeps this from
		// touching the null Backdrop.
		if (Camera.IsNonDefault || (!IsChart && Backdrop.HasDirectValues))
		{
			return LightRigType.ThreePoints;
		}

		return LightRigType.NoLight;
	}
  }
}

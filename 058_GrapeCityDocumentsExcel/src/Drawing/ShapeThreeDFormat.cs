/*
 * Keeps a shape's or chart's 3D settings (rotation, depth, perspective, camera preset and chart
 * scaling) and converts them to and from a DrawingRefs model. Most public getters read from the
 * parent format when TryAdd reports false for the property and a parent exists. Rotation, Z and
 * Depth read as 0 while Visible is false. Apply reads the scene first, then the chart view, then
 * the shape extrusion; Create writes the view, then the scene only when a camera preset is set,
 * then the extrusion only when Depth or Z validate. Any change to rotation, Z or depth turns a
 * None camera preset into OrthographicFront.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
	// class for ThreeDFormat
	internal class ShapeThreeDFormat: FlagNode<ThreeDProperty>,  IThreeDFormat, IConverter<DrawingRefs>
	{
		private readonly IShapeInfo _shape;
		private double _depth;
		private SolidColorFormat _extrusionColorForModel;
		private double _bevelBottomHeight;
		private double _bevelBottomWidth;
		private BevelFormat _bevelBottom;
		private double _elevation;
		private double _chartRotX;
		private BevelFormat _bevelTop;
		private double _chartRotY;
		private SolidColorFormat _contourColor;
		private LightRigFormat _lightAngle;
		private double _fieldOfView = 45d;
		private double _perpectiveDepthRatio;
		private int _perspective = 30;
		private PresetCamera _preset;
		private WallFormat _wall;
		private LightRigType _presetLightingRig;
		private LightingDirection _presetLightingDirection;
		private ShapeSurface _surface;
		private MaterialType _presetMaterial;
		private PresetThreeDFormat _presetThreeDFormat;
		private bool _renderInFrontText;
		private double _rotX;
		private double _rotY;
		private double _rotZ;
		private bool _visible = true;
		private double _z;

		private ShapeThreeDFormat _parent;
		/// <summary>
		/// Model from the last Apply. Create reuses it, or clones parts of it when inplace is
		/// false, so that model parts this class does not manage are kept.
		/// </summary>
		private DrawingRefs _cachedModel;
		private bool _isAutoScale = true;
		private int _depthPercent = 100;
		private int _heightPercent = 100;
		private bool _rAngAxLeg = true;

		public ShapeThreeDFormat(IShapeInfo shape, ShapeThreeDFormat parent = null) : base(parent)
		{
			_shape = shape;
			//-- ThreeD defaults --//
			_perspective = 30;
			_parent = parent;
			// Goes through the private setter, so the PresetCamera flag is set from the start.
			CameraPreset = PresetCamera.None;
		}

		#region public members
		public int Perspective
		{
			get => (!TryAdd(ThreeDProperty.Perspective, false) && _parent != null) ? _parent.Perspective : _perspective; 
			set
			{
				_perspective = value;
				Insert(ThreeDProperty.Perspective, true);
			}
		}

		public PresetCamera CameraPreset
		{
			get => (!TryAdd(ThreeDProperty.PresetCamera, false) && _parent != null) ? _parent.CameraPreset : _preset;
			private set
			{
				_preset = value;
				Insert(ThreeDProperty.PresetCamera, true);
			}
		}

		public double RotationX
		{
			// Falls back to the parent's value, otherwise to 0 while hidden; the stored _rotX is
			// kept unchanged.
			get => (!TryAdd(ThreeDProperty.RotationX, false) && _parent != null) ? _parent.RotationX : ((this.Visible) ? _rotX : 0);
			set
			{
				// An equal value is still stored when the flag is not set yet, so the first
				// explicit assignment always marks the property.
				if (value != _rotX || !HasFlag(ThreeDProperty.RotationX))
				{
					_rotX = value;
					Insert(ThreeDProperty.RotationX, true);
					OnRotationChanged();
				}
			}
		}

		public double RotationY
		{
			get => (!TryAdd(ThreeDProperty.RotationY, false) && _parent != null) ? _parent.RotationY : ((this.Visible) ? _rotY : 0);
			set
			{
				
				// Charts and other shapes use different bounds. Values outside them return without
				// storing, flagging or touching the preset.
				if (_shape.Kind != ShapeKind.Chart)
				{
					if (value < 0 && value >= 360)
					{
						return;
					}
				}
				else
				{
					if (value < -90 && value >= 180)
					{
						return;
					}
				}
				
				_rotY = value;
				Insert(ThreeDProperty.RotationY, true);
				OnRotationChanged();
			}
		}
		public double RotationZ
		{
			get => (!TryAdd(ThreeDProperty.RotationZ, false) && _parent != null) ? _parent.RotationZ : ((this.Visible) ? _rotZ : 0);
			set
			{
				if (value != _rotZ || !HasFlag(ThreeDProperty.RotationZ))
				{
					_rotZ = value;
					Insert(ThreeDProperty.RotationZ, true);
					OnRotationChanged();
				}
			}
		}

		public bool Visible 
		{ 
			get => (!TryAdd(ThreeDProperty.Visible, false) && _parent != null) ? _parent.Visible : _visible;  
			set 
			{ 
				_visible = value;
				Insert(ThreeDProperty.Visible, true);
			}
		}

		public double Z
		{
			get => (!TryAdd(ThreeDProperty.Z, false) && _parent != null) ? _parent.Z : ((this.Visible) ? _z : 0);
			set
			{
				_z = value;
				Insert(ThreeDProperty.Z, true);
				OnRotationChanged();
			}
		}


		public double Depth 
		{ 
			get => (!TryAdd(ThreeDProperty.Depth, false) && _parent != null) ? _parent.Depth : ((this.Visible) ? _depth : 0); 
			set 
			{ 
				_depth = value;
				Insert(ThreeDProperty.Depth, true);
				OnRotationChanged();
			}
		}

		/// <summary>
		/// Marks the preset with Dirty rather than the Insert used by the public setter.
		/// </summary>
		void SetPreset(PresetCamera preset)
        {
			_preset = preset;
			Dirty(ThreeDProperty.PresetCamera);
		}

		void OnRotationChanged()
        {
			// Checks the local field, not the inherited CameraPreset. So a preset read from the
			// model in ApplyScene survives the later rotations set in ApplyView3D, while a None
			// preset becomes OrthographicFront.
			if(_preset == PresetCamera.None)
            {
				SetPreset(PresetCamera.OrthographicFront);
            }
        }

		public void AddRotationX(double val) => RotationX += val;

		public void AddRotationY(double val) => RotationY += val;

		public void AddRotationZ(double val) => RotationZ += val;

		/// <summary>
		/// Each assignment goes through its setter, so resetting also flags all three axes and can
		/// switch a None preset to OrthographicFront.
		/// </summary>
		public void ResetRotation()
		{
			RotationX = 0;
			RotationY = 0;
			RotationZ = 0;
		}

		public ShapeThreeDFormat Clone() {
			// The constructor sets its own PresetCamera flag, but the flags assignment below
			// replaces it with the source's flags.
			ShapeThreeDFormat ret = new ShapeThreeDFormat(_shape);
			ret._bevelBottomHeight = _bevelBottomHeight;
			ret._bevelBottomWidth = _bevelBottomWidth;
			ret._bevelBottom = _bevelBottom;
			ret._elevation = _elevation;
			ret._chartRotX = _chartRotX;
			ret._bevelTop = _bevelTop;
			// The two colour objects are cloned, so the copy does not share them with the source.
			if (_extrusionColorForModel != null)
			{
				ret._extrusionColorForModel = _extrusionColorForModel.Clone();
			}
			ret._chartRotY = _chartRotY;
			ret._depth = _depth;
			if (_contourColor != null)
			{
				ret._contourColor = _contourColor.Clone();
			}
			ret._lightAngle = _lightAngle;
			ret._fieldOfView = _fieldOfView;
			ret._perpectiveDepthRatio = _perpectiveDepthRatio;
			ret._perspective = _perspective;
			ret._preset = _preset;
			ret._wall = _wall;
			ret._presetLightingRig = _presetLightingRig;
			ret._presetLightingDirection = _presetLightingDirection;
			ret._surface = _surface;
			ret._presetMaterial = _presetMaterial;
			ret._presetThreeDFormat = _presetThreeDFormat;
			ret._renderInFrontText = _renderInFrontText;
			ret._rotX = _rotX;
			ret._rotY = _rotY;
			ret._rotZ = _rotZ;
			ret._visible = _visible;
			ret._z = _z;
			ret._isAutoScale = _isAutoScale;
			ret._depthPercent = _depthPercent;
			ret._heightPercent = _heightPercent;
			ret._rAngAxLeg = _rAngAxLeg;
			ret.flags = this.flags;
			// The copy keeps the same parent, so inherited reads give the same results.
			ret._parent = _parent;
			return ret;
		}

		internal bool VisibleFlag
        {
			get => _visible;
			set => _visible = value;
        }

		internal bool AutoScale
        {
			get => _isAutoScale;
			set
            {
				_isAutoScale = value;
				Dirty(ThreeDProperty.AutoScale);
			}
		}

		internal int DepthPercent
        {
			get => _depthPercent;
			set
            {
				// Values outside 20 to 2000 are silently ignored, and the old value is kept.
				if (value >= 20 && value <= 2000)
				{
					_depthPercent = value;
					Dirty(ThreeDProperty.DepthPercent);
				}
			}
		}
		internal int HeightPercent
		{
			get => _heightPercent;
			set
			{
				// Values outside 5 to 500 are silently ignored, and the old value is kept.
				if (value >= 5 && value <= 500)
				{
					_heightPercent = value;
					Dirty(ThreeDProperty.HeightPercent);
				}
			}
		}

		internal bool RightAngleAxes
        {
			get => _rAngAxLeg;
			set
			{
				_rAngAxLeg = value;
				Dirty(ThreeDProperty.RightAngleAxes);
			}
        }
        #endregion

        #region base class overrides
        public override bool Validate(bool inherited = false)
		{
			// Either colour validating is enough to report true before the flag-based check in the
			// base class runs.
			if (_extrusionColorForModel != null && _extrusionColorForModel.Validate(false))
			{
				return true;
			}
			if (_contourColor != null && _contourColor.Validate(false))
			{
				return true;
			}
			return base.Validate(inherited);
		}

		protected override void OnParentChanged(IHierarchyNode<ThreeDProperty> parent)
		{
			_parent = parent as ShapeThreeDFormat;
			// Losing the parent also detaches both colour objects from their own parents.
			if (_parent == null)
            {
				if (_extrusionColorForModel != null)
				{
					((IHierarchyNode<ColorProperty>)_extrusionColorForModel).Parent = null;
				}
				if (_contourColor != null)
				{
					((IHierarchyNode<ColorProperty>)_contourColor).Parent = null;
				}
			}
		}
		#endregion

		#region  IConverter<DrawingRefs>
		public void Apply(DrawingRefs model, WorkbookContext3 workbook)
		{
			// Kept so that Create can write back into the same model objects.
			_cachedModel = model;
			ApplyScene(_cachedModel.Geometry);
			ApplyView3D(_cachedModel.Anchor);
			ApplyShape3D(_cachedModel.Fill);
		}

		public DrawingRefs Create(WorkbookContext3 workbook, bool inplace = true)
		{
			DrawingRefs ret = null;
			if (_cachedModel != null)
			{
				ret = inplace ? _cachedModel : new DrawingRefs();
			}
			else
			{
				ret = new DrawingRefs();
			}
			// The view part is always written. The scene part needs a camera preset, and the
			// extrusion part needs Depth or Z.
			ret.Anchor = Create3dModel(inplace);

			if (CameraPreset != PresetCamera.None)
			{
				ret.Geometry = Create32Scene(inplace);
			}

			if ((Validate(ThreeDProperty.Depth, true) || Validate(ThreeDProperty.Z, true)))
			{
				ret.Fill = Create31Shape(inplace);
			}
			return ret;
		}

		private void ApplyView3D(OOModels.ShapeStyle camera)
		{
			if (camera == null)
			{
				return;
			}

			if (camera.Width != null)
			{
				HeightPercent = camera.Width.Value;
			}
			if (camera.Rotation != null)
			{
				DepthPercent = camera.Rotation.Value;
			}

			if (camera.Opacity != null)
			{
				RotationY = camera.Opacity.Value;
			}
			if (camera.Height != null)
			{
				RotationX = camera.Height.Value;
			}

			// A model without this value turns right-angle axes off instead of keeping the default
			// of true.
			if (camera.Geometry != null)
			{
				RightAngleAxes = camera.Geometry.Value;
			}
			else
			{
				RightAngleAxes = false;
			}
			if (camera.Depth != null)
			{
				// The model value is twice the stored perspective: 60 in the model gives 30 here,
				// and Create3dModel writes 30 back as 60. Integer division drops an odd remainder.
				Perspective = camera.Depth.Value / 2; 
			}
		}

		private OOModels.ShapeStyle Create3dModel(bool inplace = true)
		{
			OOModels.ShapeStyle ret = null;
			if (_cachedModel != null && _cachedModel.Anchor != null)
			{
				ret = inplace ? _cachedModel.Anchor : _cachedModel.Anchor.Clone();
			}
			else
			{
				ret = new OOModels.ShapeStyle();
			}

			// Width is written only when auto scaling is off, and Depth only when axes are not
			// right-angled. Otherwise those model values are left as they were.
			if (!AutoScale && HasFlag(ThreeDProperty.HeightPercent))
			{
				ret.Width = (OOModels.UShortPercentValue)HeightPercent;
			}

			if (HasFlag(ThreeDProperty.DepthPercent))
			{
				ret.Rotation = (OOModels.UShortHundredValue)DepthPercent;
			} 
	
			if (HasFlag(ThreeDProperty.RotationY))
			{
				ret.Opacity = (OOModels.SByteValue)RotationY;
			}
			if (HasFlag(ThreeDProperty.RotationX))
			{
				ret.Height = (OOModels.UShortZeroValue)RotationX;
			}

			if (HasFlag(ThreeDProperty.RightAngleAxes))
			{
				ret.Geometry = (OOModels.BoolFlag)RightAngleAxes;
			}
			if (!RightAngleAxes && HasFlag(ThreeDProperty.Perspective))
			{
				ret.Depth = (OOModels.ByteThirtyValue)(Perspective * 2); 
			}
			return ret;
		}
		private void ApplyScene(OOModels.ChartSeriesOptions2 scene)
		{
			if (scene == null)
			{
				return;
			}
			ApplyCamera(scene.Display);
		}

		private OOModels.ChartSeriesOptions2 Create32Scene(bool inplace = true)
		{
			OOModels.ChartSeriesOptions2 ret = null;
			if (_cachedModel != null && _cachedModel.Geometry != null)
			{
				ret = inplace ? _cachedModel.Geometry : _cachedModel.Geometry.DeepClone();
			}
			else
			{
				ret = new OOModels.ChartSeriesOptions2();
			}
			ret.Display = CreateCameraThreeD(inplace);
			// A light rig of three-point, top-left is added only when a camera exists and the
			// model has no rig yet.
			if (ret.Display != null && ret.Labels == null) 
			{
				ret.Labels = CreateLightRigThreeD();
			}
			// Null is returned when the scene would be empty, so Create then leaves Geometry as it
			// was.
			if (ret.Display != null || ret.Trend != null || ret.Labels != null)
			{
				return ret;
			}
			return null;
		}

		private void ApplyShape3D(OOModels.ShapeEffectOptions shape)
		{
			if (shape == null)
			{
				return;
			}
			
			// A value of zero is skipped, so that property stays unflagged and keeps its default
			// of 0.
			if (shape.Distance != 0)
			{
				_depth = FormulaUtil.EmuToPoints(shape.Distance);
				Dirty(ThreeDProperty.Depth);
			}

			if (shape.BlurRadius != 0)
			{
				_z = FormulaUtil.EmuToPoints(shape.BlurRadius);
				Dirty(ThreeDProperty.Z);
			}
		}

		private OOModels.ShapeEffectOptions Create31Shape(bool inplace = true)
		{
			OOModels.ShapeEffectOptions ret = null;
			if (_cachedModel != null && _cachedModel.Fill != null)
			{
				ret = inplace ? _cachedModel.Fill : _cachedModel.Fill.DeepClone();
			}
			else
			{
				ret = new OOModels.ShapeEffectOptions();
			}
			// Uses the getters, so a hidden format writes 0 for both values.
			ret.Distance = FormulaUtil.PointsToEmu(Depth);
			ret.BlurRadius = FormulaUtil.PointsToEmu(Z);
			return ret;
		}

		private OOModels.ChartLabelOptions CreateLightRigThreeD()
		{
			return new OOModels.ChartLabelOptions()
			{
				Label = AutoShapeGeometryMap.ToModelLightRig(LightRigType.LightRigThreePoint),
				Marker = AutoShapeGeometryMap.ToModelLightDirection(LightingDirection.LightingTopLeft),
			};
		}

		private void ApplyCamera(OOModels.ChartDisplayOptions cam)
		{
			if (cam == null)
			{
				return;
			}
			CameraPreset = AutoShapeGeometryMap.ToPresetCamera(cam.ErrorBars);
			if (cam.LabelFormat != null)
			{
				SetRotation(cam.LabelFormat);
			}
		}
		
		private OOModels.ChartDisplayOptions CreateCameraThreeD(bool inplace = true)
		{
			// Shapes, groups and pictures always get a newly built camera. Other kinds, such as
			// charts, only pass on the camera already in the cached model, or return null.
			if (_shape.Kind == ShapeKind.Shape || _shape.Kind == ShapeKind.GroupShape || _shape.Kind == ShapeKind.Picture)
			{
				return new OOModels.ChartDisplayOptions()
				{
					ErrorBars = AutoShapeGeometryMap.ToCameraPreset(CameraPreset),
					LabelFormat = Create321Rotation(),
				};
			}
			if (_cachedModel != null && _cachedModel.Geometry != null && _cachedModel.Geometry.Display != null)
			{
				return inplace ? _cachedModel.Geometry.Display : _cachedModel.Geometry.Display.DeepClone();
			}
			return null;
		}

		private void SetRotation(OOModels.IntTriple sphereCoOrd) 
		{
			if (sphereCoOrd == null)
			{
				return;
			}

			// The model stores degrees times 60000: 1800000 in Secondary becomes a RotationX of
			// 30.
			RotationX = sphereCoOrd.Secondary / 60000d;
			RotationY = sphereCoOrd.Primary / 60000d;
			RotationZ = sphereCoOrd.Tertiary / 60000d;
		}

		private OOModels.IntTriple Create321Rotation()
		{
			// All three at 0 means the rotation element is left out entirely.
			if (RotationX == 0 && RotationY == 0 && RotationZ == 0)
			{
				return null;
			}
			OOModels.IntTriple ret = new OOModels.IntTriple();
			double lat = RotationX;
			double lon = RotationY;
			double rev = RotationZ;
			// The cast truncates, so 15.5 degrees becomes 930000 in Secondary, and any fraction
			// smaller than one 60000th of a degree is dropped.
			ret.Secondary = (int)(lat * 60000d);
			ret.Primary = (int)(lon * 60000d);
			ret.Tertiary = (int)(rev * 60000d);

			return ret;
		}

        #endregion
    }
}

using GrapeCity.Spreadsheet.Drawing.Internals;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Shape's API formats: each is the format object a shape range of this one shape gives
    /// (ShapeRangeImpl builds the same ones over several shapes).
    /// </summary>
    public partial class Shape : GrapeCity.Spreadsheet.Data.IBindings, GrapeCity.Spreadsheet.Data.IFormulaBindingOwner
    {
        // The shape's formula bindings by property name (any case), as BindableObject keeps them.
        private System.Collections.Generic.Dictionary<string, GrapeCity.Spreadsheet.Data.FormulaBinding> _bindings;

        private Shape[] AsArray()
        {
            return new[] { this };
        }

        /// <summary>
        /// Selects the shape on its sheet, replacing the selection or (replace false) adding to it.
        /// A shape already selected stays selected: the drawing's Select takes a second click
        /// without replace as a deselect.
        /// </summary>
        public void Select(bool replace = true)
        {
            var drawing = WorksheetDrawing;
            if (drawing != null && (replace || !Selected))
                drawing.Select(this, replace, false);
        }

        /// <summary>Takes the shape out of the selection (the drawing's Select without replace on a selected shape).</summary>
        public void Unselect()
        {
            var drawing = WorksheetDrawing;
            if (drawing != null && Selected)
                drawing.Select(this, false, false);
        }

        /// <summary>Gets the shape's fill.</summary>
        public IFillFormat Fill
        {
            get { return new FillFormatImpl(AsArray(), true); }
        }

        /// <summary>Gets the shape's line.</summary>
        public ILineFormat Line
        {
            get { return new LineFormatImpl(AsArray()); }
        }

        /// <summary>Gets the shape's glow.</summary>
        public IGlowFormat Glow
        {
            get { return new GlowFormatImpl(AsArray()); }
        }

        /// <summary>Gets the shape's shadow; notes have none.</summary>
        public virtual IShadowFormat Shadow
        {
            get { return new ShadowFormatImpl(AsArray()); }
        }

        /// <summary>Gets the shape's reflection.</summary>
        public IReflectionFormat Reflection
        {
            get { return new ReflectionFormatImpl(AsArray()); }
        }

        /// <summary>Gets the shape's soft edge.</summary>
        public ISoftEdgeFormat SoftEdge
        {
            get { return new SoftEdgeFormatImpl(AsArray()); }
        }

        /// <summary>Gets the shape's text frame.</summary>
        public ITextFrame TextFrame
        {
            get { return new TextFrameImpl(AsArray()); }
        }

        /// <summary>Steps the font sizes of the shape's text one entry up or down the font size table (as its text effect does).</summary>
        internal void IncreaseFontSize(bool increase)
        {
            new TextEffectFormatImpl(AsArray()).IncreaseFontSize(increase);
        }

        /// <summary>Gets the shape's text effect (WordArt) format.</summary>
        public ITextEffectFormat TextEffect
        {
            get { return new TextEffectFormatImpl(AsArray()); }
        }

        /// <summary>Gets the callout format of a callout, or null for other shapes.</summary>
        public ICalloutFormat Callout
        {
            get { return this is CalloutShape ? new CalloutFormatImpl(this) : null; }
        }

        /// <summary>Gets the connector format of a connector, or null for other shapes.</summary>
        public IConnectorFormat ConnectorFormat
        {
            get { return this is ConnectionShape connector ? new ConnectorFormatImpl(connector) : null; }
        }

        /// <summary>Gets the adjust values of the shape's geometry.</summary>
        public IArray<double> Adjustments
        {
            get { return new ShapeAdjustmentsImpl(this); }
        }

        /// <summary>Gets the shape's 3-D format.</summary>
        public IThreeDFormat ThreeD
        {
            get { return this; }
        }

        /// <summary>Gets the points of a free-form shape; notes have none.</summary>
        public virtual IShapeNodes Nodes
        {
            get { return new GrapeCity.Spreadsheet.API.Drawing.ShapeNodes(this); }
        }

        /// <summary>Gets whether the shape is inside a group.</summary>
        public bool Child
        {
            get { return _parent is GroupShape; }
        }

        /// <summary>Gets the group that holds the shape, or null.</summary>
        public IGroupShape ParentGroup
        {
            get { return _parent as GroupShape; }
        }

        /// <summary>Gets the shapes of a group (none for other shapes).</summary>
        public IGroupShapes GroupItems
        {
            get { return this; }
        }

        /// <summary>Gets the shape's id in its drawing (cNvPr id).</summary>
        public int ID
        {
            get { return (int)_cNvPr._id; }
        }

        /// <summary>Gets or sets the shape's title (cNvPr title).</summary>
        public string Title
        {
            get { return _cNvPr._title; }
            set { _cNvPr._title = value; }
        }

        /// <summary>Gets or sets the shape's alternative text (cNvPr descr).</summary>
        public string AlternativeText
        {
            get { return _cNvPr._descr; }
            set { _cNvPr._descr = value; }
        }

        /// <summary>Gets the number of the shape's connection sites.</summary>
        public int ConnectionSiteCount
        {
            get { return ConnectionSites.Count; }
        }

        /// <summary>Gets the control format (a control shape's; the shape's own members otherwise).</summary>
        public IControlFormat ControlFormat
        {
            get { return this; }
        }
    }
}

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Shape's 3-D format: the shape properties' scene (camera, light rig) and 3-D properties
    /// (a:sp3d). Lengths are the stored pixels; rotations are the camera's latitude (X),
    /// longitude (Y) and revolution (Z) in degrees, as the PDF export reads them. Setting a value
    /// gives the shape properties, the scene and the 3-D properties of its own.
    /// </summary>
    public partial class Shape
    {
        private SceneCamera ReadCamera
        {
            get { return _shapeProperties?._scene3D?._camera ?? new SceneCamera(); }
        }

        private LightRig ReadLightRig
        {
            get { return _shapeProperties?._scene3D?._lightRig ?? new LightRig(); }
        }

        private Shape3D ReadShape3D
        {
            get { return _shapeProperties?._shape3D ?? new Shape3D(); }
        }

        private SceneCamera WriteCamera()
        {
            _shapeProperties = _shapeProperties.GetMutableSpPr();
            if (_shapeProperties._scene3D == null)
                _shapeProperties._scene3D = new Scene3D();
            NotifyUI();
            return _shapeProperties._scene3D._camera;
        }

        private Shape3D WriteShape3D()
        {
            _shapeProperties = _shapeProperties.GetMutableSpPr();
            if (_shapeProperties._shape3D == null)
                _shapeProperties._shape3D = new Shape3D();
            NotifyUI();
            return _shapeProperties._shape3D;
        }

        double IThreeDFormat.FieldOfView
        {
            get { return ReadCamera.FieldOfView; }
            set { WriteCamera().FieldOfView = value; }
        }

        double IThreeDFormat.RotationX
        {
            get { return ReadCamera.Rotation.Latitude; }
            set { var camera = WriteCamera(); var r = camera.Rotation; camera.Rotation = new Rotation(value, r.Longitude, r.Revolution); }
        }

        double IThreeDFormat.RotationY
        {
            get { return ReadCamera.Rotation.Longitude; }
            set { var camera = WriteCamera(); var r = camera.Rotation; camera.Rotation = new Rotation(r.Latitude, value, r.Revolution); }
        }

        double IThreeDFormat.RotationZ
        {
            get { return ReadCamera.Rotation.Revolution; }
            set { var camera = WriteCamera(); var r = camera.Rotation; camera.Rotation = new Rotation(r.Latitude, r.Longitude, value); }
        }

        double IThreeDFormat.Depth
        {
            get { return ReadShape3D._extrusionHeight; }
            set { WriteShape3D()._extrusionHeight = value; }
        }

        double IThreeDFormat.ContourWidth
        {
            get { return ReadShape3D._contourWidth; }
            set { WriteShape3D()._contourWidth = value; }
        }

        GrapeCity.Core.SchemeColor IThreeDFormat.ExtrusionColor
        {
            get { return ReadShape3D._extrusionColor._color; }
        }

        GrapeCity.Core.SchemeColor IThreeDFormat.ContourColor
        {
            get { return ReadShape3D._contourColor._color; }
        }

        LightRigType IThreeDFormat.PresetLighting
        {
            get { return ReadLightRig.Rig; }
        }

        LightRigDirection IThreeDFormat.PresetLightingDirection
        {
            get { return ReadLightRig.Direction; }
        }

        GrapeCity.Drawing.PresetCamera IThreeDFormat.PresetCamera
        {
            get { return ReadCamera.Preset; }
        }

        double IThreeDFormat.Z
        {
            get { return ReadShape3D._z; }
        }

        Point3D IThreeDFormat.CameraPosition
        {
            get { return ReadCamera._position; }
        }

        double IThreeDFormat.CameraWidth
        {
            get { return ReadCamera._width; }
        }

        PresetMaterial IThreeDFormat.PresetMaterial
        {
            get { return ReadShape3D._prstMaterial; }
        }

        /// <summary>
        /// Gets whether the shape can be grouped again into the group it was ungrouped from
        /// (ShapeRangeImpl.Regroup's test: a former group, and not in a group now).
        /// </summary>
        public bool Regroupable
        {
            get { return _oldParent is GroupShape && !(_parent is GroupShape); }
        }

        IShape IShapeBase.Parent
        {
            get { return Parent as IShape; }
        }

        /// <summary>Deletes the shape (as a shape range's Delete does for each of its shapes).</summary>
        public void Delete()
        {
            Delete(true, true, true, true);
        }

        /// <summary>
        /// A deletion the user asked for (paste undone, shapes deleted by a command). A plain shape
        /// is deleted as Delete does; clearCommand is for a form control, whose deletion may write
        /// its linked cell (ControlShape).
        /// </summary>
        internal virtual void DeleteByUser(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true, bool clearCommand = true)
        {
            Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);
        }

        /// <summary>Moves the shape right (or left, when negative) by increment.</summary>
        public void IncrementLeft(int increment)
        {
            MoveByIncrement(increment, 0d);
        }

        /// <summary>Moves the shape down (or up, when negative) by increment.</summary>
        public void IncrementTop(int increment)
        {
            MoveByIncrement(0d, increment);
        }

        /// <summary>
        /// Moves the shape through its drawing and lays out its connectors again, as
        /// ShapeRangeImpl.DistributeInternal moves each shape.
        /// </summary>
        private void MoveByIncrement(double horizontal, double vertical)
        {
            var drawing = WorksheetDrawing;
            if (drawing == null)
                return;
            NotifyUI(false, true, true);
            drawing.MoveBy(this, horizontal, vertical, false, false);
            AutoLayoutConnectors(false, true, false);
            NotifyUI(true, true, true);
        }

        /// <summary>Turns the shape by increment degrees.</summary>
        public void IncrementRotation(double increment)
        {
            NotifyUI(false, true, true);
            Rotation += increment;
            NotifyUI(true, true, true);
        }

        /// <summary>Gets the picture format of a picture, or null for other shapes.</summary>
        public IPictureFormat PictureFormat
        {
            get { return this is Picture picture ? new PictureFormatImpl(new[] { picture }) : null; }
        }

        /// <summary>Ungroups the shape when it stands for a group (see ShapeRangeImpl.Ungroup).</summary>
        public IShapeRange Ungroup(bool rtlReposition = false)
        {
            return new ShapeRangeImpl(WorksheetDrawing, 0, this).Ungroup(rtlReposition);
        }

        /// <summary>
        /// Gets the shape's place in the z-order of its drawing (or group), from 0 at the back (the
        /// one-based API views add 1).
        /// </summary>
        public int ZOrderPosition
        {
            get { return ZOrder; }
        }

        /// <summary>
        /// Gets the shape's formula bindings: a public property of the shape (Left, Width,
        /// AutoShapeType ...) takes the value of a formula in the shape's workbook.
        /// </summary>
        public GrapeCity.Spreadsheet.Data.IBindings Bindings
        {
            get { return this; }
        }

        /// <summary>
        /// Binds the property to the formula (a leading '=' is optional) as BindableObject does; a
        /// property already bound, an empty formula or a shape outside a workbook binds nothing.
        /// </summary>
        bool GrapeCity.Spreadsheet.Data.IBindings.Add(string propertyName, string formula, GrapeCity.Spreadsheet.Data.IValueConverter converter)
        {
            if (_bindings == null)
                _bindings = new System.Collections.Generic.Dictionary<string, GrapeCity.Spreadsheet.Data.FormulaBinding>(System.StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(formula) || _bindings.ContainsKey(propertyName))
                return false;
            if (formula[0] == '=')
            {
                if (formula.Length == 1)
                    return false;
                formula = formula.Substring(1);
            }
            var property = GetType().GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.IgnoreCase);
            if (property == null)
                return false;
            var workbook = AssociatedWorkbook;
            var binding = new GrapeCity.Spreadsheet.Data.FormulaBinding(this, property, converter, workbook, formula);
            if (binding._workbook == null)
                return false;
            _bindings.Add(propertyName, binding);
            binding.Refresh();
            var workbookSet = workbook._workbookSet;
            if (workbookSet._isUIManagerAttached)
                workbookSet._uiManager.ResumeInvalidate(true);
            return true;
        }

        void GrapeCity.Spreadsheet.Data.IBindings.Remove(string propertyName)
        {
            GrapeCity.Spreadsheet.Data.FormulaBinding binding;
            if (_bindings == null || !_bindings.TryGetValue(propertyName, out binding))
                return;
            _bindings.Remove(propertyName);
            binding.DeleteInternal(false);
            var workbookSet = binding._workbook._workbookSet;
            if (workbookSet._isUIManagerAttached)
                workbookSet._uiManager.ResumeInvalidate(true);
        }

        void GrapeCity.Spreadsheet.Data.IFormulaBindingOwner.Detach(GrapeCity.Spreadsheet.Data.FormulaBinding source)
        {
            _bindings?.Remove(source.PropertyInfo.Name);
        }

        /// <summary>Gets the cell under the shape's top left corner.</summary>
        public IRange TopLeftCell
        {
            get
            {
                var worksheet = WorksheetDrawing?.Worksheet;
                if (worksheet == null)
                    return null;
                var point = StartAnchorPoint;
                return new GrapeCity.Spreadsheet.API.Range(worksheet, point.Row, point.Column);
            }
        }

        /// <summary>Gets the cell under the shape's bottom right corner.</summary>
        public IRange BottomRightCell
        {
            get
            {
                var worksheet = WorksheetDrawing?.Worksheet;
                if (worksheet == null)
                    return null;
                var point = EndAnchorPoint;
                return new GrapeCity.Spreadsheet.API.Range(worksheet, point.Row, point.Column);
            }
        }

        /// <summary>
        /// A shape that is not a form control answers IControlFormat with the neutral values a
        /// shape range gives (ShapeRangeImpl); ControlShape implements it over its control.
        /// </summary>
        void IControlFormat.AddItem(string text, int index)
        {
            return;
        }

        string[] IControlFormat.List(string[] entries)
        {
            return null;
        }

        string IControlFormat.List(int index, string entry)
        {
            return null;
        }

        void IControlFormat.RemoveAllItems()
        {
            return;
        }

        void IControlFormat.RemoveItem(int index, int count)
        {
            return;
        }

        int IControlFormat.DropDownLines
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        bool IControlFormat.Enabled
        {
            get { return false; }
            set
            {
                return;
            }
        }

        int IControlFormat.LargeChange
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        int IControlFormat.SmallChange
        {
            get { return 0; }
            set
            {
                return;
            }
        }

        string IControlFormat.LinkedCell
        {
            get { return null; }
            set
            {
                return;
            }
        }

        int IControlFormat.ListCount
        {
            get { return 0; }
        }

        string IControlFormat.ListFillRange
        {
            get { return null; }
            set
            {
                return;
            }
        }

        int IControlFormat.ListIndex
        {
            // -1 reports that no item is selected.
            get { return -1; }
            set
            {
                return;
            }
        }

        bool IControlFormat.LockedText
        {
            get { return false; }
            set
            {
                return;
            }
        }

        int IControlFormat.Max
        {
            get { return int.MaxValue; }
            set
            {
                return;
            }
        }

        int IControlFormat.Min
        {
            get { return int.MinValue; }
            set
            {
                return;
            }
        }

        SelectionMode IControlFormat.MultiSelect
        {
            get { return SelectionMode.None; }
            set
            {
                return;
            }
        }

        int IControlFormat.Value
        {
            get { return 0; }
            set
            {
                return;
            }
        }
        /// <summary>
        /// Moves the shape in the z-order among its siblings (a group's children, else the
        /// drawing's objects): to the front or back, or one step forward or backward.
        /// </summary>
        void IShapeBase.ZOrder(ZOrderCommand zOrderCmd)
        {
            Shape group = _parent as Shape;
            var drawing = WorksheetDrawing;
            if (group == null && drawing == null)
                return;
            int count = group != null ? group._childShapes._size : drawing._shapes._size;
            int from = ZOrder;
            int to;
            switch (zOrderCmd)
            {
                case ZOrderCommand.BringToFront: to = count - 1; break;
                case ZOrderCommand.SendToBack: to = 0; break;
                case ZOrderCommand.BringForward: to = System.Math.Min(from + 1, count - 1); break;
                default: to = System.Math.Max(from - 1, 0); break;
            }
            if (to == from)
                return;
            if (group != null)
            {
                group._childShapes.RemoveAt(from);
                for (int i = from, n = group._childShapes._size; i < n; i++)
                    group._childShapes._innerArray[i].SetZOrderDirect(i);
                group.InsertChild(this, to, false);
            }
            else
            {
                drawing.Remove(this, false);
                drawing.Add(this, to, false);
            }
            NotifyUI(false, true, true);
        }

        /// <summary>
        /// Lays the connectors out again between the nearest connection sites of the shapes they
        /// join: a connector itself, any other shape the connectors attached to it.
        /// </summary>
        public virtual void RerouteConnections()
        {
            if (this is ConnectionShape connector)
            {
                connector.SnapToNearestSites();
                connector.AutoLayout();
                connector.NotifyUI();
                return;
            }
            for (int i = 0, n = _connectors._size; i < n; i++)
                _connectors._innerArray[i].RerouteConnections();
        }

        /// <summary>Attaches the ends to the nearest sites of the shapes joined; only a connector has ends to move.</summary>
        private protected virtual void SnapToNearestSites()
        {
        }

        /// <summary>
        /// The paragraph's format over the document's, then over the shape's default font (its
        /// style's theme font, else the workbook's), the font AutoSizeText measures with.
        /// </summary>
        internal GrapeCity.Drawing.TextFormat GetCompositeTextFormat(GrapeCity.Drawing.TextFormat format, GrapeCity.Drawing.TextDocument document, Workbook workbook)
        {
            return GrapeCity.Drawing.TextFormat.Merge(GrapeCity.Drawing.TextFormat.Merge(format, document?.documentFormat),
                ShapeProperties.GetDefaultFont(workbook, _shapeProperties));
        }
    }
}

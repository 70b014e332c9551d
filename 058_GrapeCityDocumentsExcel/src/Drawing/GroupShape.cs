/*
 * Represents a drawing group that holds child shapes and converts between them and a GroupedShape
 * model. Loading goes through Apply or ApplyModelExtras: the model is kept in groupModel, the
 * margin and shape data are applied to the group, and then LoadChildren builds one shape per child
 * model, links it to this group and applies its model, recursing into nested groups. Saving goes
 * the other way through Create or CreateModelExtras, either reusing the stored model or cloning
 * it. Layout and range-adjustment calls run on the group first and then on each child, and offset
 * changes rescale the children in proportion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class GroupShape : ShapeBase
	{
		/// <summary>
		/// Created on first read of GroupItems, so a group with no children still returns an empty
		/// collection.
		/// </summary>
		private ShapeCollection groupItems;

		/// <summary>
		/// Model last applied or loaded, or null for a group built in code; the Create methods edit
		/// it in place when reuse is true and clone it otherwise.
		/// </summary>
		private GroupedShape groupModel;

		public override ShapeCollection GroupItems
		{
			get
			{
				if (this.groupItems == null)
				{
					this.groupItems = new ShapeCollection();
				}
				return this.groupItems;
			}
		}

		public override ShapeKind Kind
		{
			get
			{
				return ShapeKind.GroupShape;
			}
		}

		public override ShapeType Type
		{
			get
			{
				return ShapeType.Group;
			}
		}

		public override IExtendedPictureFormat PictureFormat
		{
			get
			{
				return ((FillFormat)Fill).PictureFill;
			}
		}

		/// <summary>
		/// Exposes the stored model; children read its RootNode extents in ApplyTransform to scale
		/// themselves into this group.
		/// </summary>
		public GroupedShape IsFullSheet
		{
			get
			{
				return this.groupModel;
			}
		}

		/// <summary>
		/// Adds 1 per direct child, adds a nested group's own count before that child's 1, and
		/// finally adds 1 for this group. For example, a group with two plain shapes and a nested
		/// group holding one shape yields 6: 1 + 1, then 2 + 1 for the nested group, then 1 for
		/// itself.
		/// </summary>
		public int IsGrouped
		{
			get
			{
				int num = 0;
				foreach (ShapeBase item in GroupItems.Children)
				{
					if (item is GroupShape)
					{
						num += ((GroupShape)item).IsGrouped;
					}
					num++;
				}
				num++;
				return num;
			}
		}

		public GroupShape(DrawingContext sheet) : base(sheet)
		{
		}

		public GroupShape(DrawingContext sheet, string name, double left, double top, double width, double height) : base(sheet, name, left, top, width, height)
		{
			// Zero width or height is accepted; only negative sizes are rejected.
			if (width < 0.0 || height < 0.0)
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionShapeSize2);
			}
		}

		public override void Apply(AnchoredShape model, WorkbookContext3 context)
		{
			base.Apply(model, context);
			// The base applies the anchor, and then the group-specific part of the same model is
			// applied from model.Group.
			this.ApplyModelExtras(model.Group, context);
		}

		public override AnchoredShape Create(WorkbookContext3 context, bool reuse = true)
		{
			AnchoredShape model = base.Create(context, reuse);
			model.Group = this.CreateModelExtras(context, reuse) as GroupedShape;
			return model;
		}

		/// <summary>
		/// Each child writes only its own shape-level model through CreateModelExtras, and a nested
		/// group recurses through the same path.
		/// </summary>
		private List<ShapeBase3> CreateChildModels(ShapeCollection items, WorkbookContext3 context, bool reuse = true)
		{
			List<ShapeBase3> list = new List<ShapeBase3>();
			foreach (ShapeBase item in items)
			{
				list.Add(item.CreateModelExtras(context, reuse));
			}
			return list;
		}

		/// <summary>
		/// Picks the shape class from the runtime type of each child model, testing in the order
		/// shown. A geometry model counts as a chart only when IsChartGeometry finds a series
		/// binding. A ShapeGroup2 whose reference formula resolves through the workbook becomes a
		/// GroupModel, and one without that reference chain becomes a GraphicFrameShape. Models
		/// that match no branch, or whose formula is empty or does not resolve, are skipped.
		/// </summary>
		private void LoadChildren(List<ShapeBase3> models, WorkbookContext3 context)
		{
			foreach (ShapeBase3 item in models)
			{
				ShapeBase shape = null;
				if (item is ShapeDefinition)
				{
					shape = new AutoShape2(Sheet);
				}
				else if (item is GroupedShape)
				{
					shape = new GroupShape(Sheet);
				}
				else if (item is ShapeGeometry && IsChartGeometry(item as ShapeGeometry))
				{
					shape = new ChartShape(Sheet);
				}
				else if (item is ShapeConnector)
				{
					shape = new ConnectorShape(Sheet);
				}
				else if (item is ShapeChart)
				{
					shape = PictureShape.Create(Sheet);
				}
				else if (item is ShapeGroup2)
				{
					ShapeGroup2 group = item as ShapeGroup2;
					if (group != null && group.Reference != null && group.Reference.Geometry != null && group.Reference.Geometry.Content != null && group.Reference.Geometry.Content.Series != null && group.Reference.Geometry.Content.Series.Reference != null)
					{
						string reference = group.Reference.Geometry.Content.Series.Reference.Formula;
						if (!string.IsNullOrEmpty(reference))
						{
							AutoShapeKind source = this.OwnerWorksheet.Workbook.aoy(reference);
							if (source != null)
							{
								shape = new GroupModel(this.OwnerWorksheet, source, 0.0, 0.0, 0.0, 0.0);
							}
						}
					}
					else
					{
						shape = new GraphicFrameShape(Sheet);
					}
				}
				if (shape != null)
				{
					if (shape is AutoShape2)
					{
						((AutoShape2)shape).ApplyFormulaText(item);
					}
					// ParentGroup must be set before ApplyModelExtras, because the child's
					// ApplyTransform reads this group's size and stored model to compute its scale
					// and position.
					shape.ParentGroup = this;
					shape.ApplyModelExtras(item, context);
					GroupItems.Add(shape, this);
				}
			}
		}

		/// <summary>
		/// Clears every fill slot and then fills exactly one, chosen by the runtime type of the
		/// created fill model. A ChartDataPoint fill leaves all slots null, and any other unmatched
		/// type writes an empty ChartPlotArea, which ApplyShapeData reads back as no fill.
		/// </summary>
		private ShapeData2 CreateShapeData(WorkbookContext3 context, bool reuse = true)
		{
			ShapeData2 data = null;
			if (this.groupModel != null && this.groupModel.ShapeData != null)
			{
				data = (reuse ? this.groupModel.ShapeData : this.groupModel.ShapeData.Clone());
			}
			else
			{
				data = new ShapeData2();
			}
			data.RootNode = this.CreateTransform(reuse);
			data.Frame = null;
			data.Outline = null;
			data.LockFlags = null;
			data.Effects = null;
			data.Shadow = null;
			data.Geometry = null;
			if (this.FillFormat != null)
			{
				ChartElement2 fill = this.FillFormat.Create(context, reuse);
				if (fill is ChartFloor)
				{
					data.Frame = (ChartFloor)fill;
				}
				else if (fill is ChartAxisLink)
				{
					data.Outline = (ChartAxisLink)fill;
				}
				else if (fill is ChartDataSeries)
				{
					data.LockFlags = (ChartDataSeries)fill;
				}
				else if (!(fill is ChartDataPoint))
				{
					if (fill is ChartPlotArea)
					{
						data.Geometry = (ChartPlotArea)fill;
					}
					else
					{
						data.Geometry = new ChartPlotArea();
					}
				}
			}
			data.TextBody = CreateEffects(context, reuse);
			// The 3D block is written only while 3D formatting is visible.
			if (this.ThreeDFormat.Visible)
			{
				DrawingRefs refs = this.ThreeDFormat.Create(context, reuse);
				data.Color = refs.Geometry;
			}
			return data;
		}

		/// <summary>
		/// Reads the transform first, then the first non-null fill slot in the order shown, then
		/// rotation, 3D and effects.
		/// </summary>
		private void ApplyShapeData(ShapeData2 data, WorkbookContext3 context)
		{
			this.ApplyTransform(data.RootNode);
			((IHierarchyNode<FillNode>)this.FillFormat).Parent = this.Style.FillFormat;
			if (data.Frame != null)
			{
				this.FillFormat.Apply(data.Frame, context);
			}
			else if (data.Shadow != null)
			{
				this.FillFormat.Apply(data.Shadow, context);
			}
			else if (data.Outline != null)
			{
				this.FillFormat.Apply(data.Outline, context);
			}
			else if (data.LockFlags != null)
			{
				this.FillFormat.Apply(data.LockFlags, context);
			}
			else if (data.Effects != null)
			{
				this.FillFormat.Apply(data.Effects, context);
			}
			else if (data.Geometry != null)
			{
				this.FillFormat.Color.ColorType = SolidColorType.None;
			}
			// Rotation is stored in 60000ths of a degree, so a stored value of 5400000 gives 90.
			Rotation = ((double)data.RootNode.Weight / 60000.0);
			this.ApplyThreeD(data, context);
			this.ApplyEffects(data.TextBody, context);
		}

		private ShapeMargin CreateMargin(bool reuse = true)
		{
			ShapeMargin margin = null;
			if (this.groupModel != null && this.groupModel.Margin != null)
			{
				margin = (reuse ? this.groupModel.Margin : this.groupModel.Margin.Clone());
			}
			else
			{
				margin = new ShapeMargin();
			}
			ImageOptions options = null;
			if (this.groupModel != null && this.groupModel.Margin != null && this.groupModel.Margin.Margin != null)
			{
				options = (reuse ? this.groupModel.Margin.Margin : this.groupModel.Margin.Margin.DeepClone());
			}
			else
			{
				options = new ImageOptions();
			}
			margin.Margin = this.WriteNonVisualProperties(options);
			if (this.groupModel != null && this.groupModel.Margin != null && this.groupModel.Margin.MarginData != null)
			{
				margin.MarginData = (reuse ? this.groupModel.Margin.MarginData : this.groupModel.Margin.MarginData.DeepClone());
			}
			else
			{
				margin.MarginData = new ChartLegendOptions();
			}
			return margin;
		}

		/// <summary>
		/// Sets CustomData from the flags only when it has not been set yet: AllCaps gives the
		/// integer 0, otherwise boxed true.
		/// </summary>
		private void ApplyMargin(ShapeMargin margin)
		{
			this.ApplyNonVisualProperties(margin.Margin);
			if (this.CustomData == null && margin != null && margin.MarginData != null && margin.MarginData.Flags != null)
			{
				this.CustomData = (margin.MarginData.Flags.AllCaps ? 0 : (object)true);
			}
		}

		/// <summary>
		/// Child coordinates are mapped into sheet points through the parent group's child space.
		/// ScaleX is the parent's width converted to EMU divided by the parent's child extent
		/// width: with a parent 200 units wide and a child extent of 100, ScaleX is 2, and a child
		/// offset 10 units to the right of the child origin lands 20 units to the right of the
		/// parent's Left. For a quarter turn, width and height swap their scales, and the position
		/// is moved from the stored unrotated box to the rotated one.
		/// </summary>
		private void ApplyTransform(LineEndPair transform)
		{
			if (transform != null)
			{
				this.RotationAngle = (double)transform.Weight / 60000.0;
				this.FlipHorizontal = transform.StartEnabled;
				this.FlipVertical = transform.EndEnabled;
				if (this.Parent != null)
				{
					this.ScaleX = (double)FormulaUtil.PointsToEmu(this.ParentGroup.Width) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.Low;
					this.ScaleY = (double)FormulaUtil.PointsToEmu(this.ParentGroup.Height) / (double)this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndTail.High;
					if (!this.IsQuarterTurn(this.Rotation))
					{
						if (transform.StartHead != null)
						{
							base.Left = FormulaUtil.EmuToPoints((long)((double)(long)((double)(transform.StartHead.Low - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * this.ScaleX))) + this.ParentGroup.Left;
							base.Top = FormulaUtil.EmuToPoints((long)((double)(long)((double)(transform.StartHead.High - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * this.ScaleY))) + this.ParentGroup.Top;
						}
						if (transform.StartTail != null)
						{
							base.Width = FormulaUtil.EmuToPoints((long)((double)(long)((double)transform.StartTail.Low * this.ScaleX)));
							base.Height = FormulaUtil.EmuToPoints((long)((double)(long)((double)transform.StartTail.High * this.ScaleY)));
						}
					}
					else
					{
						base.Width = FormulaUtil.EmuToPoints((long)((double)(long)((double)transform.StartTail.Low * this.ScaleY)));
						base.Height = FormulaUtil.EmuToPoints((long)((double)(long)((double)transform.StartTail.High * this.ScaleX)));
						double num = FormulaUtil.EmuToPoints(Convert.ToInt64((((double)transform.StartHead.Low - ((double)transform.StartTail.High - (double)transform.StartTail.Low) / 2.0) - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.Low) * this.ScaleX)) + this.ParentGroup.Left;
						double num2 = FormulaUtil.EmuToPoints(Convert.ToInt64((((double)transform.StartHead.High + ((double)transform.StartTail.High - (double)transform.StartTail.Low) / 2.0) - this.ParentGroup.IsFullSheet.ShapeData.RootNode.EndHead.High) * this.ScaleY)) + this.ParentGroup.Top;
						base.Left = num + (base.Height - base.Width) / 2.0;
						base.Top = num2 - (base.Height - base.Width) / 2.0;
					}
				}
			}
		}

		/// <summary>
		/// The child offset and extent (EndHead and EndTail) are set equal to the group's own
		/// position and size, so a group saved here has a scale of 1 between its frame and its
		/// children when it is loaded again.
		/// </summary>
		private LineEndPair CreateTransform(bool reuse = true)
		{
			LineEndPair transform = null;
			if (this.groupModel != null && this.groupModel.ShapeData != null && this.groupModel.ShapeData.RootNode != null)
			{
				transform = (reuse ? this.groupModel.ShapeData.RootNode : this.groupModel.ShapeData.RootNode.Clone());
			}
			else
			{
				transform = new LineEndPair();
			}
			transform.Weight = (int)(this.Rotation * 60000.0);
			transform.StartHead = this.CreatePositionModel(base.Left, base.Top);
			transform.StartTail = this.CreateSizeModel(base.Width, base.Height);
			transform.EndHead = transform.StartHead;
			transform.EndTail = transform.StartTail;
			return transform;
		}

		internal override void ApplyModelExtras(ShapeBase3 model, WorkbookContext3 context)
		{
			if (model != null)
			{
				// groupModel must be stored before the children load, because each child reads it
				// through IsFullSheet.
				this.groupModel = (model as GroupedShape);
				GroupedShape group = this.groupModel;
				this.ApplyMargin(group.Margin);
				this.ApplyShapeData(group.ShapeData, context);
				this.LoadChildren(group.Children, context);
			}
		}

		/// <summary>
		/// With reuse false, the whole subtree is written into clones, leaving this group's stored
		/// models untouched; CreateOnSheet relies on that.
		/// </summary>
		internal override ShapeBase3 CreateModelExtras(WorkbookContext3 context, bool reuse = true)
		{
			GroupedShape group = null;
			if (this.groupModel != null)
			{
				group = (reuse ? this.groupModel : this.groupModel.Clone());
			}
			else
			{
				group = new GroupedShape();
			}
			group.Margin = this.CreateMargin(reuse);
			group.ShapeData = this.CreateShapeData(context, reuse);
			group.Children = this.CreateChildModels(this.GroupItems, context, reuse);
			return group;
		}

		/// <summary>
		/// An explicit Color block takes priority. Otherwise the last fill model found in the
		/// extension items is used, and 3D is then marked invisible and dirty. Apply runs even when
		/// neither source is present.
		/// </summary>
		private void ApplyThreeD(ShapeData2 data, WorkbookContext3 context)
		{
			DrawingRefs refs = new DrawingRefs();
			if (data.Color != null)
			{
				refs.Geometry = data.Color;
			}
			else if (data.Extent != null && data.Extent.Items.Count != 0)
			{
				foreach (OoModelBase item in data.Extent.Items)
				{
					if (item is OoFillModel)
					{
						refs.Geometry = ((OoFillModel)item).Fill;
					}
				}
				if (refs.Geometry != null)
				{
					this.ThreeDFormat.VisibleFlag = false;
					this.ThreeDFormat.Dirty(ThreeDProperty.Visible);
				}
			}
			this.ThreeDFormat.Apply(refs, context);
		}

		/// <summary>
		/// Only a geometry whose series has a binding is treated as a chart; this gates ChartShape
		/// creation in LoadChildren.
		/// </summary>
		private static bool IsChartGeometry(ShapeGeometry geometry)
		{
			return geometry.Content != null && geometry.Content.Series != null && geometry.Content.Series.Binding != null;
		}

		/// <summary>
		/// Returns an empty group; the offsets are ignored here, and content comes from applying a
		/// model afterwards.
		/// </summary>
		internal override ShapeBase CreateClone(DrawingContext sheet, int rowOffset = 0, int columnOffset = 0)
		{
			return new GroupShape(sheet);
		}

		/// <summary>
		/// Records the group's old bounds, lets the base move and resize it, and then scales each
		/// child in proportion. For example, with an old left of 0 and width of 100, a new left of
		/// 50 and width of 200, a child at left 20 with width 30 becomes width 60 at left 20 / 100
		/// * 200 + 50 = 90.
		/// </summary>
		internal override void ApplyModelOffset(AnchoredShape model, int rowOffset, int columnOffset)
		{
			double width = base.Width;
			double height = base.Height;
			double left = base.Left;
			double top = base.Top;
			base.ApplyModelOffset(model, rowOffset, columnOffset);
			foreach (ShapeBase groupItem in GroupItems)
			{
				double width2 = groupItem.Width;
				double height2 = groupItem.Height;
				double num = groupItem.Width / width;
				double num2 = groupItem.Height / height;
				groupItem.Width = num * base.Width;
				groupItem.Height = num2 * base.Height;
				double left2 = groupItem.Left;
				double top2 = groupItem.Top;
				groupItem.Left = (groupItem.Left - left) / width * base.Width + base.Left;
				groupItem.Top = (groupItem.Top - top) / height * base.Height + base.Top;
				// A nested group has already been moved, so its bounds from before this loop are
				// passed in for its own children to scale against.
				if (groupItem is GroupShape)
				{
					((GroupShape)groupItem).ScaleNestedChildren(groupItem.Model, rowOffset, columnOffset, left2, top2, width2, height2);
				}
			}
		}

		/// <summary>
		/// Like ApplyModelOffset, but the group's old position and size come from the caller,
		/// because the parent has already moved and resized this group before the call.
		/// </summary>
		internal void ScaleNestedChildren(AnchoredShape model, int rowOffset, int columnOffset, double oldLeft, double oldTop, double width, double height)
		{
			base.ApplyModelOffset(model, rowOffset, columnOffset);
			foreach (ShapeBase groupItem in GroupItems)
			{
				double oldWidth = groupItem.Width;
				double oldHeight = groupItem.Height;
				double num = groupItem.Width / width;
				double num2 = groupItem.Height / height;
				groupItem.Width = num * base.Width;
				groupItem.Height = num2 * base.Height;
				double left = groupItem.Left;
				double top = groupItem.Top;
				groupItem.Left = (groupItem.Left - oldLeft) / width * base.Width + base.Left;
				groupItem.Top = (groupItem.Top - oldTop) / height * base.Height + base.Top;
				if (groupItem is GroupShape)
				{
					((GroupShape)groupItem).ScaleNestedChildren(groupItem.Model, rowOffset, columnOffset, left, top, oldWidth, oldHeight);
				}
			}
		}

		internal override void RefreshPointsAndSize()
		{
			// Each of these forwarding overrides updates the group first and then each child, so
			// nested groups recurse.
			base.RefreshPointsAndSize();
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.RefreshPointsAndSize();
			}
		}

		internal override void UpdatePointsFromCells()
		{
			base.UpdatePointsFromCells();
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.UpdatePointsFromCells();
			}
		}

		internal override void UpdateSizeFromCells()
		{
			base.UpdateSizeFromCells();
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.UpdateSizeFromCells();
			}
		}

		internal override void UpdateToCells()
		{
			base.UpdateToCells();
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.UpdateToCells();
			}
		}

		internal override void AdjustForInsertedRange(CellRange4 range, bool isRow, Placement placement)
		{
			base.AdjustForInsertedRange(range, isRow, placement);
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.AdjustForInsertedRange(range, isRow, placement);
			}
		}

		internal override void AdjustForDeletedRange(CellRange4 range, bool isRow, Placement placement)
		{
			base.AdjustForDeletedRange(range, isRow, placement);
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.AdjustForDeletedRange(range, isRow, placement);
			}
		}

		internal override void AdjustForInsertedRanges(List<CellRange4> ranges, Placement placement)
		{
			base.AdjustForInsertedRanges(ranges, placement);
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.AdjustForInsertedRanges(ranges, placement);
			}
		}

		internal override void AdjustForDeletedRanges(List<CellRange4> ranges, Placement placement)
		{
			base.AdjustForDeletedRanges(ranges, placement);
			foreach (ShapeBase groupItem in GroupItems)
			{
				groupItem.AdjustForDeletedRanges(ranges, placement);
			}
		}

		protected override void ValidateUniqueName(string name)
		{
			if (!this.IsNameAvailable(name))
			{
				// Duplicates are checked with IsNameAvailable, and the message names the kind, the
				// name and the sheet.
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "group shape", name, Sheet.Name));
			}
		}

		/// <summary>
		/// Serializes this group with cloned models and applies the result to a fresh group on the
		/// target sheet, so the two do not share model objects.
		/// </summary>
		public override ShapeBase CreateOnSheet(DrawingContext sheet)
		{
			GroupShape copy = new GroupShape(sheet);
			AnchoredShape model = this.Create(this.OwnerWorksheet.Workbook, false);
			copy.Apply(model, sheet.Workbook);
			return copy;
		}

		internal override void OnCloned()
		{
			// A clone that keeps a name already on the sheet gets the next generated group name.
			ShapeCollection2 shapes = this.Sheet.Shapes;
			if (shapes != null && shapes.FindShapeByName(this.ShapeName) != null)
			{
				base.RenameShape(shapes.NextGroupName());
			}
		}

		public override void Delete(bool deleteItems = true)
		{
			if (this.Hyperlink != null)
			{
				this.Sheet.CellData2.Remove(this);
			}
			if (deleteItems)
			{
				GroupShape group = this;
				// Takes a snapshot of the children first, so the loop does not enumerate
				// GroupItems while child deletions run.
				List<ShapeBase> list = new List<ShapeBase>();
				foreach (ShapeBase groupItem in group.GroupItems)
				{
					list.Add(groupItem);
				}
				for (int i = 0; i < list.Count; i++)
				{
					list[i].Delete(true);
				}
			}
			// A group nested in another group is removed through its extension owner, and
			// OnDeleted runs only when that owner exists. A top-level group is removed from the
			// background pictures when its picture format has effects, and from the sheet's shapes
			// otherwise.
			if (base.IsGrouped)
			{
				if (base.Extension != null)
				{
					base.Extension.Extension.Remove(this);
					this.OnDeleted();
				}
			}
			else
			{
				if (this.PictureFormat != null && this.PictureFormat.HasPictureEffects)
				{
					this.Sheet.BackgroundPictures.RemoveShape(this);
				}
				else
				{
					this.Sheet.Shapes.RemoveShape(this);
				}
				this.OnDeleted();
			}
		}
	}
}

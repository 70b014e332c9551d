/*
 * Abstract base for worksheet form controls. It holds the owning collection, a drawing shape and a
 * binding context, and exposes the common control properties by reading and writing those objects.
 * Position and size go straight to the shape. Flags such as Enabled and Locked write a value into
 * the anchor data and a matching value into the VML client info. Import starts at
 * ImportProperties, which runs a fixed sequence of Import steps against a ControlImportContext and
 * records missing required values as errors instead of throwing. Subclasses supply the control
 * type, the builder and the create and copy operations.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
namespace GrapeCity.Documents.Excel.Forms
{
	internal abstract class BaseFormControl : IControl
	{
		/// <summary>
		/// Becomes null after Delete. Culture, Delete, ResolvedShape and the cell properties
		/// dereference it, while Parent and Name tolerate null.
		/// </summary>
		private FormControlCollection collection;

		private FormControlShape shape;

		private ShapeBinding binding;

		public abstract ControlBuilderBase CreateAdapter();

		public abstract FormControlType FormControlType { get; }

		public abstract BaseFormControl CreateAt(FormControlCollection target, double left, double top, int rowShift, int columnShift);

		public abstract BaseFormControl CreateCopy();

		public FormControlCollection Collection
		{
			get
			{
				return collection;
			}
			set
			{
				collection = value;
			}
		}

		/// <summary>
		/// Needs a live Collection whose worksheet's workbook is a Workbook; otherwise the cast or
		/// the member access fails.
		/// </summary>
		public InvariantFormats Culture => ((Workbook)Collection.Worksheet.Workbook).WorkbookModel.Culture;

		public FormControlShape Shape
		{
			get
			{
				return shape;
			}
			set
			{
				shape = value;
			}
		}

		public ShapeBinding Context
		{
			get
			{
				return binding;
			}
			set
			{
				binding = value;
			}
		}

		public object Parent => Collection?.Worksheet;

		public bool Enabled
		{
			get
			{
				// A null or 0 StartColumnOffset reads as enabled. Setting false stores 1 and sets
				// ClientInfo.Active to true; setting true clears the offset to null and sets
				// Active to false.
				return Context.ClientAnchor.Data.StartColumnOffset.GetValueOrDefault() == 0;
			}
			set
			{
				Context.ClientAnchor.Data.StartColumnOffset = ((!value) ? new int?(1) : null);
				Context.VmlShape.ClientInfo.Active = !value;
			}
		}

		/// <summary>
		/// This method is not virtual, so ImportProperties below always calls this empty version.
		/// The drop-down and group box declare their own ImportDefaults and call it after the base
		/// import.
		/// </summary>
		public void ImportDefaults(ControlImportContext context)
		{
		}

		public double Height
		{
			get
			{
				return Shape.Height;
			}
			set
			{
				// ValidateSize rejects NaN, infinity and negative values and accepts zero. The
				// same check applies to Left and Top, so negative coordinates throw.
				ValidateSize(value);
				Shape.Height = value;
			}
		}

		public double Left
		{
			get
			{
				return Shape.Left;
			}
			set
			{
				ValidateSize(value);
				Shape.Left = value;
			}
		}

		public bool Locked
		{
			get
			{
				// Any nonzero EndRowOffset reads as locked. The setter always stores 0 or 1, never
				// null, and mirrors the flag into ClientInfo.Visible.
				return Context.ClientAnchor.Data.EndRowOffset.GetValueOrDefault() != 0;
			}
			set
			{
				Context.ClientAnchor.Data.EndRowOffset = new int?(value ? 1 : 0);
				Context.VmlShape.ClientInfo.Visible = value;
			}
		}

		public void ImportLocked(ControlImportContext context)
		{
			// A missing Visibility or Visible value leaves Locked unchanged; only an explicit true
			// or false is applied.
			bool? arg = context.Model.Visibility?.Visible;
			if (arg.HasValue)
			{
				Locked = arg == true;
			}
		}

		public Placement Placement
		{
			get
			{
				return Shape.ObjectPlacement;
			}
			set
			{
				// A one-cell anchor is replaced in the binding by its two-cell form before the
				// placement is stored on the shape.
				AnchoredShape model = Context.ModelShape;
				if (model is OneCellAnchor)
				{
					model = (Context.ModelShape = ((OneCellAnchor)model).ToTwoCellAnchor());
				}
				Shape.ObjectPlacement = value;
			}
		}

		public void ImportPlacement(ControlImportContext context)
		{
			AnchoredShape model = context.Model;
			// FlagA and FlagB both true gives MoveAndSize, and FlagA true with FlagB false gives
			// Move. FlagA false gives FreeFloating whatever FlagB holds.
			bool moveWithCells = model.FlagA;
			bool sizeWithCells = model.FlagB;
			if (moveWithCells)
			{
				if (sizeWithCells)
				{
					Placement = Placement.MoveAndSize;
				}
				else
				{
					Placement = Placement.Move;
				}
			}
			else
			{
				Placement = Placement.FreeFloating;
			}
		}

		public bool PrintObject
		{
			get
			{
				// Backed by the shape's IsLocked2 value.
				return Shape.IsLocked2;
			}
			set
			{
				Shape.IsLocked2 = value;
			}
		}

		public void ImportPrintObject(ControlImportContext context)
		{
			bool? arg = context.Model.Visibility?.Printable;
			if (arg.HasValue)
			{
				PrintObject = arg == true;
			}
		}

		public double Top
		{
			get
			{
				return Shape.Top;
			}
			set
			{
				ValidateSize(value);
				Shape.Top = value;
			}
		}

		public bool Visible
		{
			get
			{
				return Context.VmlShape.Style.Visible;
			}
			set
			{
				Context.VmlShape.Style.Visible = value;
			}
		}

		public void ImportVisible(ControlImportContext context)
		{
			// IsLinked true sets Visible to false and IsLinked false sets it to true. A null
			// anywhere along the chain leaves Visible as it is.
			bool? arg = context.Model?.Definition?.TextBoxInfo?.TextBox?.IsLinked;
			if (arg.HasValue)
			{
				Visible = !(arg == true);
			}
		}

		public double Width
		{
			get
			{
				return Shape.Width;
			}
			set
			{
				ValidateSize(value);
				Shape.Width = value;
			}
		}

		public int ZOrder => Shape.ZOrderPosition;

		public IShapeRange ShapeRange
		{
			get
			{
				// Wraps the resolved shape in a new ShapeRange on each call, and returns null when
				// no shape resolves.
				IShape resolved = ResolvedShape;
				if (resolved != null)
				{
					return new ShapeRange(resolved);
				}
				return null;
			}
		}

		public IShape ResolvedShape
		{
			get
			{
				// Uses the shape's Extension when it is an IShape. Otherwise it looks the shape up
				// by name in the worksheet's Shapes, which needs Collection to be set.
				if (Shape != null)
				{
					if (Shape.Extension is IShape result)
					{
						return result;
					}
					return Collection.Worksheet.Shapes[Shape.Name];
				}
				return null;
			}
		}

		/// <summary>
		/// A 1 by 1 cell range built from the shape's AnchorRight and AnchorBottom values.
		/// </summary>
		public IRange BottomRightCell => new CellRange((Worksheet2)Collection.Worksheet, Shape.AnchorRight, Shape.AnchorBottom, 1, 1, false);

		public string Name
		{
			get
			{
				return Shape.Name;
			}
			set
			{
				// Null throws ArgumentNullException, and empty or whitespace throws
				// ArgumentException. A valid name is only applied through the collection, so a
				// deleted control ignores it.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				if (string.IsNullOrWhiteSpace(value))
				{
					throw new ArgumentException("Value can't be empty.");
				}
				Collection?.RenameControl(this, value);
			}
		}

		public void ImportName(ControlImportContext context)
		{
			// A missing caption is logged as a missing Name. An empty or whitespace caption
			// reaches the Name setter and throws.
			string name = context.Model?.Definition?.TextBoxInfo?.TextBox?.Caption;
			if (name != null)
			{
				Name = name;
			}
			else
			{
				context.AddMissingError("Name");
			}
		}

		/// <summary>
		/// A 1 by 1 cell range built from the shape's IsFullSheet and IsGrouped values.
		/// </summary>
		public IRange TopLeftCell => new CellRange((Worksheet2)Collection.Worksheet, Shape.IsFullSheet, Shape.IsGrouped, 1, 1, false);

		public bool BringToFront()
		{
			// Returns true only when the z position changed, so a control already at the front
			// returns false.
			IShape resolved = ResolvedShape;
			int zOrderPosition = resolved.ZOrderPosition;
			resolved.ZOrder(ZOrderType.BringToFront);
			return !(zOrderPosition == resolved.ZOrderPosition);
		}

		public void Delete()
		{
			// A second Delete finds Collection null and throws ObjectDisposedException.
			FormControlCollection owner = Collection;
			if (owner == null)
			{
				throw new ObjectDisposedException(Name);
			}
			owner.RemoveControl(this);
			FormControlShape current = Shape;
			if (current != null)
			{
				((Worksheet2)Collection.Worksheet).Core.Shapes.RemoveShape(current);
			}
			// Cleared last because removing the shape above still reads Collection.Worksheet.
			Collection = null;
		}

		public bool SendToBack()
		{
			IShape resolved = ResolvedShape;
			int zOrderPosition = resolved.ZOrderPosition;
			resolved.ZOrder(ZOrderType.SendToBack);
			return !(zOrderPosition == resolved.ZOrderPosition);
		}

		protected static void ValidateSize(double value)
		{
			if (double.IsNaN(value) || double.IsInfinity(value) || value < 0.0)
			{
				throw new ArgumentOutOfRangeException("value");
			}
		}

		/// <summary>
		/// 从JSON节点中读取值，存入此控件实例的属性中。
		/// </summary>
		/// <param name="context">要读取的控件的JSON节点。</param>
		public virtual void ImportProperties(ControlImportContext context)
		{
			// These calls bind to the non-virtual methods of this class, so same-named methods
			// declared in subclasses do not run here. The order is: locked, placement, print,
			// visible, name, anchor and then enabled.
			this.ImportDefaults(context);
			this.ImportLocked(context);
			this.ImportPlacement(context);
			this.ImportPrintObject(context);
			ImportVisible(context);
			ImportName(context);
			ImportAnchor(context);
			ImportEnabled(context);
		}

		private void ImportEnabled(ControlImportContext context)
		{
			// IsVisible true sets Enabled to false and false sets it to true; null leaves it
			// unchanged. Properties is dereferenced without a null check here.
			bool? enabled = context.Properties.IsVisible;
			if (enabled.HasValue)
			{
				Enabled = !(enabled == true);
			}
		}

		private void ImportAnchor(ControlImportContext context)
		{
			FormControlShape target = Shape;
			// Primary supplies the start point and Secondary the end point. In each, MajorUnit is
			// the row, MinorUnit the row offset, Minimum the column and Maximum the column offset.
			AxisScalePair anchor = context.Properties?.Scales;
			if (anchor == null)
			{
				// With no anchor data at all, the method returns before RefreshPointsAndSize.
				context.AddMissingError("AnchorInfo");
				return;
			}
			AxisScale start = anchor.Primary;
			if (start != null)
			{
				if (start.MajorUnit.HasValue)
				{
					// The cast truncates, so a MajorUnit of 3.7 gives row 3. Each missing part
					// logs its own error while the parts that are present are still applied.
					target.FromRowIndex = (int)start.MajorUnit.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.StartPoint.Row");
				}
				if (start.MinorUnit.HasValue)
				{
					target.FromRowOffset = start.MinorUnit.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.StartPoint.RowOffset");
				}
				if (start.Minimum.HasValue)
				{
					target.FromColumnIndex = (int)start.Minimum.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.StartPoint.Col");
				}
				if (start.Maximum.HasValue)
				{
					target.FromColumnOffset = start.Maximum.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.StartPoint.ColOffset");
				}
			}
			else
			{
				context.AddMissingError("AnchorInfo.StartPoint");
			}
			AxisScale end = anchor?.Secondary;
			if (end != null)
			{
				if (end.MajorUnit.HasValue)
				{
					target.ToRowIndex = (int)end.MajorUnit.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.EndPoint.Row");
				}
				if (end.MinorUnit.HasValue)
				{
					target.ToRowOffset = end.MinorUnit.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.EndPoint.RowOffset");
				}
				if (end.Minimum.HasValue)
				{
					target.ToColumnIndex = (int)end.Minimum.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.EndPoint.Col");
				}
				if (end.Maximum.HasValue)
				{
					target.ToColumnOffset = end.Maximum.Value;
				}
				else
				{
					context.AddMissingError("AnchorInfo.EndPoint.ColOffset");
				}
			}
			else
			{
				context.AddMissingError("AnchorInfo.EndPoint");
			}
			// Runs even when some parts were missing, recomputing from whatever values the shape
			// now holds.
			target.RefreshPointsAndSize();
		}

		protected static bool ParseBool(string value)
		{
			// Exactly "1" or "t", or "true" in any case, gives true. Anything else, including "T"
			// and null, gives false.
			if (!(value == "1") && !(value == "t"))
			{
				return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
			}
			return true;
		}
	}
}

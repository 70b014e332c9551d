/*
 * Keeps the live set of legacy form controls on one worksheet in step with the sheet's shape
 * container and shape collection. The constructor turns each stored ShapeBinding into a typed
 * control linked to its FormControlShape, then builds the option-button grouping. Every Add method
 * goes through AddControl, which picks a free z-order id and name suffix, builds or copies a
 * binding, and registers the control in the container, the sheet's shapes, the ordered list and
 * the case-insensitive name map. Rename, remove and import update these stores and the
 * FormGroupManager.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
	internal class FormControlCollection:IControlCollection, IReadOnlyList<IControl>, IReadOnlyCollection<IControl>, IEnumerable<IControl>, System.Collections.IEnumerable
	{
		/// <summary>
		/// A binding whose control name is already taken, ignoring case, is skipped, so the first
		/// one wins; the grouping is built only after all controls exist.
		/// </summary>
		public FormControlCollection(IWorksheet worksheet, IShapeContainer shapeContainer)
		{
			this.worksheet = worksheet;
			this.shapeContainer = shapeContainer;
			foreach (ShapeBinding binding in shapeContainer.ControlLinks)
			{
				BaseFormControl control = this.CreateControl(binding);
				if (!this.controlsByName.ContainsKey(control.Name))
				{
					this.controls.Add(control);
					this.controlsByName.Add(control.Name, control);
				}
			}
			this.InitializeLayout();
		}

		/// <summary>
		/// All group boxes are registered before any option button is placed; controls loaded here
		/// pass false where AddGroupBox and AddOptionButton pass true.
		/// </summary>
		private void InitializeLayout()
		{
			this.Layout = new FormGroupManager(this);
			foreach (GroupBoxControl groupBox in from x in this.controls
			where x is GroupBoxControl
			select x)
			{
				this.Layout.AddGroupBox(groupBox, false);
			}
			foreach (OptionButtonControl optionButton in from x in this.controls
			where x is OptionButtonControl
			select x)
			{
				this.Layout.PlaceButton(optionButton, false, false);
			}
			this.Layout.SyncSelectedCells();
			this.Layout.RefreshAllSelections();
		}

		/// <summary>
		/// Discards the grouping and rebuilds it from the current list.
		/// </summary>
		public void RefreshLayout()
		{
			this.Layout.Clear();
			this.InitializeLayout();
		}

		/// <summary>
		/// Kinds outside the nine cases throw. The shape is found by matching a form-control
		/// ShapeId to the binding's ClientAnchor.ItemValue, the value ApplyCopiedBinding writes;
		/// with no match, Shape is left unassigned here.
		/// </summary>
		private BaseFormControl CreateControl(ShapeBinding binding)
		{
			BaseFormControl control = null;
			switch (binding.ControlState.ControlType)
			{
			case LegacyControlKind.Button:
				control = new ButtonFormControl();
				break;
			case LegacyControlKind.Radio:
				control = new OptionButtonControl();
				break;
			case LegacyControlKind.GBox:
				control = new GroupBoxControl();
				break;
			case LegacyControlKind.Label:
				control = new LabelControl();
				break;
			case LegacyControlKind.Scroll:
				control = new ScrollBar2();
				break;
			case LegacyControlKind.Drop:
				control = new DropDownControl();
				break;
			case LegacyControlKind.CheckBox:
				control = new CheckBoxFormControl();
				break;
			case LegacyControlKind.Spin:
				control = new SpinnerControl();
				break;
			case LegacyControlKind.List:
				control = new ListBoxControl();
				break;
			}
			if (control == null)
			{
				throw new ArgumentException("Unknown ctrlProp.ObjectType : " + binding.ControlState.ControlType.ToString());
			}
			control.Context = binding;
			control.Collection = this;
			foreach (ShapeBase shape in ((Worksheet2)this.Worksheet).Core.Shapes)
			{
				if (shape.Type == ShapeType.FormControl && shape.ShapeId == binding.ClientAnchor.ItemValue)
				{
					control.Shape = (FormControlShape)shape;
					control.Shape.SyncBounds();
					break;
				}
			}
			return control;
		}

		/// <summary>
		/// Returns the first unused z-order, scanning up from (sheet index + 1) * 1024 + 1, so
		/// sheet 0 starts at 1025 and sheet 2 at 3073.
		/// </summary>
		private int NextShapeId()
		{
			ShapeCollection2 shapes = ((Worksheet2)this.Worksheet).Core.Shapes;
			for (int i = (this.Worksheet.Index + 1) * 1024 + 1; i < 2147483646; i++)
			{
				if (shapes.FindShapeByZOrder(i) == null)
				{
					return i;
				}
			}
			throw new InvalidOperationException("Shape count exceeded the max count limit.");
		}

		/// <summary>
		/// Returns only the number: with three controls and prefix "Button" it tries "Button 4",
		/// "Button 5" and so on, returning e.g. "4" for the first name no shape uses.
		/// </summary>
		private string NextNameSuffix(string prefix)
		{
			ShapeCollection2 shapes = ((Worksheet2)this.Worksheet).Core.Shapes;
			for (int i = this.controls.Count + 1; i < 2147483646; i++)
			{
				if (shapes.FindShapeByName(prefix + " " + i.ToString()) == null)
				{
					return i.ToString(CultureInfo.InvariantCulture);
				}
			}
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// A template binding is cloned and its ids are rewritten; otherwise a new binding is built
		/// from the builder's four parts. Registration order is container, list, sheet shapes, then
		/// the name map, whose Add throws if the name is already present ignoring case.
		/// </summary>
		internal T AddControl<T>(double left, double top, double width, double height, ShapeBinding template = null) where T : BaseFormControl, new()
		{
			T created = Activator.CreateInstance<T>();
			created.Collection = this;
			BaseFormControl control = created;
			ControlBuilderBase builder = control.CreateAdapter();
			ShapeBounds bounds = new ShapeBounds
			{
				Height = height,
				Left = left,
				Top = top,
				Width = width,
				Name = this.NextNameSuffix(builder.DisplayName()),
				ZIndex = this.NextShapeId()
			};
			if (template != null)
			{
				ShapeBinding binding = template.Clone();
				FormControlCollection.ApplyCopiedBinding(builder, bounds, binding);
				control.Context = binding;
			}
			else
			{
				control.Context = new ShapeBinding(builder.BuildVmlShape(bounds), builder.BuildShapeModel(bounds), builder.BuildControlProperties(bounds), builder.BuildClientData(bounds));
			}
			this.shapeContainer.AddControl(control.Context);
			this.controls.Add(control);
			Worksheet2 sheet = (Worksheet2)this.Worksheet;
			FormControlShape shape = new FormControlShape((Worksheet3)sheet.Core, control.Context, bounds);
			sheet.Core.Shapes.AddShapeInstance(shape);
			control.Shape = shape;
			this.controlsByName.Add(control.Name, control);
			return created;
		}

		/// <summary>
		/// Points a cloned binding at the new id: for ZIndex 1025, suffix "4" and display name
		/// "Button", the VML id and first text model become "_x0000_s1025", ClientAnchor.ItemValue
		/// becomes 1025, and caption and tooltip become "Button 4". The copied VML name is cleared.
		/// </summary>
		private static void ApplyCopiedBinding(ControlBuilderBase builder, ShapeBounds bounds, ShapeBinding binding)
		{
			ImageOptions options = binding.ModelShape.Definition.TextBoxInfo.TextBox;
			options.Dpi = bounds.ZIndex;
			options.Caption = builder.DisplayName() + " " + bounds.Name;
			OoTextModel textModel = options.Color.Items.OfType<OoTextModel>().FirstOrDefault<OoTextModel>();
			string shapeId = "_x0000_s" + bounds.ZIndex.ToString();
			if (textModel != null)
			{
				textModel.Text = shapeId;
			}
			binding.ClientAnchor.ItemValue = bounds.ZIndex;
			binding.ClientAnchor.Tooltip = options.Caption;
			binding.VmlShape.Id = shapeId;
			binding.VmlShape.Name = null;
		}

		public IButton AddButton(double left, double top, double width, double height)
		{
			return this.AddControl<ButtonFormControl>(left, top, width, height, null);
		}

		public ICheckBox AddCheckBox(double left, double top, double width, double height)
		{
			return this.AddControl<CheckBoxFormControl>(left, top, width, height, null);
		}

		/// <summary>
		/// A control that is not a BaseFormControl casts to null and gives -1.
		/// </summary>
		public int IndexOf(IControl control)
		{
			return this.controls.IndexOf(control as BaseFormControl);
		}

		public IDropDown AddDropDown(double left, double top, double width, double height)
		{
			return this.AddControl<DropDownControl>(left, top, width, height, null);
		}

		/// <summary>
		/// The comparer ignores case, so a change of letter case alone returns here untouched. The
		/// new name must be free and the old one registered; the VML id takes the name with spaces
		/// as _x0020_, e.g. "Check Box 2" becomes "Check_x0020_Box_x0020_2".
		/// </summary>
		public void RenameControl(BaseFormControl control, string name)
		{
			if (this.controlsByName.Comparer.Equals(control.Name, name))
			{
				return;
			}
			if (this.controlsByName.ContainsKey(name))
			{
				throw new InvalidOperationException("The new name already exists.");
			}
			if (!this.controlsByName.Remove(control.Name))
			{
				throw new InvalidOperationException("The old name was not found.");
			}
			this.controlsByName[name] = control;
			control.Context.ModelShape.Definition.TextBoxInfo.TextBox.Caption = name;
			// Only the first rename saves the earlier id into Name.
			if (control.Context.VmlShape.Name == null)
			{
				control.Context.VmlShape.Name = control.Context.VmlShape.Id;
			}
			control.Context.VmlShape.Id = name.Replace(" ", "_x0020_");
			control.Context.ClientAnchor.Tooltip = name;
			control.Shape.Name = name;
		}

		/// <summary>
		/// Removes the control from the name map, the list, the shape container and the grouping,
		/// in that order.
		/// </summary>
		public void RemoveControl(BaseFormControl control)
		{
			this.controlsByName.Remove(control.Name);
			this.controls.Remove(control);
			this.shapeContainer.RemoveControl(control.Context);
			this.Layout.OnControlRemoved(control);
		}

		public IGroupBox AddGroupBox(double left, double top, double width, double height)
		{
			GroupBoxControl groupBox = this.AddControl<GroupBoxControl>(left, top, width, height, null);
			// New group boxes and option buttons join the layout at once rather than waiting for
			// RefreshLayout.
			this.Layout.AddGroupBox(groupBox, true);
			return groupBox;
		}

		public ILabel AddLabel(double left, double top, double width, double height)
		{
			return this.AddControl<LabelControl>(left, top, width, height, null);
		}

		public IListBox AddListBox(double left, double top, double width, double height)
		{
			return this.AddControl<ListBoxControl>(left, top, width, height, null);
		}

		public IOptionButton AddOptionButton(double left, double top, double width, double height)
		{
			OptionButtonControl optionButton = this.AddControl<OptionButtonControl>(left, top, width, height, null);
			this.Layout.PlaceButton(optionButton, true, false);
			return optionButton;
		}

		public IScrollBar AddScrollBar(double left, double top, double width, double height)
		{
			return this.AddControl<ScrollBar2>(left, top, width, height, null);
		}

		public ISpinner AddSpinner(double left, double top, double width, double height)
		{
			return this.AddControl<SpinnerControl>(left, top, width, height, null);
		}

		public IEnumerator<IControl> GetEnumerator()
		{
			return this.controls.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.controls.GetEnumerator();
		}

		/// <summary>
		/// Walks backward so indexes still to visit stay valid if Delete takes controls out of this
		/// list.
		/// </summary>
		public void Clear()
		{
			for (int i = this.Count - 1; i >= 0; i--)
			{
				this[i].Delete();
			}
		}

		/// <summary>
		/// Text01 is parsed as a LegacyControlKind name; an unknown one is logged and recorded in
		/// errors, and the input shape is returned unchanged. A known kind gets a new 100 by 100
		/// control at 0,0, whose properties are then imported.
		/// </summary>
		public AnchoredShape DeserializeControl(AnchoredShape shape, ChartOptions2 properties, List<JsonError> errors)
		{
			string typeName = properties.Layout.Text01;
			LegacyControlKind controlKind;
			if (!Enum.TryParse<LegacyControlKind>(typeName, out controlKind))
			{
				string message = "Control type '" + typeName + "' is of an unsupported type.";
				FormControlCollection.logger.LogWarning(message);
				errors.Add(new JsonErrorResult(message));
				return shape;
			}
			switch (controlKind)
			{
			case LegacyControlKind.Button:
				this.ImportControl(this.AddControl<ButtonFormControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.CheckBox:
				this.ImportControl(this.AddControl<CheckBoxFormControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.GBox:
				this.ImportControl(this.AddControl<GroupBoxControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.Label:
				this.ImportControl(this.AddControl<LabelControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.List:
				this.ImportControl(this.AddControl<ListBoxControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.Radio:
				this.ImportControl(this.AddControl<OptionButtonControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.Scroll:
				this.ImportControl(this.AddControl<ScrollBar2>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.Spin:
				this.ImportControl(this.AddControl<SpinnerControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			case LegacyControlKind.Drop:
				this.ImportControl(this.AddControl<DropDownControl>(0.0, 0.0, 100.0, 100.0, null), shape, properties, errors);
				break;
			default:
				throw new NotSupportedException("Internal error: Unhandled FormControlPrType " + ((int)controlKind).ToString());
			}
			// The last entry of the container's shape list is detached and returned instead of the
			// input shape; the control stays in this collection.
			IList<AnchoredShape> shapes = this.shapeContainer.Shapes;
			AnchoredShape result = shapes[shapes.Count - 1];
			shapes.RemoveAt(shapes.Count - 1);
			return result;
		}

		private void ImportControl(IControl control, AnchoredShape shape, ChartOptions2 properties, List<JsonError> errors)
		{
			((BaseFormControl)control).ImportProperties(new ControlImportContext(shape, properties, errors));
		}

		/// <summary>
		/// Only the list order changes, so enumeration and indexing see the button last.
		/// </summary>
		public void MoveToEnd(OptionButtonControl optionButton)
		{
			this.controls.Remove(optionButton);
			this.controls.Add(optionButton);
		}

		/// <summary>
		/// Case-insensitive; an unknown name gives null.
		/// </summary>
		public IControl this[string name]
		{
			get
			{
				BaseFormControl result;
				this.controlsByName.TryGetValue(name, out result);
				return result;
			}
		}

		public IControl this[int index]
		{
			get
			{
				return this.controls[index];
			}
		}

		public int Count
		{
			get
			{
				return this.controls.Count;
			}
		}

		public IWorksheet Worksheet
		{
			get
			{
				return this.worksheet;
			}
		}

		public FormGroupManager Layout
		{
			get
			{
				return this.layout;
			}
			private set
			{
				this.layout = value;
			}
		}

		private readonly List<BaseFormControl> controls = new List<BaseFormControl>();

		/// <summary>
		/// Holds the same controls as the list, keyed by name ignoring case.
		/// </summary>
		private readonly Dictionary<string, BaseFormControl> controlsByName = new Dictionary<string, BaseFormControl>(StringComparer.OrdinalIgnoreCase);

		private static readonly ILogger logger = LogHelper.GetLogger<FormControlCollection>();

		private readonly IShapeContainer shapeContainer;

		private readonly IWorksheet worksheet;

		private FormGroupManager layout;
	}
}

/*
 * Turns field-list entries dragged onto a report section into bound TextBox controls. OnDragEnter
 * reads the dropped list of field strings, makes a hidden placeholder TextBox and starts a move on
 * the container surface so its snapping machinery can be reused. OnDragOver turns pointer movement
 * into a snapped drop point and draws a preview rectangle and ruler highlight. OnDragDrop creates
 * one TextBox per entry inside a single designer transaction and selects them. A non-null
 * _fieldListDataObject marks an active drag, and Cleanup must run on leave or drop to undo what
 * OnDragEnter set up.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Behaviors
{
	/// <summary>
	/// Implements behavior for creation new item form drag & drop from fieldlist window
	/// </summary>
	internal sealed class DropFromFieldListBehavior : SectionBehaviorBase
	{
		#region Fields
		/// <summary>
		/// Prefix marking a parameter entry; it is stripped before the name is built.
		/// </summary>
		private const string PARAM = "param:";
		private const string DOT = ".";
		private const string COLON = ":";
		private const string HYPHEN = "-";
		private const string UNDERSCORE = "_";
		/// <summary>
		/// Set only between a drag enter that carries field-list data and the next leave or drop;
		/// while it is null the other handlers ignore events.
		/// </summary>
		private ArrayList _fieldListDataObject;
		/// <summary>
		/// Report-space point where the drag entered; every later delta is measured from it.
		/// </summary>
		private PointF _ptStart;
		/// <summary>
		/// Current drop position in report space, after any snapping adjustment.
		/// </summary>
		private PointF _ptEnd;

		private ARControl _fakeControl;
		private IDecorationLayer _decorationLayer;
		/// <summary>
		/// Size in report units of the placeholder and of each preview rectangle, fixed at 1 by 0.2
		/// on enter.
		/// </summary>
		private SizeF _size;
		#endregion

		#region .ctor
		public DropFromFieldListBehavior(SectionSurface surface)
			: base(surface)
		{
		}
		#endregion

		#region Event Handlers
		public override void OnDragEnter(BehaviorDragEventArgs e)
		{
			if (e.Handled)
				return;

			// Any other data format gives null here, so the behavior stays inactive for this drag.
			_fieldListDataObject = e.Data.GetData("{FCED4213-77BB-42ec-8358-0482CEDDA500}") as ArrayList;

			if (_fieldListDataObject != null)
			{
				var hostControl = HostControl;
				var sectionSurface = (SectionSurface)SurfaceItem;

				var incrementalSite = hostControl as IDecorationLayerSite;
				if (incrementalSite == null)
					throw new InvalidOperationException("Host control must implement IDecorationLayerSite");
				// The decoration layer is created per drag and removed again in Cleanup.
				_decorationLayer = incrementalSite.CreateDecorationLayer();

				_size = new SizeF(1, 0.2f);
				_ptStart = sectionSurface.LocalToReport(e.Location);
				_fakeControl = new TextBox { Visible = false, Bounds = new RectangleF(_ptStart, _size) };

				BehaviorsImpl.ShowRulersHighlight(sectionSurface, _fakeControl.Bounds);
				// The hidden placeholder is handed to BeginMove so that MoveControls in OnDragOver
				// can apply snapping to it.
				HostControl.ContainerSurface.BeginMove(new[] { sectionSurface.GetControlView(sectionSurface.GetControlItem(_fakeControl)) }, HitTestPoints.HitMove);

				e.Effect = DragDropEffects.Copy;
				e.Handled = true;
			}
		}

		public override void OnDragOver(BehaviorDragEventArgs drgevent)
		{
			if (_fieldListDataObject == null)
				return;

			var hostControl = HostControl;

			var sectionSurface = (SectionSurface)SurfaceItem;
			_ptEnd = sectionSurface.LocalToReport(drgevent.Location);

			// Delta from the entry point, e.g. entering at (1, 1) with the pointer now at (1.5,
			// 1.3) gives (0.5, 0.3); if snapping returns (0.5, 0.25), _ptEnd becomes (1.5, 1.25).
			var delta = new SizeF(_ptEnd.X - _ptStart.X, _ptEnd.Y - _ptStart.Y);
			// Holding Alt while dragging turns snapping off, as when moving controls.
			var options = (Control.ModifierKeys & Keys.Alt) == Keys.Alt ?
				MoveControlsOptions.NoSnap : MoveControlsOptions.None;
			var parentDelta = HostControl.ContainerSurface.MoveControls(delta, options);

			if (!delta.Equals(parentDelta))
				_ptEnd = _ptStart + parentDelta;

			var bounds = new RectangleF(_ptEnd, _size);
			// Cleared first so that only the newest preview rectangle is shown.
			_decorationLayer.Clear();
			_decorationLayer.Add(new BoundsRectangle(sectionSurface.ToDesigner(bounds)));
			HostControl.ContainerSurface.PaintDecoration(parentDelta, options);

			BehaviorsImpl.ShowRulersHighlight(sectionSurface, bounds);

			drgevent.Effect = DragDropEffects.Copy;
			drgevent.Handled = true;
		}

		public override void OnDragLeave(BehaviorEventArgs e)
		{
			if (_fieldListDataObject != null)
			{
				Cleanup();
				_fieldListDataObject = null;
				e.Handled = true;
			}
		}

		public override void OnDragDrop(BehaviorDragEventArgs drgevent)
		{
			if (_fieldListDataObject == null)
				return;

			var hostControl = HostControl;
			var host = DesignerHost;
			var sectionSurface = (SectionSurface)SurfaceItem;
			var section = sectionSurface.Section;
			var layoutService = hostControl.EUDService;
			var layoutChanged = false;
			// Computed once, so every control created by this drop gets the same Location.
			var p = SurfaceItem.ReportToLocalNoRound(_ptEnd);
			var container = host.GetService(typeof(IContainer)) as IContainer;
			var propertyDescriptor = TypeDescriptor.GetProperties(section)["Controls"];
			var changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			TextBox newControl = null;
			var newControls = new List<TextBox>();
			// All controls from one drop are created inside one designer transaction.
			using (var transaction = host.CreateTransaction("Creating Datafields"))
			{
				// Paired with OnComponentChanged after the loop so the change service sees a
				// single change to the section's Controls.
				if (changeService != null && propertyDescriptor != null)
					changeService.OnComponentChanging(section, propertyDescriptor);

				foreach (string fl in _fieldListDataObject)
				{
					string name = string.Empty;

					var fieldName = fl;
					bool isParameter = false;
					bool isTotalSymbol = false;
					try
					{
						if (fieldName.StartsWith(PARAM))
						{
							isParameter = true;
							fieldName = fieldName.Substring(PARAM.Length);
						}
						else
						{
							// Total symbol
							isTotalSymbol = fieldName.Length == 1 && fieldName[0] == '.';

							if (!isTotalSymbol)
							{
								// Entries containing '/' or '@' are treated the same as the lone
								// "." and keep their raw text.
								if (fieldName.IndexOfAny(new[] { '/', '@' }) != -1)
								{
									isTotalSymbol = true;
								}
							}
						}

						if (!isTotalSymbol)
						{
							// Only ordinary fields and parameters are sanitized into identifier
							// form.
							fieldName = MakeValidFieldName(fieldName);
						}

						// Example: "Customer.Name" becomes "Customer_Name", base
						// "txtCustomer_Name", and then "txtCustomer_Name1" if that name is free.
						string baseName = string.Format("txt{0}", fieldName);

						// If creation throws, the message is shown and the entry is skipped.
						name = CreateUniqueName(container, baseName);
						if (isTotalSymbol)
						{
							newControl = host.CreateComponent(typeof(TextBox)) as TextBox;
						}
						else
						{
							newControl = host.CreateComponent(typeof(TextBox), name) as TextBox;
						}
					}
					catch (Exception ex_)
					{
						MessageBox.Show(ex_.ToString());
						continue;
					}

					// Total symbols show their raw text; other entries show the generated
					// component name.
					BehaviorsImpl.SetProperty(newControl, "Text", isTotalSymbol ? fieldName : name);
					if (isParameter)
					{
						fieldName = PARAM + fieldName;
					}

					if (!isTotalSymbol)
					{
						fieldName = fl;
					}
					// For every kind of entry, DataField ends up equal to the original list
					// string, including any "param:" prefix.
					BehaviorsImpl.SetProperty(newControl, "DataField", fieldName);
					BehaviorsImpl.SetProperty(newControl, "Location", sectionSurface.LocalToReportNoRound(p));

					var designer = host.GetDesigner(newControl) as ComponentDesigner;
					if (designer != null)
						designer.OnSetComponentDefaults();

					// The layout service may veto the add; a rejected control is not added to the
					// section or the selection.
					var acceptable = true;
					if (layoutService != null)
						layoutService.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control, newControl.Name, newControl, null, null, section.Name, ref acceptable);
					
					if (acceptable)
					{
						section.Controls.Add(newControl);
						hostControl.Invalidate();
						newControls.Add(newControl);
						layoutChanged = true;

						if (layoutService != null)
							layoutService.OnLayoutChanged(LayoutChangeType.ControlAdd);
					}
				}

				if (changeService != null && propertyDescriptor != null)
					changeService.OnComponentChanged(section, propertyDescriptor, null, null);

				transaction.Commit();

				var selectionService = host.GetService(typeof(ISelectionService)) as ISelectionService;
				if (selectionService != null)
				{
					selectionService.SetSelectedComponents(newControls);
				}
			}

			// Activation and focus happen only when at least one control was added.
			if (layoutChanged)
			{
				host.Activate();
				hostControl.Focus();
			}

			Cleanup();

			_fieldListDataObject = null;
		}
		#endregion

		#region Support Methods

		/// <summary>
		/// Tries baseName1, baseName2, … and returns the first that matches no component site name,
		/// ignoring case; e.g. with "TXTCity1" present, "txtCity" yields "txtCity2". Null container
		/// or empty base throws ArgumentNullException.
		/// </summary>
		private static string CreateUniqueName(IContainer container, string baseName)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			if (string.IsNullOrEmpty(baseName))
				throw new ArgumentNullException("baseName");

			var controlNames = new HashSet<string>();
			foreach (IComponent comp in container.Components)
			{
				controlNames.Add(comp.Site.Name);
			}

			for (int i = 1; ; i++)
			{
				var name = string.Format("{0}{1}", baseName, i);
				// The ignore-case check goes through LINQ Contains, which scans the set linearly
				// rather than using the set's own lookup.
				if (!controlNames.Contains(name, StringComparer.InvariantCultureIgnoreCase))
					return name;
			}

		}

		/// <summary>
		/// Null becomes "", and dots, colons, hyphens and spaces become underscores; anything still
		/// not an identifier falls back to "Field". Example: "Order Date" gives "Order_Date", while
		/// "1st" and "" give "Field".
		/// </summary>
		private static string MakeValidFieldName(string fieldName)
		{
			fieldName = fieldName ?? "";
			fieldName = fieldName.Replace(DOT, UNDERSCORE);
			fieldName = fieldName.Replace(COLON, UNDERSCORE);
			fieldName = fieldName.Replace(HYPHEN, UNDERSCORE);
			fieldName = fieldName.Replace(" ", UNDERSCORE);

			var validFieldName = CodeGenerator.IsValidLanguageIndependentIdentifier(fieldName);
			if (!validFieldName)
			{
				fieldName = "Field";
			}

			return fieldName;
		}
		#endregion

		#region Test methods
		/// <summary>
		/// Test entry points that expose the private helpers unchanged.
		/// </summary>
		[Browsable(false)]
		internal static string CreateUniqueNameForTests(IContainer container, string baseName)
		{
			return CreateUniqueName(container, baseName);
		}

		[Browsable(false)]
		internal static string MakeValidFieldNameForTests(string fieldName)
		{
			return MakeValidFieldName(fieldName);
		}
		#endregion

		/// <summary>
		/// Undoes the decoration layer, ruler highlight and move started in OnDragEnter, so it
		/// needs the _decorationLayer created there.
		/// </summary>
		private void Cleanup()
		{
			HostControl.RemoveDecorationLayer(_decorationLayer);
			BehaviorsImpl.HideRulersHighlight(HostControl);
			HostControl.ContainerSurface.EndMove();
		}
	}
}

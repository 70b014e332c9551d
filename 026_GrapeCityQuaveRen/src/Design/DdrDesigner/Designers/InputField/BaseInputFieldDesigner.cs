/*
 * Base designer for the input-field custom report item. It exposes the item's custom properties
 * (input type, read-only, required, field name) as designer properties, and each is stored as a
 * string on the report item. Initialize fetches the expression evaluator from the item's site,
 * which the Style wrapper uses, and replaces the tooltip shadow property. Setting InputType writes
 * the new value inside a component update and then calls ChangeDesigner. ChangeDesigner builds a
 * new "InputField" item through CreateNewDesigner, puts it in the old item's place in the parent
 * composite, and disposes this designer. FieldName refuses a name that another input field in the
 * host container already uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DesignerHost;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	/// <summary>
	/// Designer for text input control //input box.
	/// </summary>
	[System.Drawing.ToolboxBitmap(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources), "input_field.bmp")]
	abstract class BaseInputFieldDesigner : ReportItemDesigner
	{
		#region Behavior support
		/// <summary>
		/// When this is non-null, Dispose removes it from the behavior service, and ChangeDesigner
		/// asks its behavior whether it can be moved.
		/// </summary>
		protected GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph _controlGlyph;

		/// <summary>
		/// A new wrapper is built on every get, pairing the item's style with the evaluator fetched
		/// in Initialize; BackgroundColor is read through it.
		/// </summary>
		public IStyle Style
		{
			get
			{
				return new DesignStyle(ReportItem.Style, _evaluatorService);
			}
		}

		/// <summary>
		/// Stays null until Initialize runs, and also when the item's site does not provide the
		/// service.
		/// </summary>
		protected IExpressionEvaluatorService _evaluatorService;
		private IDesignerHost _host;

		/// <summary>
		/// Resolves the host on first use and caches it; a null result is not cached, so a later
		/// get tries again.
		/// </summary>
		private IDesignerHost Host
		{
			get
			{
				if (_host != null)
				{
					return _host;
				}

				_host = GetDesignerHost();
				return _host;
			}
		}

		public override GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph ControlGlyph
		{
			get
			{
				return _controlGlyph;
			}
		}
		#endregion

		#region ReportItems
		/// <summary>
		/// Returns null when the component is not a CustomReportItem.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.CustomReportItem Component
		{
			get
			{
				return base.Component as GrapeCity.QuaveRen.PageReportModel.CustomReportItem;
			}
		}

		internal GrapeCity.QuaveRen.PageReportModel.CustomReportItem ReportItem
		{
			get
			{
				return base.ReportItem as GrapeCity.QuaveRen.PageReportModel.CustomReportItem;
			}
		}

		#endregion

		#region Initialization
		/// <summary>
		/// Initialize report item component with this designer
		/// </summary>
		/// <param name="component">Report item component</param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// This runs after base.Initialize so that ReportItem and its Site are available.
			_evaluatorService =
				this.ReportItem.Site.GetService(
					typeof(GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService)) as GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;

			this.AccessibleName = component.Site.Name;

			// The existing "Tooltip" shadow entry is removed first, so the AddProperty call below
			// can register a property bound to ReportItem.ToolTip with input-field wording.
			ShadowProperties.Remove("Tooltip");
			AddProperty(ReportItem, x => x.ToolTip, new DescriptionAttribute(CommonResources.PropertyInputFieldToolTipDescription), new DisplayNameAttribute(CommonResources.PropertyToolTip));
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// This method occurs when the Component property value changes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="T:System.ComponentModel.Design.ComponentChangedEventArgs"/> that contains the event data.</param>
		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			// Adorners are repainted on every change; cached rendering objects are thrown away
			// only when the changed member belongs to StyleDesigner.
			BehaviorService.Invalidate();
			base.OnComponentChanged(sender, e);

			if ((e.Member as PropertyDescriptor)?.ComponentType == typeof(StyleDesigner))
			{
				DeleteRenderingObjects();
			}
		}

		#endregion

		/// <summary>
		/// Swaps the current item for a new one of the requested input type; nothing happens unless
		/// the parent is a composite designer.
		/// </summary>
		private void ChangeDesigner(InputType type)
		{
			if (this.Parent is IReportItemCompositeDesigner composite)
			{
				// For a movable glyph, the old item is deleted and destroyed and the new one is
				// added at the saved location; otherwise ReplaceItem keeps the slot and the
				// selection moves to the new component.
				if (ControlGlyph != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
				{
					// The location must be captured here, before the item is deleted.
					DesignPoint newPosition = ComponentLocation;

					composite.Delete(this.ReportItem);
					Utils.DestroyRecursively(Host, (PageReportModel.ReportItem)ReportItem, Utils.GetFplDesigner(this), true);

					ReportItemDesigner newDesigner = CreateNewDesigner(type);
					newDesigner.ReportItem.Name = ReportItem.Name;
					newDesigner.ReportItem.Site.Name = ReportItem.Name;
					newDesigner.ReportItem.DataElementName = ReportItem.DataElementName;
					composite.Add(newDesigner.ReportItem, newPosition);
				}
				else
				{
					ReportItemDesigner newDesigner = CreateNewDesigner(type);
					composite.ReplaceItem(this.ReportItem, newDesigner.ReportItem);
					newDesigner.ReportItem.Name = ReportItem.Name;
					newDesigner.ReportItem.Site.Name = ReportItem.Name;
					newDesigner.ReportItem.DataElementName = ReportItem.DataElementName;
					SelectionService.SetSelectedComponents(new[] { newDesigner.Component }, SelectionTypes.Replace);
				}

				// This designer belongs to the removed item; disposing it also removes its glyph.
				this.Dispose(true);
			}
		}

		/// <summary>
		/// Returns null when there is no host; otherwise builds a fresh CustomReportItem of type
		/// "InputField", for example with InputType "Text", Readonly "True" and Required "False".
		/// </summary>
		private ReportItemDesigner CreateNewDesigner(InputType type)
		{
			if (Host == null)
			{
				return null;
			}

			var textInputItem = new CustomReportItem { Type = "InputField" };
			textInputItem.CustomProperties.Add(new CustomPropertyDefinition("InputType", type.ToString()));
			textInputItem.CustomProperties.Add(new CustomPropertyDefinition("Readonly", Readonly.ToString()));
			textInputItem.CustomProperties.Add(new CustomPropertyDefinition("Required", Required.ToString()));

			// An empty field name is left out, so the new item has no "FieldName" property.
			if (!string.IsNullOrEmpty(FieldName))
			{
				textInputItem.CustomProperties.Add( new CustomPropertyDefinition("FieldName", FieldName));
			}

			// Style, width and height are carried over from the item being replaced.
			textInputItem.Style = this.ReportItem.Style;
			textInputItem.Width = this.ReportItem.Width;
			textInputItem.Height = this.ReportItem.Height;

			((DesignerHost.DesignerHost)Host).Add(textInputItem);

			// The designer is looked up only after the item has been added to the host, and then
			// its defaults are applied.
			var designer = Host.GetDesigner(textInputItem) as ReportItemDesigner;
			designer?.InitializeComponentDefaults();
			// Clears the cached property descriptors for the new item, so that its custom
			// properties are read again.
			TypeDescriptor.Refresh(textInputItem);
			return designer;
		}

		protected override void InitializeStyleDesigner()
		{
			// Borders use the PDF border drawing style enum.
			StyleDesigner.SetBorderEnum(typeof(BorderDrawingStylePDF));
			StyleDesigner.SetBordersNotExpandableTypeConverters();
		}

		[Category("Design")]
		[DefaultValue(InputType.Text)]
		[ShadowProperty(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputType,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputTypeDescription)]
		public InputType InputType
		{
			get
			{
				// InputType.Text is passed as the fallback when the item has no stored value.
				return ReportItem.GetCustomPropertyAsEnum("InputType", InputType.Text);
			}

			set
			{
				// If either the write or the swap throws, the update is rolled back and the
				// exception is not passed on.
				using (var update = new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(Component))
				{
					try
					{
						ReportItem.SetCustomProperty("InputType", value.ToString());
						ChangeDesigner(value);
					}
					catch (Exception)
					{
						update.Rollback();
					}
				}
			}
		}

		[LocalizedCategory("ExportedPdf")]
		[DefaultValue(false)]
		[ShadowProperty(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputReadonly,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputReadonlyDescription)]
		public bool Readonly
		{
			// Stored as the bool's string, "True" or "False"; the default is false.
			get { return ReportItem.GetCustomPropertyAsBoolean("Readonly", false); }
			set { ReportItem.SetCustomProperty("Readonly", value.ToString()); }
		}

		[LocalizedCategory("ExportedPdf")]
		[DefaultValue(false)]
		[ShadowProperty(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputRequired,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputRequiredDescription)]
		public bool Required
		{
			get { return ReportItem.GetCustomPropertyAsBoolean("Required", false); }
			set { ReportItem.SetCustomProperty("Required", value.ToString()); }
		}


		[LocalizedCategory("ExportedPdf")]
		[DefaultValue(false)]
		[ShadowProperty(
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputFieldName,
			GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.ResourceKey.PropertyInputFieldNameDescription)]
		public string FieldName
		{
			// The duplicate check uses the trimmed value, but the value is stored as given; for
			// example, " Name " is rejected if "name" exists, because the comparison ignores case.
			get { return ReportItem.GetCustomPropertyAsString("FieldName"); }
			set
			{
				if (ExistsFieldName(Host as DesignerHost.DesignerHost, value.Trim()))
				{
					throw new ArgumentException(string.Format(GrapeCity.QuaveRen.Design.Resources.CommonResources.ErrorDuplicateFieldName, value.Trim()));
				}

				ReportItem.SetCustomProperty("FieldName", value);
			}
		}

		/// <summary>
		/// Scans every "InputField" custom item in the host container; items with a null or empty
		/// FieldName never count as matches.
		/// </summary>
		private static bool ExistsFieldName(DesignerHost.DesignerHost host, string newFieldName)
		{
			var inputFields = host.Container.Components.OfType<CustomReportItem>().Where(c => c.Type == "InputField").ToList();
			return inputFields.Any(item =>
			{
				var itemFieldName = item.GetCustomPropertyAsString("FieldName");
				return !string.IsNullOrEmpty(itemFieldName) && string.Equals(itemFieldName, newFieldName,
					StringComparison.CurrentCultureIgnoreCase);
			});
		}
		/// <summary>
		/// Glyph removal sits in a try block so that base.Dispose still runs if the removal throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && _controlGlyph != null)
				{
					BehaviorService.RemoveGlyph(_controlGlyph);
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Derived from the background color that Style resolves.
		/// </summary>
		internal override bool IsTransparent => BackgroundColor.IsTransparent();

		internal override Color BackgroundColor => Style.BackgroundColor.ToColor();
	}
}

/*
 * Builds two smart-panel sections for barcode settings, each a grid of TypedValueEditor cells
 * bound to the owner by property name. The base TableLayoutContainer calls CreateControls with the
 * owner, and that method fills the Editors grid. QuietZoneEditor shows four fixed margin
 * properties. SupplementOptionsEditor takes two of its property names from its caller and picks a
 * layout based on whether the report is a section report.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.SmartPanel
{
	/// <summary>
	/// Left and right margins fill the first row and top and bottom the second, with the first
	/// Editors index picking the column.
	/// </summary>
	internal sealed class QuietZoneEditor : TableLayoutContainer
	{
		public QuietZoneEditor(IServiceProvider serviceProvider, object owner)
			: base(serviceProvider, owner, true, 2, 2)
		{
			AccessibleName = "QuietZonePanel";
		}

		protected override void CreateControls(object owner)
		{
			LabelText = Resources.BarcodeSmartPanel.QuietZone;
			this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.QuietZoneLeft, owner, "QuietZoneLeft")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.QuietZoneRight, owner, "QuietZoneRight")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.QuietZoneTop, owner, "QuietZoneTop")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.QuietZoneBottom, owner, "QuietZoneBottom")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
		}
	}
	/// <summary>
	/// The grid is three by two so the section-report layout can place an editor at index [2,1].
	/// The other layout uses only the first two columns.
	/// </summary>
	internal sealed class SupplementOptionsEditor : TableLayoutContainer
	{
		/// <summary>
		/// CreateControls reads this field and the next two, so they must be set before it builds
		/// the grid.
		/// </summary>
		private readonly string _valuePropertyName;
		private readonly string _captionLocationPropertyName;
		private readonly bool _isSectionReport;

		/// <summary>
		/// Set to true here, where QuietZoneEditor keeps the base value.
		/// </summary>
		protected override bool FitColumns => true;

		public SupplementOptionsEditor(
			IServiceProvider serviceProvider,
			object owner, 
			string valuePropertyName, 
			string captionLocationPropertyName,
			bool isSectionReport)
			: base(serviceProvider, owner, false, 3, 2)
		{
			_valuePropertyName = valuePropertyName;
			_captionLocationPropertyName = captionLocationPropertyName;
			_isSectionReport = isSectionReport;

			InitializeComponent();
			AccessibleName = "SupplementPanel";
		}

		/// <summary>
		/// Section reports get five editors, with SupplementDataField first. Otherwise the data
		/// field editor is left out, and the remaining four move one place earlier in the grid.
		/// </summary>
		protected override void CreateControls(object owner)
		{
			// The heading is a single space, not a resource string as in QuietZoneEditor.
			LabelText = " ";
			if (_isSectionReport)
			{
				this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementDataField, owner, "SupplementDataField")
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
				this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementValue, owner, _valuePropertyName)
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
				this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementCaptionLocation, owner, _captionLocationPropertyName)
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
				this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementBarHeight, owner, "SupplementBarHeight")
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
				this.Editors[2, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementSpacing, owner, "SupplementSpacing")
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
				// Returning here skips the shared assignments below, which would otherwise
				// overwrite cells [1,0], [0,1] and [1,1] with a shifted layout.
				return;
			}
			else
			{
				this.Editors[0, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementValue, owner, _valuePropertyName)
				{
					Indentions = 1,
					Dock = System.Windows.Forms.DockStyle.Fill
				};
			}
			// Reached only for non-section reports. Caption location takes cell [1,0], which holds
			// the value editor in the section-report layout.
			this.Editors[1, 0] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementCaptionLocation, owner, _captionLocationPropertyName)
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			this.Editors[0, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementBarHeight, owner, "SupplementBarHeight")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
			this.Editors[1, 1] = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.BarcodeSmartPanel.SupplementSpacing, owner, "SupplementSpacing")
			{
				Indentions = 1,
				Dock = System.Windows.Forms.DockStyle.Fill
			};
		}
	}
}

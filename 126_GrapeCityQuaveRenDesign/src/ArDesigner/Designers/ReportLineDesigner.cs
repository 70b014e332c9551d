using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class ReportLineDesigner : ReportControlDesigner
	{
		private const int SmallestSize = 20;

		internal Line Line
		{
			get { return Component as Line; }
		}

		/// <summary>
		/// When this method is overridden in a derived class, it can add items to, remove items from, or change items in the properties IDictionary that is passed in. These changes affect code generation, run-time behavior, or design time behavior, depending on the designer type. For example, the <see cref="T:System.Windows.Forms.Design.ControlDesigner"></see> class implements this method and removes certain style properties to prevent them from being displayed in the Properties window.
		/// </summary>
		/// <param name="properties">An <see cref="T:System.Collections.IDictionary"></see> whose keys represent the names of properties to be handled.</param>
		protected override void PreFilterProperties(IDictionary properties)
		{
			// Base filtering runs first so the attributes replaced below take precedence over
			// whatever it set.
			base.PreFilterProperties(properties);
			// Exposes the end coordinates in the Properties window, edited as floats and always
			// serialized.
			foreach (var propertyName in new[] { "X1", "X2", "Y1", "Y2" })
			{
				ControlDesignersImpl.ReplacePropertyAttributes(properties, propertyName,
					BrowsableAttribute.Yes,
					new TypeConverterAttribute(typeof(FloatTypeConverter)),
					new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)
				);
			}
		}

		/// <summary>
		/// Each line opens its own setup wizard.
		/// </summary>
		internal override IWizardNavigator CreateWizardCore()
		{
			return LineWizard.CreateWizard(this);
		}
	}
}

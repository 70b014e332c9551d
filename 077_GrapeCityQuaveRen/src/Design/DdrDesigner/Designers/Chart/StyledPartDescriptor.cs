/*
 * Base for chart parts that carry a style. Subclasses set _realPart to a model object and list the
 * styles they allow to be edited. This class reads and writes that object's Style property by
 * reflection. A StyleDesigner over that style is built on the first access to StyleDesigner or
 * ShadowProperties and is then registered on this part through RegisterStyles. Style writes are
 * wrapped in a ComponentUpdate on the chart designer's component and are followed by a change
 * notification.
 */
using System.Reflection;
using System.ComponentModel.Design;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.TypeConverters;
using System.ComponentModel;
using GrapeCity.QuaveRen.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.FontEditor;
using mdef = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal class StyledPartDescriptor : ChartPartDescriptor
	{

		/// <summary>
		/// Holds the model object whose Style property is edited. Subclasses set it in Initialize
		/// after base.Initialize, and it must be set before any style member is used.
		/// </summary>
		protected object _realPart;
		private PropertyInfo _styleProperty;

		private StyleDesigner _styleDesigner;

		protected override void InitActionList()
		{
			ActionLists.Add(new ChartPartActionList(this));
		}

		protected PropertyInfo StylePropertyInfo
		{
			get
			{
				if (_styleProperty == null)
				{
					// The lookup is cached after the first call, so it stays tied to the type
					// _realPart had at that moment.
					_styleProperty = _realPart.GetType().GetProperty("Style");
				}
				return _styleProperty;
			}
		}

		public virtual mdef.Style Style
		{
			get { return (mdef.Style)StylePropertyInfo.GetValue(_realPart, null); }
			set
			{
				// An equal style returns early, with no update scope and no notification.
				if (Style == value) return;
				using (new ComponentUpdate(Designer.Component))
				{
					StylePropertyInfo.SetValue(_realPart, value, null);
					RaiseComponentChanged();
				}
			}
		}

		public override ShadowPropertyCollection ShadowProperties
		{
			get
			{
				// The style designer is built and registered before the base shadow property
				// collection is read.
				EnsureStyleDesignerInitialized();
				return base.ShadowProperties;
			}
		}

		public override StyleDesigner StyleDesigner
		{
			get
			{
				EnsureStyleDesignerInitialized();
				return _styleDesigner;
			}
		}

		void EnsureStyleDesignerInitialized()
		{
			// _styleDesigner is assigned before RegisterStyles, so reads of StyleDesigner during
			// registration return this instance. A null StyleProperties gives a designer with no
			// styles.
			if (_styleDesigner != null) return;
			_styleDesigner = new StyleDesigner(Style, Chart, StyleProperties ?? new Styles[0]);
			RegisterStyles(this);
		}
	}
}

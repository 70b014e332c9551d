/*
 * Type descriptor base for a grid row or column that exposes style properties and properties
 * merged from the report items it holds. The style list is TextStyles unless any held item is not
 * a TextBox, in which case it is BasicStyles. The StyleDesigner is built lazily on the first
 * ShadowProperties read, except while Initialize runs AddShadowProxies. AddForeignProperties
 * builds one merged shadow property from same-named, same-typed properties on the items'
 * designers.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal abstract class GridRowColumn : ReportItemCustomTypeDescriptor, IReportItemChild
	{
		/// <summary>
		/// Style set used when the held items are not all TextBoxes.
		/// </summary>
		private static readonly Styles[] BasicStyles =
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.StyleName
		};

		private static readonly Styles[] TextStyles =
		{
			Styles.BackgroundColor,
			Styles.BackgroundImage,
			Styles.BorderColor,
			Styles.BorderStyle,
			Styles.BorderWidth,
			Styles.Font,
			Styles.Padding,
			Styles.Format,
			Styles.TextDecoration,
			Styles.TextAlign,
			Styles.VerticalAlign,
			Styles.Color,
			Styles.Direction,
			Styles.WritingMode,
			Styles.Language,
			Styles.UnicodeBiDi,
			Styles.Calendar,
			Styles.NumeralLanguage,
			Styles.NumeralVariant,
			Styles.LineSpacing,
			Styles.CharacterSpacing,
			Styles.StyleName
		};

		private Styles[] _stylesArray;
		/// <summary>
		/// True only while Initialize runs.
		/// </summary>
		private bool _defferStylesInitialization;
		private StyleDesigner _styleDesigner;

		public abstract ReportItemCollection GetReportItems();

		public abstract Control Designer { get; }

		public abstract ReportItem Parent { get; }

		protected override Styles[] StyleProperties => _stylesArray;

		protected void Initialize()
		{
			_defferStylesInitialization = true;
			try
			{
				// Subclasses may read ShadowProperties here; the flag stops that read from
				// building the style designer early. The finally block clears the flag even if
				// this throws.
				AddShadowProxies();
			}
			finally
			{
				_defferStylesInitialization = false;
			}
		}

		public override StyleDesigner StyleDesigner => _styleDesigner;

		public override ShadowPropertyCollection ShadowProperties
		{
			get
			{
				// Built on first access. An empty or null item list keeps TextStyles.
				if (_styleDesigner == null && !_defferStylesInitialization)
					InitStyleDesigner();
				return base.ShadowProperties;
			}
		}

		private void InitStyleDesigner()
		{
			_stylesArray = TextStyles;
			var reportItems = GetReportItems();
			if (reportItems != null && reportItems.Count > 0)
			{
				// if GridColumn contains one or more non-TextBox ReportItems then remove all style properties except BasicStyles
				foreach (PageReportModel.ReportItem ri in reportItems)
				{
					if (!(ri is PageReportModel.TextBox))
					{
						_stylesArray = BasicStyles;
						break;
					}
				}
			}
			_styleDesigner = new StyleDesigner(new Style(), StyleProperties, false);
			var componentDesigner = Designer as ReportComponentDesigner;
			// Styles are registered against the designer's component when Designer is a
			// ReportComponentDesigner, otherwise against the Designer control itself.
			var icv = componentDesigner == null ? Designer : componentDesigner.Component;
			RegisterStyles(icv);
		}

		protected override void AddForeignProperties<T>(T item, IEnumerable<PropertyDescriptor> properties)
		{
			if (DesignerHost == null)
				return;

			var reportItems = GetReportItems();

			// Items without a ReportComponentDesigner leave null slots, which the loop below
			// skips.
			var cds = new ReportComponentDesigner[reportItems.Count];
			for (var i = 0; i < reportItems.Count; i++)
			{
				cds[i] = DesignerHost.GetDesigner(reportItems[i]) as ReportComponentDesigner;
			}

			var otherTabItemProperties = new List<ShadowProperty>();
			foreach (var propdesc in properties)
			{
				otherTabItemProperties.Clear();
				for (var i = 0; i < reportItems.Count; i++)
				{
					if (cds[i] == null)
						continue;

					// A property is merged only when its name and type both match. Example: two
					// TextBoxes with a string property of the same name yield one merged entry
					// with two sources.
					if (cds[i].ShadowProperties[propdesc.Name] is ShadowProperty shadowProp)
					{
						if (shadowProp.PropertyType != propdesc.PropertyType)
							continue;

						otherTabItemProperties.Add(shadowProp);
					}
				}

				if (otherTabItemProperties.Count == 0)
					continue;

				base.ShadowProperties[propdesc.Name] = new MergedShadowProperty(
					TypeDescriptor.CreateProperty(typeof(T),
						propdesc.Name,
						propdesc.PropertyType,
						propdesc.Attributes.Cast<Attribute>().ToArray()),
					propdesc.DisplayName,
					otherTabItemProperties.ToArray());
			}

		}

		protected virtual void AddShadowProxies() { }

		#region Private members
		private ISelectionService _selectionService;
		public ISelectionService SelectionService
		{
			get
			{
				return _selectionService ?? (_selectionService = DesignerHost.GetService(typeof(ISelectionService)) as ISelectionService);
			}
		}

		private IDesignerHost _host;
		public IDesignerHost DesignerHost
		{
			get
			{
				// Only a non-null host is cached, so an unsited descriptor looks the host up again
				// on every access.
				return _host ?? (_host = ((IComponent)this).Site?.GetService(typeof(IDesignerHost)) as IDesignerHost);
			}
		}
		#endregion Private members

	}
}

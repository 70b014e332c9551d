using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
	/// <summary>
	/// Base for builders that turn one source area into a Band; subclasses supply _band, the logger
	/// and the formula fields before BuildBand runs.
	/// </summary>
	internal abstract class BandBuilder 
	{
		#region Fields (3)

		protected Band _band;
		protected IMessageLogger _messageLogger;
		protected FormulaFieldDefinitions _formulaFields; 

		#endregion Fields 

		#region Internal Methods (1) 

		/// <summary>
		/// Builds a <see cref="Band"/> based upon an area in the source document.
		/// </summary>
		/// <param name="area">A source area.</param>
		/// <param name="isFpl">A flag signifying whether the import is in FPL or RDLX mode.</param>
		public virtual void BuildBand(CrystalDecisions.CrystalReports.Engine.Area area, bool isFpl)
		{
			foreach (CrystalDecisions.CrystalReports.Engine.Section section in area.Sections)
			{
				// Height before this section is added, which becomes the container's top offset,
				// so sections stack in source order.
				Length oldheight = _band.Height;
				// The band grows by every section's height, whether or not a container is made.
				// Example: sections of 1440 and 720 twips give a band of 2160 twips.
				_band.Height += Length.FromTwips((float)section.Height, Length.Unit.Twips);
				ReportItemCollection col = _band.ReportItems;

				// if more than 1 section in area, we need a container
				if (area.Sections.Count > 1)
				{
					// With several sections, each gets its own container, so its controls keep
					// positions relative to that section rather than the whole band.
					Container c = new Container();

					c.Name = section.Name;
					c.Top = oldheight;
					c.Height = Length.FromTwips((float)section.Height, Length.Unit.Twips);

					col.Add(c);
					// Later controls go into the container instead of straight into the band.
					col = c.ReportItems;
				}

				CopyControls(section, col, isFpl);
			}
		}

		#endregion Internal Methods 

		#region Internal Properties (1) 

		/// <summary>
		/// Gets the band.
		/// </summary>
		/// <value>The band.</value>
		public Band Band
		{
			get { return _band; }
		}

		#endregion Internal Properties 

		#region Private Methods (3) 

		/// <summary>
		/// Copies all controls from a crystal report object to an QuaveRen collection.
		/// </summary>
		/// <param name="section">The source section.</param>
		/// <param name="parentContainer">The QuaveRen target collection.</param>
		/// <param name="isFpl">A flag signifying whether the import is in FPL or RDLX mode.</param>
		private void CopyControls(CrystalDecisions.CrystalReports.Engine.Section section, ReportItemCollection parentContainer, bool isFpl)
		{
			foreach (CrystalDecisions.CrystalReports.Engine.ReportObject obj in section.ReportObjects)
			{
				// get crystal control of known type & create similar arenet
				// report control
				ReportItem item = null;
				// A new builder is made per source object; it only needs the logger.
				Controls controlsBuilder = new Controls(_messageLogger);
				switch (obj.Kind)
				{
					case ReportObjectKind.FieldObject:
						item = controlsBuilder.CreateTextbox(obj as FieldObject, _formulaFields);
						break;
					case ReportObjectKind.TextObject:
					case ReportObjectKind.FieldHeadingObject:
						item = controlsBuilder.CreateTextbox(obj as TextObject);
						break;
					case ReportObjectKind.BoxObject:
						item = controlsBuilder.CreateRectangle(obj as BoxObject);
						break;
					case ReportObjectKind.LineObject:
						item = controlsBuilder.CreateLine(obj as LineObject);
						break;
					case ReportObjectKind.ChartObject:
						// Charts and cross-tabs produce no item; they are only logged as not
						// imported.
						LogUnsupportedControl(obj.Kind);
						break;
					case ReportObjectKind.CrossTabObject:
						LogUnsupportedControl(obj.Kind);
						break;
					case ReportObjectKind.SubreportObject:
						item = controlsBuilder.CreateSubreport(obj as SubreportObject, isFpl);

						// A subreport that comes back as a TextBox was replaced by a placeholder,
						// so it is logged as replaced, not as dropped.
						if (item == null)
							LogUnsupportedControl(obj.Kind);

						else if (item is TextBox)
							LogUnsupportedReplacedControl(obj.Kind);

						break;
					default:
						// Any other kind becomes a placeholder rectangle, so its space in the
						// layout is kept and a warning is logged.
						item = controlsBuilder.CreateUnsupportedRectangle(obj);
						LogUnsupportedReplacedControl(obj.Kind);
						break;
				}

				// Null items (skipped kinds or failed subreports) are not added.
				if (item != null)
				{
					parentContainer.Add(item);
				}
			}
		}
		
		/// <summary>
		/// A message to skip unsupported controls.
		/// </summary>
		private void LogUnsupportedControl(ReportObjectKind reportObjectKind)
		{
			_messageLogger.LogImportMessage(MessageSeverity.Warning, 
				Resources.ControlTypeNotImported(reportObjectKind.ToString(CultureInfo.InvariantCulture)));
		}
		
		/// <summary>
		/// A message to replaced unsupported controls.
		/// </summary>
		private void LogUnsupportedReplacedControl(ReportObjectKind reportObjectKind)
		{
			_messageLogger.LogImportMessage(MessageSeverity.Warning, 
				Resources.ControlTypeReplacedWhileImporting(reportObjectKind.ToString(CultureInfo.InvariantCulture)));
		}

		#endregion Private Methods 
	}
}

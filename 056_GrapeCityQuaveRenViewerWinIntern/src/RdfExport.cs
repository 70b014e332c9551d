/*
 * Supplies the fixed answers for RDF export (one file, .rdf extension, RdfFilter resource) and
 * keeps the format and save options in an options object exposed as ExportOptions. Subclasses
 * write the document and read those options through the protected RdfFormat and SaveOptions
 * properties.
 */
using GrapeCity.QuaveRen.Document.Section;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SmartAssembly.Attributes;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
	abstract class RdfExport : Export
	{
		[DoNotObfuscateType]
		protected class RdfOptions
		{
			/// <summary>
			/// New options start with the binary RDF format; SaveOptions is not assigned here.
			/// </summary>
			public RdfOptions()
			{
				RdfFormat = RdfFormat.Binary;
			}

			[DefaultValue(RdfFormat.Binary)]
			[ExportDescriptionRes("RdfFormat_Desc")]
			public RdfFormat RdfFormat { get; set; }

			[DefaultValue(SaveOptions.None)]
			public SaveOptions SaveOptions { get; set; }
		}

		private readonly RdfOptions _options;

		#region Constructors

		protected RdfExport(RdfOptions options)
			: base(ExportType.Rdf)
		{
			Enabled = true;
			DisplayName = ExportResources.GetResource("SectionArDisplayName");
			_options = options;
		}

		#endregion

		#region Export abstract member implementation

		public override bool IsOneFileExport
		{
			get { return true; }
		}

		public override IList<string> FilteredProperties
		{
			get { return null; }
		}

		public override string Filter
		{
			get { return ExportResources.GetResource("RdfFilter"); }
		}

		public override string Extension
		{
			get { return ".rdf"; }
		}

		/// <summary>
		/// Exposes the same options instance that RdfFormat and SaveOptions read, so edits to it
		/// take effect on the next DoExport.
		/// </summary>
		public override object ExportOptions
		{
			get { return _options; }
		}
		#endregion

		#region Export members

		protected RdfFormat RdfFormat
		{
			get { return _options.RdfFormat; }
		}

		protected SaveOptions SaveOptions
		{
			get { return _options.SaveOptions; }
		}

		#endregion
	}
}

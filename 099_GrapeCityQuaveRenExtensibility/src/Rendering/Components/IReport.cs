using System;
using System.Drawing;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a report. Accesses all components of a report needed by a Printer for printing.
	/// </summary>
	public interface IReport:IServiceProvider
	{
        /// <summary>
        /// To access section renderer.
        /// </summary>
        /// <param name="rendererType">Type of renderer.</param>
        /// <returns>Renderer.</returns>
		object GetSectionRenderer(Type rendererType);
		
		/// <summary>
		/// Returns the current report's page header section.
		/// </summary>
		IPageSection PageHeader{get;}
       
        /// <summary>
        /// Returns the current report's page footer section.
        /// </summary>
        IPageSection PageFooter{get;}
        
        /// <summary>
        /// Returns the body section.
        /// </summary>
		IBody Body{get;}
		
		/// <summary>
		/// Gets the file name of the rdl report.
		/// </summary>
		string Name{get;}

		/// <summary>
		/// Gets a URL or path to an XSLT document. The XSLT is used to transform
		/// the outgoing XML.
		/// </summary>
		string DataTransform{get;}
		
		/// <summary>
		/// Gets a URL or path to an XML schema. The schema is used to validate
		/// the outgoing XML.
		/// </summary>
		string DataSchema{get;}
		
		/// <summary>
		/// Gets the name of the root element in the XML output.
		/// </summary>
		string DataElementName{get;}
		
		/// <summary>
		/// Gets the supportive RDL specifications version.
		/// </summary>
		string Version{get;}
		
		/// <summary>
		/// Gets the culture the report is rendered to.
		/// </summary>
		CultureInfo Culture{get;}

		/// <summary>
		/// Gets the DataElementStyle enum specifying whether to include only attribute items in data elements
		/// or both elements and attributes. This applies to any child report.
		/// </summary>
		DataElementStyle DataElementStyle{get;}
        
        /// <summary>
        /// A constant length value representing the report width.
        /// </summary>
		Length Width{get;}
        
        /// <summary>
        /// A constant length value representing the report's page width.
        /// </summary>
		Length PageWidth{get;}
        
        /// <summary>
        /// A constant length value representing the report's page height.
        /// </summary>
		Length PageHeight{get;}
        
        /// <summary>
        /// A constant length value representing the report's page left margin.
        /// </summary>
		Length LeftMargin{get;}
        
        /// <summary>
        /// A constant length value representing the report's page top margin.
        /// </summary>
		Length TopMargin{get;}
        
        /// <summary>
        /// A constant length value representing the report's page right margin.
        /// </summary>
		Length RightMargin{get;}
        
        /// <summary>
        /// A constant length value representing the report's page bottom margin.
        /// </summary>
		Length BottomMargin{get;}
		
		/// <summary>
		/// Gets the Paper Orientation as per the NativeConstants defined for printers.
		/// </summary>
		PaperOrientation PaperOrientation{get;}
		
		/// <summary>
		/// Gets the license level for the current rendering operation.
		/// </summary>
		/// <value>
		/// A license level.
		/// </value>
		LicenseLevel LicenseLevel {get; }

		/// <summary>
		/// Gets the evaluation message for the current rendering operation. 
		/// </summary>
		/// <value>
		/// An evaluation message.
		/// </value>
		string EvaluationMessage { get; }

		/// <summary>
		/// Specifies text bounding rectangle for rotated text at page center. If the bounding rectangle is empty the no text will be drawn.
		/// </summary>
		/// <value>
		/// Evaluation bounding rectangle.
		/// </value>
		RectangleF EvaluationBounds { get; }

	}
}

using System;
using System.Globalization;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word.Templates
{
	/// <summary>
	/// This class represents a data-driven document template.
	/// It may contain template markup that creates and manages association between the data and Word document.
	/// </summary>
	public class DataTemplate
	{
		private TemplateProcessor _processor;
		private DataSourceDictionary _dataSources;
		private DataTemplateOptions _options;
		private BrabeVelDocument _document;
	    /// <summary>
	    /// The document is only stored here; the processor is created lazily on first use of
	    /// Engine, with the Options current at that time.
	    /// </summary>
	    internal DataTemplate(BrabeVelDocument document)
	    {
	        _document = document;
	    }

        /// <summary>
        /// Gets the list of data sources that should be associated with the template and associated aliases.
        /// </summary>
        public DataSourceDictionary DataSources
	    {
	        get
	        {
	            if (_dataSources == null)
	            {
	                // Created with onlyOneDataSourceAllowed false, so a template may hold any
	                // number of aliased sources.
	                _dataSources = new DataSourceDictionary(false);
	            }

	            return _dataSources;
	        }
	    }

        /// <summary>
        /// Gets the options to be used during template processing
        /// </summary>
	    public DataTemplateOptions Options
		{
			get 
			{ 
                if (_options == null)
                {
                    _options = new DataTemplateOptions();
                }

                return _options; 
			}
		}

		/// <summary>
		/// Processes the document as a template. The template text is replaced with the data from the specified <see cref="DataSources"/>.
		/// </summary>
		/// <param name="cultureInfo">The <see cref="System.Globalization.CultureInfo"/> to use when processing the template. If it is not specified, then culture information from <see cref="BrabeVelDocument.CultureInfo"/> will be used.</param>
		public void Process(CultureInfo cultureInfo = null)
	    {
	        // Processing without any registered source is rejected before the engine is touched.
	        if (!DataSources.Any())
	        {
	            throw new ArgumentException(LocalizedMessages.Label007);
	        }
            // Passes a null callback, so the whole template is processed in one call rather than
            // block by block.
            Engine.ProcessTemplate(null, true, cultureInfo);
	    }

        /// <summary>
		/// Processes the document as a template. The template text is replaced with the data from the specified <see cref="DataSources"/>.      
        /// This API is asynchronous. After each block of template is processed, the callback function <paramref name="itemProcessed"/> is called. 
        /// This allows data sources to be modified before further processing. If there are large amounts of data to be processed, this allows cancellation 
        /// of the template processing and leaves the document in a known state.
        /// </summary>
        /// <param name="itemProcessed">The <see cref="Action"/> to be called after each block is processed.</param>
		/// <param name="cultureInfo">The <see cref="System.Globalization.CultureInfo"/> to use when processing the template. If it is not specified, then culture information from <see cref="BrabeVelDocument.CultureInfo"/> will be used.</param>
		public void BatchProcess(Action itemProcessed, CultureInfo cultureInfo = null)
	    {
            if (!DataSources.Any())
	        {
	            throw new ArgumentException(LocalizedMessages.Label007);
	        }

	        // A callback is required here because batch processing relies on it after each block;
	        // null throws ArgumentException rather than ArgumentNullException.
	        if (itemProcessed == null)
	        {
	            throw new ArgumentException(LocalizedMessages.Label009);
	        }

            Engine.ProcessTemplate(itemProcessed, true, cultureInfo);
	    }

        /// <summary>
        /// Expands the template expressions in the document.
        /// </summary>
        /// <param name="simpleModeEnabled">Whether the simple expansion mode is used.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use when processing the template. If it is not specified, then culture information from <see cref="BrabeVelDocument.CultureInfo"/> will be used.</param>
        public void DebugExpandTemplate(bool simpleModeEnabled = true, CultureInfo culture = null)
        {
            // Only expands the expressions and skips the data-source check that Process performs,
            // so it may run with no sources registered.
            Engine.Apply(simpleModeEnabled, culture);
        }

        /// <summary>
        /// Validates template expressions and returns collection of any errors.
        /// </summary>
        /// <param name="markErrors">Whether to mark errors with color, default is false</param>
	    public System.Collections.Generic.IEnumerable<TemplateError> Validate(bool markErrors = false)
	    {
	        return Engine.GetErrors(markErrors);
	    }

        internal TemplateProcessor Engine
        {
            // Lazily built and cached; later changes to Options are seen only if they mutate the
            // same instance, because the processor keeps the reference it was built with.
            get { return _processor ?? (_processor = new TemplateProcessor(_document, Options)); }
        }

        internal bool EnableErrorMarking
	    {
	        // Error marking maps directly onto the engine's SkipUnchanged flag.
	        get { return Engine.SkipUnchanged; }
            set { Engine.SkipUnchanged = value; }
	    }
	}
}

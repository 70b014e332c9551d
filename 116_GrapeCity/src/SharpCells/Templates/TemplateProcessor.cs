/*
 * Fills a template workbook with data. Process reads the Workbook stream of the compound file at
 * TemplateFilename and hands it, with DataSources, to TemplateStreamProcessor, which writes into a
 * Workbook stream of a compound file at OutputFilename. TagNotFound carries an event whose
 * arguments let handlers set a value for a tag. Both filenames must be set before Process is
 * called.
 */
using System;
using System.IO;
using GrapeCity.CompoundDocument;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.Templates;

namespace GrapeCity.SharpCells.Templates
{
    internal class TemplateProcessor
    {
        private DataSourceCollection dataSources;
        private string templateFilename;
        private string outputFilename;
        
        public TemplateProcessor()
        {
        }

        public event TagNotFoundEventHandler TagNotFound;
		internal void OnTagNotFound(TagNotFoundEventArgs e)
		{
			// With no subscribers nothing happens, and the arguments keep whatever Value they
			// already had.
			if (TagNotFound != null)
			{
				TagNotFound(this, e);
			}
		}

		public string TemplateFilename
		{
			get
			{
				return templateFilename;
			}
			set
			{
				// An unchanged value skips both hooks; otherwise the Changing hook runs before the
				// assignment and the Changed hook after it.
				if (templateFilename == value) return;
				OnTemplateFilenameChanging(EventArgs.Empty);

				templateFilename = value;
				
				OnTemplateFilenameChanged(EventArgs.Empty);
			}
		}

		public string OutputFilename
		{
			get
			{
				return outputFilename;
			}
			set
			{
				// Same pattern as TemplateFilename: no hooks for an unchanged value.
				if (outputFilename == value) return;
				OnOutputFilenameChanging(EventArgs.Empty);

				outputFilename = value;
				
				OnOutputFilenameChanged(EventArgs.Empty);
			}
		}

		public DataSourceCollection DataSources
		{
            get
            {
                // Created on first read, so sources can be added before Process without building a
                // collection first.
                if (dataSources == null) dataSources = new DataSourceCollection();

                return dataSources;
            }
		}

		protected virtual void OnTemplateFilenameChanging(EventArgs e)
		{
		}

        protected virtual void OnTemplateFilenameChanged(EventArgs e)
		{
		}

		protected virtual void OnOutputFilenameChanging(EventArgs e)
		{
		}

		protected virtual void OnOutputFilenameChanged(EventArgs e)
		{
		}

		public void Process()
		{
            // The output compound file is created before the template is opened, and its Workbook
            // stream receives the processed template.
            var outputDocument = Storage.CreateStorage(OutputFilename);
            Stream workbookStream = null;
            try
            {
                workbookStream = outputDocument.CreateStream("Workbook");
            }
            catch (ArgumentOutOfRangeException)
            {
                // если поток с таким именем уже есть.
                try
                {
                    workbookStream = outputDocument.OpenStream("Workbook");
                }
                catch (ArgumentOutOfRangeException)
                {
                }

                // если поток не удалось ни создать, ни открыть, кидаем ошибку.
                if (workbookStream == null)
                    throw new ArgumentOutOfRangeException(string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        Resources.GetString("NotSpecifyed"),
                        " valid output stream"));
            }

            //  модифицируем шаблон и сохраняем его как результат.
            TemplateStreamProcessor output = new TemplateStreamProcessor(
                Storage.OpenStorage(TemplateFilename, true).OpenStream("Workbook")
                , workbookStream, DataSources);
            // The processor passes itself along, giving the stream processor access to this
            // instance.
            output.Process(this);
            // The output storage is closed only after Process returns normally.
            outputDocument.Close();
		}
    }
}

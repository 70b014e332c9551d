using System;
using System.ComponentModel.Design;
using System.Resources;
using System.Globalization;
using System.IO;


namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// Reader and writer share one memory stream. Whichever is requested first creates it, and
	/// Resources can replace it.
	/// </summary>
	class ResourceService : IResourceService
	{
		private IDesignerHost _host;                    // the host object we are supported by
		private ResXResourceReader _reader; // reader we return for manipulating the contents
		private ResXResourceWriter _writer; // writer we return for resource reading
		private MemoryStream _stream;       // memory stream we use for serializing changes

		/// <summary>Initializes a new ResourceService with the aassociated Designer host.</summary>
		public ResourceService(IDesignerHost host)
		{
			_host = host;
		}

		/// <summary>Called by our ResourceProviderHost when the document is terminating.
		/// allows us to close our streams.</summary>
		internal void Terminate()
		{
			// Close our stream
			if (_stream != null)
			{
				_stream.Close();
				_stream = null;
			}
			if (_reader != null)
			{
				_reader.Close();
				_reader = null;
			}
			if (_writer != null)
			{
				_writer.Close();
				_writer = null;
			}
		}

		/// <summary>The serialized set of resources.</summary>
		internal MemoryStream Resources
		{
			get { return _stream; }
			set { _stream = value; }
		}

		public IResourceReader GetResourceReader(CultureInfo info)
		{
			// The reader is cached, so a later call returns the same reader whatever culture it
			// asks for.
			if (_reader == null)
			{
				if (_stream == null)
				{
					_stream = new MemoryStream();
				}
				_reader = new ResXResourceReader(_stream);
			}
			return _reader;
		}

		/// <summary>IResourceService.GetResourceWriter implementation. Returns an IResourceWriter.</summary>
		public IResourceWriter GetResourceWriter(CultureInfo info)
		{
			if (_writer == null)
			{
				if (_stream == null)
				{
					_stream = new MemoryStream();
				}
				_writer = new ResXResourceWriter(_stream);
			}
			return _writer;
		}
	}
}

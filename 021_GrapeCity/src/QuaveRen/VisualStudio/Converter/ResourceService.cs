/*
 * Gives the designer a ResX resource reader and writer that both work over one shared
 * MemoryStream. The stream is created lazily, or supplied beforehand through Resources. The
 * culture argument is ignored, so every culture gets the same reader or writer. Terminate closes
 * and clears all three, so the next request starts over with a new stream.
 */
using System;
using System.ComponentModel.Design;
using System.Resources;
using System.IO;
using System.Globalization;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class ResourceService : IResourceService
    {
        private IDesignerHost _host;
        private ResXResourceReader _reader;
        private ResXResourceWriter _writer;
        private MemoryStream _stream;

        public ResourceService(IDesignerHost host)
        {
            _host = host;
        }

        internal void Terminate()
        {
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

        internal MemoryStream Resources
        {
            get { return _stream;}
            // Set this before the first GetResourceReader call to have that stream read, because
            // the reader is bound to whatever stream exists at creation.
            set { _stream = value; }
        }
        
        public IResourceReader GetResourceReader(CultureInfo info)
        {
            if (_reader == null)
            {
                if (_stream == null) _stream = new MemoryStream();
                _reader = new ResXResourceReader(_stream);
            }

            return _reader;
        }

        public IResourceWriter GetResourceWriter(CultureInfo info)
        {
            if (_writer == null)
            {
                // The writer reuses the reader's stream if one already exists, so both are bound
                // to the same buffer.
                if (_stream == null) _stream = new MemoryStream();
                _writer = new ResXResourceWriter(_stream);
            }

            return _writer;
        }
    }
}

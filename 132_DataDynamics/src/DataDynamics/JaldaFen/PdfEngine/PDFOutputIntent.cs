/*
 * Writes a PDF output intent. WriteStream emits the optional destination profile as a
 * Flate-compressed stream object and records its object number. Write then emits the intent's
 * dictionary entries, which refer to that object. When a profile is given, the calls must come in
 * that order, or Write throws.
 */
using System;
using DataDynamics.ZLib;

namespace DataDynamics.JaldaFen.PdfEngine
{
    class PDFOutputIntent
    {
        private readonly string _intentSubtype;
        private readonly string _outputConditionIdentifier;
        private readonly string _outputCondition;
        private readonly string _registryName;
        private readonly string _info;
        private readonly byte[] _destOutputProfile;
        /// <summary>
        /// Object number of the profile stream; it stays -1 until WriteStream has run with a
        /// non-null profile.
        /// </summary>
        private int _streamId = -1;

        public PDFOutputIntent(string intentSubtype, string outputConditionIdentifier, string outputCondition, string registryName, string info, byte[] destOutputProfile)
        {
            _intentSubtype = intentSubtype;
            _outputConditionIdentifier = outputConditionIdentifier;
            _outputCondition = outputCondition;
            _registryName = registryName;
            _info = info;
            _destOutputProfile = destOutputProfile;
        }

        public void Write(PdfStreamWriter writer)
        {
            if (_destOutputProfile != null && _streamId < 0)
            {
                throw new InvalidOperationException("Write stream first");
            }

            // Each null field is left out of the dictionary; non-null strings go between
            // parentheses exactly as given.
            if (_outputCondition != null) writer.Write("/OutputCondition({0})", _outputCondition);
            if (_outputConditionIdentifier != null) writer.Write("/OutputConditionIdentifier({0})", _outputConditionIdentifier);
            if (_registryName != null) writer.Write("/RegistryName({0})", _registryName);
            if (_info != null) writer.Write("/Info({0})", _info);
            if (_destOutputProfile != null) writer.Write("/DestOutputProfile {0} 0 R", _streamId);
            // A null subtype falls back to GTS_PDFX.
            writer.Write("/Type/OutputIntent/S/{0}", _intentSubtype ?? "GTS_PDFX");
        }

        public void WriteStream(PdfStreamWriter writer)
        {
            // With no profile, no object is written and _streamId stays -1, which Write then never
            // needs.
            if (_destOutputProfile == null)
            {
                return;
            }
            writer.StartObj();
            _streamId = writer.GetCurrentObjectID();

            var compressStream = _destOutputProfile.Compress();
            writer.WriteLine("<<", compressStream.Length);
            writer.WriteLine("/Filter /FlateDecode");
            // Length is the compressed byte count, because the stream body holds the compressed
            // bytes that the FlateDecode filter names.
            writer.WriteLine("/Length {0}", compressStream.Length);
            // The component count is always written as 3, whatever the profile holds.
            writer.WriteLine("/N 3", compressStream.Length);
            writer.WriteLine(">>");

            writer.WriteLine("stream");
            writer.Write(compressStream);
            writer.WriteEndStreamLine();
            writer.EndObj();
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office.CustomUI;
using DocumentFormat.OpenXml.Math;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Word;



namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides conversion between MathML and math elements.
    /// </summary>
    public class MathMLConverter
    {
        /// <summary>
        /// Compiled stylesheets are cached per name because loading and compiling XSLT is costly;
        /// the dictionary is not synchronized, so one instance should not be shared across threads.
        /// </summary>
        readonly Dictionary<string, XslCompiledTransform> transforms = new Dictionary<string, XslCompiledTransform>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MathMLConverter" /> class.
        /// </summary>
        public MathMLConverter()
        {
        }

        /// <summary>
        /// Converts the specified <see cref="ContentObject"/> to MathML.
        /// </summary>
        /// <param name="content">A <see cref="ContentObject" />, e.g. an <see cref="OMathParagraph"/>, <see cref="OMath"/> or
        /// <see cref="OMathElement"/>, to convert.</param>
        /// <param name="result">An <see cref="XmlWriter" /> to write the MathML result.</param>
        public void ToMathML(ContentObject content, XmlWriter result)
        {
            OpenXmlElement element = ToOpenXmlElement(content);
            Transform(element, result);
        }

        /// <summary>
        /// Converts the specified <see cref="RangeBase"/> to MathML.
        /// </summary>
        /// <param name="range">A <see cref="RangeBase"/> to convert.</param>
        /// <param name="result">An <see cref="XmlWriter" /> to write the MathML result.</param>
        public bool ToMathML(RangeBase range, XmlWriter result)
        {
            // Returns false instead of writing anything when the range holds no math the builder
            // can write.
            OpenXmlElement element = ToOpenXmlElement(range);
            if (element == null)
                return false;
            Transform(element, result);
            return true;
        }

        /// <summary>
        /// Converts the specified MathML to a <see cref="OMath"/>.
        /// </summary>
        /// <param name="mathML">An <see cref="XmlReader"/> to read the MathML.</param>
        /// <param name="to">The <see cref="OMath"/> to write the result.</param>
        /// <returns>The resulting <see cref="OMath"/>.</returns>
        public OMath FromMathML(XmlReader mathML, OMathParagraph to)
        {
            // Takes the first created object as the OMath; this assumes the builder produced at
            // least one.
            return (OMath)FromMathML(mathML, to.GetRange(), BuiltInEquationBuilder.TryInsertOMath, null)[0];
        }

        /// <summary>
        /// Converts the specified MathML to <see cref="ContentObject"/>s.
        /// </summary>
        /// <param name="mathML">An <see cref="XmlReader"/> to read the MathML.</param>
        /// <param name="to">The <see cref="OMath"/> to write the result.</param>
        /// <returns>The array of <see cref="ContentObject"/>s that were created.</returns>
        public ContentObject[] FromMathML(XmlReader mathML, OMath to)
        {
            // Passes no creator and no location, so content is added straight into the existing
            // OMath range.
            return FromMathML(mathML, to.GetRange(), null, null);
        }

        /// <summary>
        /// Converts the specified MathML to a <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="mathML">An <see cref="XmlReader"/> to read the MathML.</param>
        /// <param name="to">The <see cref="OMathElement"/> to write the result.</param>
        /// <returns>The array of <see cref="ContentObject"/>s that were created.</returns>
        public ContentObject[] FromMathML(XmlReader mathML, OMathElement to)
        {
            return FromMathML(mathML, to.GetRange(), null, null);
        }

        /// <summary>
        /// Converts the specified MathML to <see cref="ContentObject"/>s.
        /// </summary>
        /// <param name="mathML">An <see cref="XmlReader"/> to read the MathML.</param>
        /// <param name="range">A <see cref="RangeBase"/> receiving the result.</param>
        /// <param name="location">A <see cref="InsertLocation"/> where the result should reside.</param>
        /// <returns>The array of <see cref="ContentObject"/>s that were created.</returns>
        public ContentObject[] FromMathML(XmlReader mathML, RangeBase range, InsertLocation location = InsertLocation.End)
        {
            return FromMathML(mathML, range, BuiltInEquationBuilder.TryInsertOMath, location);
        }

        private ContentObject[] FromMathML(XmlReader mathML, RangeBase range, Func<RangeBase, InsertLocation, ContentObject> create, InsertLocation? location)
        {
            // MathML is first turned into OMML text by the mml2omml stylesheet, then parsed as an
            // OfficeMath element so its children can be rebuilt as content objects.
            var officeMath = new OfficeMath(GetMathMLStringFromXmlReader(mathML));
            BuiltInEquationBuilder helper = new BuiltInEquationBuilder();
            return helper.InsertElements(officeMath.Elements(), range, create, location);
        }

        private void Transform(OpenXmlElement element, XmlWriter result)
        {
            // The element is serialized and re-read because XslCompiledTransform needs an
            // XmlReader input rather than an OpenXml element.
            var source = element.OuterXml;

            using (System.IO.TextReader sourceReader = new StringReader(source))
            using (XmlReader reader = XmlReader.Create(sourceReader))
            {
                var transform = GetTransform("omml2mml");
                transform.Transform(reader, result);
            }
        }

        string GetMathMLStringFromXmlReader(XmlReader mathmlXmlReader)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            // The StreamReader wraps the same stream the writer fills; the writer is disposed
            // last, after the read.
            using (var memoryStream = new MemoryStream())
            using (var sr = new StreamReader(memoryStream, Encoding.UTF8))
            using (var writer = XmlWriter.Create(memoryStream, settings))
            {
                var transform = GetTransform("mml2omml");
                transform.Transform(mathmlXmlReader, writer);
                // The stream is rewound before reading; this relies on the writer having flushed
                // its output by then.
                memoryStream.Seek(0, SeekOrigin.Begin);
                return sr.ReadToEnd();
            }
        }

        XslCompiledTransform GetTransform(string xsltName)
        {
            XslCompiledTransform result;

            if (!transforms.TryGetValue(xsltName, out result))
            {
                result = LoadTransform(xsltName);
                transforms.Add(xsltName, result);
            }

            return result;
        }

        static OpenXmlElement ToOpenXmlElement(ContentObject source)
        {
            // A placeholder root gives the builder somewhere to append; the builder's returned
            // element is what gets transformed.
            var baseElement = new OpenXmlUnknownElement("dummy");
            BuiltInEquationBuilder converter = new BuiltInEquationBuilder();
            return converter.ConvertContent(baseElement, source);
        }

        static OpenXmlElement ToOpenXmlElement(RangeBase source)
        {
            var baseElement = new OpenXmlUnknownElement("range");
            BuiltInEquationBuilder converter = new BuiltInEquationBuilder();
            return converter.TryConvertRange(baseElement, source) ? baseElement : null;
        }

        static XslCompiledTransform LoadTransform(string xsltName)
        {
            var transform = new XslCompiledTransform();
            using (var s = GetStream(xsltName))
            using (var reader = XmlReader.Create(s))
                transform.Load(reader);
            return transform;
        }

        static Stream GetStream(string xsltName)
        {
            var assembly = typeof(MathMLConverter).Assembly;
            // The stylesheets are embedded resources named by this prefix; an unknown name makes
            // the stream null and the load fails.
            var name = "GrapeCity.Documents.Word.Converters.MathML." + xsltName + ".xsl";
            return assembly.GetManifestResourceStream(name);
        }
    }
}

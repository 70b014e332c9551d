using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes the shared styles.
    /// </summary>
    [Serializable]
    public sealed class StyleSheet : List<Style>
    {
        /// <summary>
        /// Provides the minimal support of styles that are not yet supported by the report in hierarchy. 
        /// </summary>
        public bool AutoUpgrade { get; set; }

        /// <summary>
        /// Returns a contained Style with the specified name.
        /// </summary>
        public Style this[string styleName]
        {
            // Returns the first match or null when no style has that name; Load prevents
            // duplicates only for loaded sheets.
            get { return this.FirstOrDefault(x => x.Name == styleName); }
        }

        /// <summary>
        /// Loads a StyleSheet from provided stream.
        /// </summary>
        /// <param name="stream">The stream to read</param>
        /// <returns>A StyleSheet that contains styles</returns>        
        public static StyleSheet Load(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // A second SerializationContext is created for the reader, so the two contexts are
            // separate instances.
            SerializationContext factory = new SerializationContext();
            // XmlResolver set to null stops the reader from resolving external entities or DTDs.
            using (NamespaceMappingXmlReader r = new NamespaceMappingXmlReader(new XmlTextReader(stream) { XmlResolver = null }, new SerializationContext()))
            {
                StyleSheet styleSheet = (StyleSheet)factory.Surrogates.GetSurrogate(typeof(StyleSheet)).Read(r);
                // Names are checked before parents are linked, so lookups by name in SetParents
                // are unambiguous.
                foreach (Style style in styleSheet)
                    styleSheet.CheckStyleName(style.Name, style);
                // Hierarchy checks need ParentStyle set, so SetParents must run first.
                styleSheet.SetParents();
                foreach (var styleData in styleSheet)
                    CheckStyleHierarchy(styleData);
                return styleSheet;
            }
        }

        /// <summary>
        /// Saves this StyleSheet to provided stream.
        /// </summary>
        /// <param name="stream">The stream to write</param>
        public void Save(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            // Written as UTF-16; disposing the writer also closes the stream passed in.
            using (XmlTextWriter w = new XmlTextWriter(stream, System.Text.Encoding.Unicode))
            {
                w.Formatting = Formatting.Indented;
                SerializationContext factory = new SerializationContext();
                factory.Surrogates.GetSurrogate(typeof(StyleSheet)).Write(this, w);
            }
        }

        private void SetParents()
        {
            foreach (Style style1 in this)
            {
                string currentParentName = style1.ParentName;
                // Only an empty ParentName is skipped; a null one reaches the lookup, and a name
                // with no match leaves ParentStyle null.
                if (!(currentParentName != string.Empty))
                    continue;
                style1.ParentStyle = this.FirstOrDefault(x => x.Name == currentParentName);
            }
        }

        private void CheckStyleName(string styleName, Style ignoringStyle)
        {
            if (styleName == null)
                throw new ArgumentNullException(nameof(styleName));

            if (ignoringStyle == null)
                throw new ArgumentNullException(nameof(ignoringStyle));

            // Compared by reference so a style does not conflict with itself; the throw happens on
            // the first duplicate found.
            if (this.Any(style => (object)style != (object)ignoringStyle && style.Name == styleName))
                throw new Exception("Another style with same name already exists");
        }

        /// <summary>
        /// Walks up the parent chain until null. A loop that returns to this style, or to an
        /// ancestor already passed, throws.
        /// </summary>
        private static void CheckStyleHierarchy(Style style)
        {
            var visited = new List<Style>();
            Style styleData = style;
            do
            {
                styleData = styleData.ParentStyle;
                if ((object)style == (object)styleData || visited.Any(v => (object)v == (object)styleData))
                    throw new Exception("Cyclic hierarchy of styles!");
                visited.Add(styleData);
            }
            while (styleData != null);
        }
    }
}

/*
 * Describes an assembly that a snippet references, together with a URL, both starting as empty
 * strings. Each setter fires its own change hook only when the value differs, and CompareTo orders
 * references by assembly name alone, ignoring case and the URL.
 */
using System;
using System.ComponentModel;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetReference : ICodeSnippetReference
    {
        private string assembly = string.Empty;
        private string url = string.Empty;
        protected virtual void OnAssemblyChanged()
        {}
        protected virtual void OnUrlChanged()
        {}
        public CodeSnippetReference()
        {}
        public virtual string Assembly
        {
            get {
                return assembly;
            }
            set {
                // Ordinal check: reassigning the same name is a no-op, while a case-only change
                // still fires OnAssemblyChanged.
                if (assembly != value) {
                    assembly = value;
                    OnAssemblyChanged();
                }
            }
        }
        public virtual string Url
        {
            get {
                return url;
            }
            set {
                // Same rule as Assembly, and a URL change never fires OnAssemblyChanged.
                if (url != value) {
                    url = value;
                    OnUrlChanged();
                }
            }
        }
        public virtual int CompareTo(object value)
        {
            int result;
            if (value is ICodeSnippetReference) {
                // Two references with the same assembly but different URLs compare as 0, and
                // "System.Xml" equals "system.xml"; a null assembly sorts first.
                result = string.Compare(assembly, ((ICodeSnippetReference) value).Assembly, true);
            }
            else {
                // Null or any non-reference value is rejected instead of ordered.
                throw new ArgumentException();
            }
            return result;
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISerializationInfo SerializationInfo
        {
            get {
                return new XmlCodeSnippetReferenceInfo(this);
            }
            set {
                // The value isn't stored; it only gets FixupReferences with this reference.
                value.FixupReferences(this);
            }
        }
    }
}

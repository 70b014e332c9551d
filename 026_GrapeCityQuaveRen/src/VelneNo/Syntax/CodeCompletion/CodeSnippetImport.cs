/*
 * Records one namespace a snippet imports, starting as an empty string. The setter fires
 * OnNamespaceChanged only on a real change, and CompareTo orders imports by namespace ignoring
 * case, so sorting a list of them gives case-insensitive alphabetical order.
 */
using System;
using System.ComponentModel;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetImport : ICodeSnippetImport
    {
        private string nspace = string.Empty;
        protected virtual void OnNamespaceChanged()
        {}
        public CodeSnippetImport()
        {}
        public virtual string Namespace
        {
            get {
                return nspace;
            }
            set {
                // The check uses ordinal equality, so assigning the same text again is a no-op
                // while a case-only change still fires the hook.
                if (nspace != value) {
                    nspace = value;
                    OnNamespaceChanged();
                }
            }
        }
        public virtual int CompareTo(object value)
        {
            int result;
            if (value is ICodeSnippetImport) {
                // "System" and "system" compare as 0 here even though the setter treats them as
                // different; a null namespace sorts before any string.
                result = string.Compare(nspace, ((ICodeSnippetImport) value).Namespace, true);
            }
            else {
                // Anything that isn't an import, including null, is rejected instead of ordered.
                throw new ArgumentException();
            }
            return result;
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ISerializationInfo SerializationInfo
        {
            get {
                return new XmlCodeSnippetImportInfo(this);
            }
            set {
                value.FixupReferences(this);
            }
        }
    }
}

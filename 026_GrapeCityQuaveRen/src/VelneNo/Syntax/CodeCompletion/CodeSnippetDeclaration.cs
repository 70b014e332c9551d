/*
 * Holds a snippet declaration's literals and objects, each in its own list created with the
 * instance and handed out by reference, so callers fill them through the lists' add and insert
 * methods. Serialization goes through an XML info object built fresh on every read.
 */
using System;
using System.ComponentModel;
using VelneNo.Common;
using VelneNo.Syntax.Serialization;
namespace VelneNo.Syntax.CodeCompletion
{
    internal class CodeSnippetDeclaration : ICodeSnippetDeclaration
    {
        /// <summary>
        /// Assigned only here, so Literals returns the same list for the declaration's whole
        /// lifetime.
        /// </summary>
        private ICodeSnippetLiterals literals = new CodeSnippetLiterals();
        private ICodeSnippetObjects objects = new CodeSnippetObjects();
        protected virtual void OnSnippetLiteralsChanged()
        {}
        protected virtual void OnSnippetObjectsChanged()
        {}
        public CodeSnippetDeclaration()
        {}
        public virtual ICodeSnippetLiterals Literals
        {
            get {
                return literals;
            }
        }
        public virtual ICodeSnippetObjects Objects
        {
            get {
                return objects;
            }
        }
        public virtual int CompareTo(object value)
        {
            throw new System.ArgumentException();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public ISerializationInfo SerializationInfo
        {
            get {
                return new XmlCodeSnippetDeclarationInfo(this);
            }
            // The setter keeps no reference to the value; it only calls FixupReferences on it with
            // this declaration.
            set {
                value.FixupReferences(this);
            }
        }
    }
}

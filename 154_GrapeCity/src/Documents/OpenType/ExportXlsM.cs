/*
 * Declares only interfaces, no implementations: a tree of nodes whose members all extend
 * IWritable, so any node can write itself to a TextWriter while an ITextFormatter supplies
 * joining, wrapping, prefixing and escaping. IRenderable adds a RenderContent, and INode adds
 * options, a settable name, a parent link and a StyleSheet. Containers expose a read-only
 * INodeCollection and make new children through INodeFactory.Create, and IRootNode adds an
 * ICanBeEmpty checker. IPropertyBag joins a node to IDataRecord, a string-keyed record of IEntry
 * items, and adds font and text properties. IShapeFactory builds an IResultProvider from syntax
 * nodes or from formula operands.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Adds only an emptiness test to a writable, renderable item.
    /// </summary>
    internal interface ICanBeEmpty : IRenderable, IWritable
    {
        bool IsEmpty();
    }
    internal interface INamedDisplay : IRenderable, IWritable
    {
        string Title { get; }

        string Description { get; }
    }
    internal interface ILabeledValue : IRenderable, IWritable
    {
        string Label { get; }

        string Value { get; }

        bool IsVisible { get; }
    }
    internal interface IStyledContent : IRenderable, IWritable
    {
        TextStyle Style { get; }

        string Text { get; }
    }
    internal interface IWritable
    {
        /// <summary>
        /// The formatter is passed on each call, so one node can be written in different forms
        /// depending on which formatter the caller hands in.
        /// </summary>
        void Write(TextWriter textWriter, ITextFormatter codeGenerator);
    }
    internal interface ITextFormatter
    {
        string JoinNodes(IEnumerable<IWritable> nodes);
        string JoinNodesInline(IEnumerable<IWritable> nodes);
        string Wrap(string id, string name, bool enabled);
        string JoinStrings(IEnumerable<string> values);
        /// <summary>
        /// Takes two flags and a name together with the members to format, and returns the block as
        /// a string rather than writing it.
        /// </summary>
        string FormatBlock(bool list, bool readableList, string docName, IEnumerable<IWritable> members);
        string Concat(string str, string suffix);
        string Combine(string str, string other);
        string Combine(string str, string first, string second);
        string Prefix(string str, IWritable instance);
        string Escape(string str);
    }
    internal interface IRenderable : IWritable
    {
        RenderContent Content { get; }
    }
    internal interface IShapeFactory
    {
        IResultProvider CreateFromNodes(IEnumerable<SyntaxNode> nodes);
        IResultProvider CreateFromArray(FormulaOperand[] operands);
    }
    internal interface INode : IRenderable, IWritable
    {
        NodeOptions Options { get; }

        string Name { get; set; }

        INode Parent { get; }

        StyleSheet Metadata { get; }
    }
    /// <summary>
    /// Gives only indexing, a count and enumeration, with no add or remove; removal goes through
    /// IContainerNode.RemoveAt.
    /// </summary>
    internal interface INodeCollection : IEnumerable<INode>, IEnumerable
    {
        INode this[int index] { get; }

        int Count { get; }
    }
    internal interface INamedNode : INode, IRenderable, IWritable
    {
        string Identifier { get; set; }
    }
    internal interface IStyledNode : IContainerNode, INode, IRenderable, IWritable, INodeFactory
    {
        string Caption { get; set; }
    }
    internal interface IPropertyBag : INode, IRenderable, IWritable, IDataRecord, IEnumerable<IEntry>, IEnumerable
    {
        string FontFamily { get; set; }

        string FontWeight { get; set; }

        string FontSize { get; set; }

        string ForeColor { get; set; }

        string LetterSpacing { get; set; }

        string TextAlign { get; set; }

        string Underline { get; set; }

        string Indent { get; set; }
    }
    internal interface IContainerNode : INode, IRenderable, IWritable, INodeFactory
    {
        INodeCollection Children { get; }

        /// <summary>
        /// Takes a start index, so a caller can search again past an earlier match to find later
        /// children with the same name.
        /// </summary>
        int FindIndex(string name, int startIndex);

        void RemoveAt(int index);
    }
    internal interface ILinkedNode : INode, IRenderable, IWritable
    {
        string Target { get; set; }

        LinkReference Link { get; }
    }
    internal interface IAttributeNode : INode, IRenderable, IWritable
    {
        string Key { get; set; }

        AttributeValue Data { get; set; }
    }
    /// <summary>
    /// Keeps its own Children collection instead of extending IContainerNode; rules are added as
    /// strings, removed by name and fetched back by name as IAttributeNode.
    /// </summary>
    internal interface IRuleSet : INode, IRenderable, IWritable
    {
        string Selector { get; set; }

        INodeCollection Children { get; }

        void Add(string rule);

        void Remove(string name);

        IAttributeNode GetRule(string name);
    }
    internal interface ITitled : INode, IRenderable, IWritable
    {
        string Heading { get; }
    }
    /// <summary>
    /// Exposes a Link of the same type as ILinkedNode, but does not inherit that interface.
    /// </summary>
    internal interface IDocumentNode : IStyledNode, IContainerNode, INode, IRenderable, IWritable, INodeFactory
    {
        LinkReference Link { get; }
    }
    internal interface IRangeNode : INode, IRenderable, IWritable
    {
        string Prefix { get; set; }

        string Suffix { get; set; }
    }
    internal interface ITaggedNode : INode, IRenderable, IWritable
    {
        string Tag { get; set; }
    }
    internal interface INodeFactory
    {
        INode Create(NodeOptions options);
    }
    internal interface IConfigurable : INode, IRenderable, IWritable
    {
        string Kind { get; set; }

        IStyledContent Block { get; set; }
    }
    /// <summary>
    /// A styled container that also exposes an ICanBeEmpty checker.
    /// </summary>
    internal interface IRootNode : IStyledNode, IContainerNode, INode, IRenderable, IWritable, INodeFactory
    {
        ICanBeEmpty Checker { get; }
    }
    /// <summary>
    /// Offers both a string indexer and the named lookups Lookup, Resolve and Find, and enumerates
    /// its IEntry items.
    /// </summary>
    internal interface IDataRecord : IEnumerable<IEntry>, IEnumerable
    {
        string this[string propertyName] { get; }

        int Size { get; }

        string Lookup(string name);

        string Resolve(string name);

        /// <summary>
        /// The priority parameter defaults to null, so callers may leave it out.
        /// </summary>
        void Assign(string name, string value, string priority = null);

        string Find(string name);
    }
    internal interface IEntry : IRenderable, IWritable
    {
        string Key { get; }

        string Value { get; }

        bool IsHidden { get; }
    }
    /// <summary>
    /// Result returns a single PropertyDefinition, and Fetch looks one up by name.
    /// </summary>
    internal interface IResultProvider
    {
        string Code { get; }

        PropertyDefinition Result { get; }

        PropertyDefinition Fetch(string name);
    }
}

/*
 * Small interfaces for the text, link and parent/child roles of nodes in a tree.
 */
using System.Collections.Generic;

interface ITextContent
{
	string Text { get; set; }
}

interface IHyperlink
{
	string Href { get; set; }
}

interface ITreeNode
{
	ITreeNode Parent { get; }
	void AddChild(ITreeChild ch);
	IEnumerable<ITreeChild> Children { get; }
	void ClearChildren();
}

/*
 * Represents a group that holds child nodes and links nested groups back to itself. Children live
 * in a list created on first add, so an empty group allocates nothing. clip-path is appended to
 * the inherited attributes only when set.
 */
using System.Collections.Generic;
using System.Linq;

internal class GroupElement : AttributedElement, ITreeNode
{
    IList<ITreeChild> _children;

    public GroupElement(string id) : base(id) 
    {
    }

    public override string Name {
        get { return "g"; }
    }

    public ITreeNode Parent { get; private set; }

    public void AddChild(ITreeChild ch)
    {
        if (_children == null) 
        {
            _children = new List<ITreeChild>();
        }
        _children.Add(ch);
        // Only GroupElement children get their Parent set; other child types are stored without a
        // back link.
        var childEl = ch as GroupElement;
        if (childEl != null)
        {
            childEl.Parent = this;
        }
    }

    public override IEnumerable<ITreeChild> Children
    {
        get 
        {
            var children = _children;
            return children ?? Enumerable.Empty<ITreeChild>();
        }
    }

    public void ClearChildren()
    {
        // Dropping the list rather than emptying it means the next AddChild starts a fresh one.
        _children = null;
    }

    public UrlReference? ClipPath { get; set; }

    protected override IEnumerable<KeyValuePair<string,string>> Attributes
    {
        get
        {
            foreach(var a in base.Attributes)
            {
                yield return a;
            }
            if (ClipPath.HasValue)
            {
                yield return new KeyValuePair<string, string>("clip-path", ClipPath.Value);
            }
        }
    }
}

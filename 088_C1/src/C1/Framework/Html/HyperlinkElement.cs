/*
 * An invisible element that carries hyperlink data, href, target and name, plus a Start flag, and
 * does not render anything itself.
 */
using System;

namespace C1.Framework.Html
{
    internal class HyperlinkElement : Element
    {
        string _href, _target, _name;
        bool _start;

        public HyperlinkElement()
        {
            Visible = false;
        }

        public string HRef
        {
            // The getters return an empty string, never null, when no value was set.
            get { return (_href == null) ? String.Empty : _href; }
            set { _href = value; }
        }
        public string Target
        {
            get { return (_target == null) ? String.Empty : _target; }
            set { _target = value; }
        }
        public string Name
        {
            get { return (_name == null) ? String.Empty : _name; }
            set { _name = value; }
        }
        public bool Start
        {
            get { return _start; }
            set { _start = value; }
        }
    }
}

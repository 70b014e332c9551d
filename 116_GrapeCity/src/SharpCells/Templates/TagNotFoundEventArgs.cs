/*
 * Carries a tag name and its argument list to TagNotFound handlers and gives back whatever value a
 * handler stores in Value.
 */
using System;

namespace GrapeCity.SharpCells.Templates
{
    internal class TagNotFoundEventArgs : EventArgs
    {
        private string tagName;
        System.Collections.ArrayList tagArguments;
        object value;

        public string TagName
        {
            get { return tagName; }
            set { tagName = value; }
        }
        public System.Collections.ArrayList TagArguments
        {
            get
            {
                // Created on first read, so callers always get a list they can add to; there is no
                // setter.
                if (tagArguments == null)
                    tagArguments = new System.Collections.ArrayList();
                return tagArguments;
            }
        }
        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}

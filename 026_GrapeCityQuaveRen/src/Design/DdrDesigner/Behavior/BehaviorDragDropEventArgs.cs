/*
 * Event data that gives a drag-drop handler the collection of dragged components; the constructor
 * keeps the given reference unchecked, and DragComponents returns it.
 */
using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    public class BehaviorDragDropEventArgs : EventArgs
    {
        private readonly ICollection dragComponents;

        public BehaviorDragDropEventArgs(ICollection dragComponents)
        {
            this.dragComponents = dragComponents;
        }

        public ICollection DragComponents
        {
            get
            { return this.dragComponents; }
        }
    }
}

using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Defines the interface for any ribbon item.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonItem : ISupportDpi
    {
        /// <summary>
        /// Whether the control is initializing.
        /// </summary>
        bool Initializing { get; }

        /// <summary>
        /// Gets an item name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets or sets a reference to the parent RIbbonControl.
        /// </summary>
        IRibbonControl RibbonControl { get; set; }

        /// <summary>
        /// Gets a value indicating whether the parent are visible.
        /// </summary>
        bool ParentVisible { get; }
        /// <summary>
        /// This notification takes no arguments. An implementation must read ParentVisible itself
        /// to learn the new state, so update that value before calling it. Items whose own
        /// visibility depends on the parent should refresh here rather than cache the old value.
        /// </summary>
        void OnParentVisibleUpdated();
        /// <summary>
        /// Gets an owner which owns this item (or list of subitems) or null if doesn't has owner.
        /// </summary>
        IRibbonItem Owner { get; }

        /// <summary>
        /// Gets the RibbonItemType that represents this type.
        /// </summary>
        RibbonItemTypeCode TypeCode { get; }
        /// <summary>
        /// Gets an associated element.
        /// </summary>
        C1.Framework.Element ThisElement { get; }

        /// <summary>
        /// Gets an text which label the item.
        /// </summary>
        string TextLabel { get; }

        /// <summary>
        /// Adds the item into a list.
        /// </summary>
        void SetOwner(IRibbonItem owner, CollectionBase ownerCollection);

        /// <summary>
        /// Retrieves all items in the list type.
        /// </summary>
        RibbonItemCollectionBase GetItems(ItemListType listType);


        /// <summary>
        /// Retrieves all elements in the list type.
        /// </summary>
        C1.Framework.ElementList GetElements(ItemListType listType);

        /// <summary>
        /// Gets the container of this item.
        /// </summary>
        IContainer Container { get; }

        /// <summary>
        /// Gets a list of IItem types which can be instantiated in associated Items collection editor 
        /// for the items list specified by the listType parameter.
        /// </summary>
        System.Type[] GetEditorNewItemTypes(ItemListType listType);
        /// <summary>
        /// Validity depends on listType, so pass the list the item is going into, such as Items,
        /// RightPaneItems or ExtraItems, not the list it comes from. GetEditorNewItemTypes lists
        /// the types the collection editor offers. This method judges a concrete instance, so check
        /// it before adding an item obtained any other way.
        /// </summary>
        bool IsValidItem(IRibbonItem item, ItemListType listType);
        /// <summary>
        /// Gets caption of the Items collection editor for the items list specified by the listType parameter. (e.g. "GroupButton Menu Items Collection Editor")
        /// </summary>
        string GetEditorCaption(ItemListType listType);
        /// <summary>
        /// Gets a value indicating whether the item should be displayed.
        /// </summary>
        bool Visible { get; }
    }
    /// <summary>
    /// Defines the interface for the items supporting Deserialization events.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISupportDeserialization
    {
        /// <summary>
        /// Raises Item Deserialized event.
        /// </summary>
        /// <param name="e">DeserializedItemEventArgs arguments for the event.</param>
        void RaiseItemDeserialized(ItemDeserializedEventArgs e);
        /// <summary>
        /// Raises ControlHostFromXml event.
        /// </summary>
        /// <param name="e">ControlNodeEventArgs arguments for the event.</param>
        void RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e);

        /// <summary>
        /// Raises GroupDeserialized event.
        /// </summary>
        /// <param name="e">GroupDeserializedEventArgs arguments for the event.</param>
        void RaiseGroupDeserialized(GroupDeserializedEventArgs e);

        /// <summary>
        /// Raises TabDeserialized event.
        /// </summary>
        /// <param name="e">TabDeserializedEventArgs arguments for the event.</param>
        void RaiseTabDeserialized(TabDeserializedEventArgs e);

        /// <summary>
        /// Raises TabGroupDeserialized event.
        /// </summary>
        /// <param name="e">TabGroupDeserializedEventArgs arguments for the event.</param>
        void RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e);
    }
}

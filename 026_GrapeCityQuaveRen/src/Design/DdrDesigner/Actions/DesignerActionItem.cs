using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
    /// <summary>
    ///     Defines a common base class for <see cref="DesignerActionItem" /> derived types.
    /// </summary>
    public abstract class DesignerActionItem
    {
        /// <summary>
        /// Base for every smart-tag entry. Only the display name is required; category and
        /// description may be null and are returned as given.
        /// </summary>
        private bool allowAssociate;
        private readonly string category;
        private readonly string description;
        private readonly string displayName;
        private readonly HybridDictionary properties;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionItem" /> class.
        /// </summary>
        /// <param name="displayName">
        ///     The display name of the <see cref="DesignerActionItem" /> to be displayed by the smart tag panel.
        /// </param>
        /// <param name="category">The category of the action item.</param>
        /// <param name="description">A description of the <see cref="DesignerActionItem" />.</param>
        protected DesignerActionItem( string displayName, string category, string description )
        {
            // A null display name is rejected here, so every derived item, including the
            // descriptor-based property item, always has one.
            if ( displayName == null )
            {
                throw new System.ArgumentNullException( "displayName" );
            }
            this.displayName = displayName;
            this.category = category;
            this.description = description;
            // HybridDictionary keeps a small list for a few entries and switches to a hashtable as
            // it grows, so per-item bags that usually hold nothing stay cheap.
            properties = new HybridDictionary();
        }

        /// <summary>
        ///     Gets a value indicating whether the action items created from the return value of a method should be associated
        ///     with this action item. If <see langword="true" />, the created <see cref="DesignerActionItem" />s will appear in
        ///     the smart tag panel positioned physically with this item.
        /// </summary>
        /// <value>
        ///     <see langword="true" /> if the created <see cref="DesignerActionItem" />s should be rendered next to the invoking item; otherwise, <see langword="false" /> .
        ///     The default is <see langword="false" />.<see langword=" For example, if you set this property to " />true<see langword=" in a " />DesignerActionMethodItem<see langword="  " />that returns a <see cref="DesignerActionPropertyItem" />, the property's value field will be rendered beside the <see cref="DesignerActionMethodItem" />.
        /// </value>
        public bool AllowAssociate
        {
            get { return allowAssociate; }
            set { allowAssociate = value; }
        }

        /// <summary>
        ///     Gets the display category to which the action item belongs.
        /// </summary>
        /// <value>Returns the value of the <paramref name="category" /> parameter.</value>
        public virtual string Category
        {
            get { return category; }
        }

        /// <summary>
        ///     Gets the description of the designer action.
        /// </summary>
        /// <value>The description of the <see cref="DesignerActionItem" />.</value>
        public virtual string Description
        {
            get { return description; }
        }

        /// <summary>
        ///     Gets the display name of the action item to be displayed by the smart tag panel.
        /// </summary>
        /// <value>The display name of the <see cref="DesignerActionItem" />.</value>
        public virtual string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        ///     Returns a collection of runtime-defined properties for <see cref="DesignerActionItem" />.
        /// </summary>
        /// <value>
        ///     A <see cref="System.Collections.Specialized.HybridDictionary" /> representing the properties of the action
        ///     item.
        /// </value>
        public IDictionary Properties
        {
            // The dictionary is returned live, so callers add and remove entries on it directly.
            get { return properties; }
        }
    }

    /// <summary>
    ///     Defines an ordered, read-only collection of <see cref="DesignerActionItem" /> objects.
    /// </summary>
    public sealed class DesignerActionItemCollection : System.Collections.CollectionBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionItemCollection" /> class.
        /// </summary>
        public DesignerActionItemCollection()
        {
        }

        /// <summary>
        ///     Adds a <see cref="DesignerActionItem" /> to the collection.
        /// </summary>
        /// <param name="value">The <see cref="DesignerActionItem" /> to add to the collection. </param>
        /// <returns>The zero-based index of the added item.</returns>
        public int Add( DesignerActionItem value )
        {
            // Duplicates are allowed; adding the same item twice stores it twice.
            return InnerList.Add( value );
        }

        /// <summary>
        ///     Determines whether a specific action item is already contained in the collection.
        /// </summary>
        /// <param name="value">
        ///     The <see cref="DesignerActionItem" /> for which to search the collection.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the collection contains the object; otherwise, <see langword="false" />.
        /// </returns>
        public bool Contains( DesignerActionItem value )
        {
            // DesignerActionItem itself does not override Equals, so unless a derived type does,
            // lookup is by reference.
            return InnerList.Contains( value );
        }

        /// <summary>
        ///     Gets or sets a <see cref="DesignerActionItem" />.
        /// </summary>
        /// <param name="index">
        ///     The zero-based index of the <see cref="DesignerActionItem" /> to get or set. In C#, this property is
        ///     the indexer for the <see cref="DesignerActionItemCollection" />  class.
        /// </param>
        /// <value>
        ///     The <see cref="DesignerActionItem" /> at position <paramref name="index" />.
        /// </value>
        public DesignerActionItem this[ int index ]
        {
            // Uses as, so an entry that is not a DesignerActionItem reads back as null instead of
            // throwing.
            get { return InnerList[ index ] as DesignerActionItem; }
            set { InnerList[ index ] = value; }
        }

        /// <summary>
        ///     Removes the specified <see cref="DesignerActionItem" />.
        /// </summary>
        /// <param name="item">The <see cref="DesignerActionItem" /> to remove.</param>
        public void Remove( DesignerActionItem item )
        {
            // Only the first occurrence is removed; an item that is not present is ignored without
            // error.
            InnerList.Remove( item );
        }

        /// <summary>
        ///     Inserts the specified <see cref="DesignerActionItem" /> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where <paramref name="item" /> should be stored.</param>
        /// <param name="item">The <see cref="DesignerActionItem" /> to store.</param>
        public void Insert( int index, DesignerActionItem item )
        {
            // index may equal Count to append; outside 0..Count the ArrayList throws
            // ArgumentOutOfRangeException.
            InnerList.Insert( index, item );
        }

        /// <summary>
        ///     Gets the index in the collection of the specified <see cref="DesignerActionItem" />.
        /// </summary>
        /// <param name="item">The <see cref="DesignerActionItem" /> to find.</param>
        /// <returns>The zero-based index of item if found in the list; otherwise, -1.</returns>
        public int IndexOf( DesignerActionItem item )
        {
            return InnerList.IndexOf( item );
        }

        /// <summary>
        ///     Copies the contents of the collection to the specified array.
        /// </summary>
        /// <param name="items">The array to copy the collection to.</param>
        /// <param name="index">The zero-based index at which copying begins. </param>
        /// <returns>None.</returns>
        public void CopyTo( DesignerActionItem[] items, int index )
        {
            InnerList.CopyTo( items, index );
        }
    }

    /// <summary>
    ///     Represents the root class of the collection of <see cref="DesignerActionItem" /> objects.
    /// </summary>
    /// <overloads>
    ///     <summary>
    ///         Initializes a new instance of the <see cref="DesignerActionList" /> class.
    ///     </summary>
    /// </overloads>
    public class DesignerActionList
    {
        /// <summary>
        /// Holds the action items for one component. Items are built once by GetSortedActionItems
        /// and cached; the execution-context stack records which command is running while a handler
        /// executes.
        /// </summary>
        private bool autoShow;
        private readonly IComponent component;
        private DesignerActionItemCollection cachedActionItems;
        private readonly System.Collections.Stack executionContexts;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionList" /> class.
        /// </summary>
        public DesignerActionList( IComponent component )
        {
            // The component is required because GetService and the grid status check read its
            // Site.
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }
            this.component = component;
            executionContexts = new System.Collections.Stack();
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the smart tag panel should be immediately activated upon being shown for
        ///     the first time.
        /// </summary>
        /// <value>
        ///     <see langword="true" /> if the smart tag panel should be activated after being shown; otherwise, <see langword="false" />.
        ///     The default is  <see langword="false" />.
        /// </value>
        /// <remarks>
        ///     Set the <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList.AutoShow" />
        ///     property to determine whether the smart tag panel will be opened when the smart tag panel list is
        ///     displayed. This property is available for compatibility only and is not supported in  Microsoft Visual Studio .NET.
        /// </remarks>
        public virtual bool AutoShow
        {
            get { return autoShow; }
            set { autoShow = value; }
        }

        /// <summary>
        ///     Gets the component associated with the list.
        /// </summary>
        /// <value>The associated component.</value>
        /// <remarks>
        ///     You can get the <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList.Component" />
        ///     property to retrieve the associated component, which usually is the <see cref="P:System.ComponentModel.Design.IDesigner.Component" /> item whose  <see cref="P:System.ComponentModel.Design.IDesigner.ActionLists" /> property is being accessed. You can get this information to determine the displayed text to reflect the relative name of the component.
        /// </remarks>
        public IComponent Component
        {
            get { return component; }
        }

        /// <summary>
        ///     Returns a collection of design-time services.
        /// </summary>
        /// <param name="serviceType">
        ///     A <see cref="T:System.Type" /> indicating the service to be returned. The return value can be <c>null</c>.
        /// </param>
        /// <returns>A new service object of the type specified by <paramref name="serviceType" />.</returns>
        /// <remarks>
        ///     You can use this mechanism to retrieve specific  designer services from the <see cref="T:System.ComponentModel.Design.IDesignerHost" />.
        ///     To do this, call <see cref="M:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList.GetService(System.Type)" />
        ///     method and pass in the type of the service being
        ///     requested. The optional <paramref name="serviceType" /> parameter indicates the service type to be requested.
        /// </remarks>
        public object GetService( Type serviceType )
        {
            // An unsited component has no Site; that case logs and yields null instead of
            // throwing, so callers must handle null.
            if ( component.Site == null )
            {
                Trace.TraceError( "DesignerActionList.GetService: Component doesn't have site" );
                return null;
            }
            return component.Site.GetService( serviceType );
        }

        /// <summary>
        ///     Provides a collection of <see cref="DesignerActionItem" /> objects.
        /// </summary>
        /// <returns>A <see cref="DesignerActionItemCollection" /> containing the action items.</returns>
        /// <remarks>
        ///     Action items can be added to the  <see cref="DesignerActionItemCollection" /> class.
        /// </remarks>
        public virtual DesignerActionItemCollection GetSortedActionItems()
        {
            // The base list has no items. Returning null is allowed: SortedActionItems and
            // GetCommandItem treat it as an empty list.
            return null;
        }

        internal virtual DesignerActionItemCollection SortedActionItems
        {
            get
            {
                // Only a non-null result is cached. A null from GetSortedActionItems leaves the
                // cache empty, so the override is called again on every access until it returns a
                // collection. Once cached, later changes in what the override would return are not
                // seen.
                if ( cachedActionItems == null )
                {
                    cachedActionItems = GetSortedActionItems();
                }
                return cachedActionItems;
            }
        }

        internal virtual DesignerUICommandItem GetCommandItem( System.ComponentModel.Design.CommandID command )
        {
            // Goes through the cache so repeated command lookups do not rebuild the items.
            DesignerActionItemCollection items = SortedActionItems;
            if ( items == null )
            {
                return null;
            }
            foreach ( DesignerActionItem item in items )
            {
                DesignerUICommandItem commandItem = item as DesignerUICommandItem;
                // Non-command items are skipped. The first matching item in list order wins; later
                // items with an equal CommandID are never reached.
                if ( commandItem != null && commandItem.CommandID.Equals( command ) )
                {
                    return commandItem;
                }
            }
            return null;
        }

        internal virtual void PushExecutionContext( object context )
        {
            // Pushed before a handler runs and popped afterwards, so the top of the stack is the
            // command currently executing; nested executions stack up.
            executionContexts.Push( context );
        }

        internal object PopExecutionContext()
        {
            // Pop and Peek throw InvalidOperationException on an empty stack; call them only while
            // a command is executing.
            return executionContexts.Pop();
        }

        internal object PeekExecutionContext()
        {
            // Lets a handler shared by several commands read which command invoked it.
            return executionContexts.Peek();
        }

        /// <summary>
        ///     Creates items from a method attributed with <see cref="Tools.UICommandAttribute" />.
        /// </summary>
        /// <param name="ownerInstance">An instance of <see cref="DesignerActionList" /> defining the method.</param>
        /// <param name="items">
        ///     The list of commands to which <paramref name="ownerInstance" /> will add items
        ///     created from a method attributed with <see cref="Tools.UICommandAttribute" />.
        /// </param>
        protected void InferCommandItems( object ownerInstance, DesignerActionItemCollection items )
        {
            // ownerInstance is the delegate target and may differ from this list; the created
            // items are still attached to this list. Public and non-public instance methods are
            // scanned, but private methods declared on base classes are not returned. GetMethods
            // returns methods in no guaranteed order, so the order of the resulting items should
            // not be relied on.
            MethodInfo[] methods = ownerInstance.GetType()
                                                .GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            foreach ( MethodInfo methodInfo in methods )
            {
                // GetCustomAttributes with a type returns an array of that attribute type, so the
                // cast succeeds and an unattributed method gives an empty array, never null.
                // Passing false ignores attributes placed on a base declaration of an overridden
                // method.
                Tools.UICommandAttribute[] attributes =
                    methodInfo.GetCustomAttributes( typeof( Tools.UICommandAttribute ), false ) as Tools.UICommandAttribute[];
                if ( attributes.Length != 0 )
                {
                    // Each attribute on the method produces its own item, all bound to the same
                    // handler method.
                    for ( int i = 0; i < attributes.Length; i++ )
                    {
                        // A null or empty Name falls back to the method name, and a null or empty
                        // DisplayName falls back to that name; a method OnDelete with neither set
                        // shows as "OnDelete".
                        string name = attributes[ i ].Name == null || attributes[ i ].Name.Length == 0 ? methodInfo.Name : attributes[ i ].Name;
                        string displayName = attributes[ i ].DisplayName == null || attributes[ i ].DisplayName.Length == 0
                                                 ? name
                                                 : attributes[ i ].DisplayName;
                        // Commands outside the custom group are standard commands and take Visible
                        // and Latched from the attribute. Custom-group commands use a constructor
                        // without them and always start visible, enabled and not latched.
                        DesignerActionItem item;
                        //// Standard Command Set
                        if ( attributes[i].CommandGuid != Design.DdrDesigner.Services.Infrastructure.CommandConstants.CustomUICommandGroup )
                        {
                            // Handlers are bound by name on ownerInstance. CreateDelegate throws
                            // ArgumentException when no method of that name matches the
                            // MenuCommandHandler or MenuStatusCheck signature, so a misspelled
                            // status callback name fails here, at item creation. A null or empty
                            // callback name leaves the status callback unset.
                            item = new DesignerUICommandItem( this, name, displayName, attributes[ i ].CommandGuid, attributes[ i ].CommandId,
                                                            attributes[ i ].Visible, attributes[ i ].Latched,
                                                            Delegate.CreateDelegate( typeof( MenuCommandHandler ), ownerInstance,
                                                                                 methodInfo.Name ) as MenuCommandHandler,
                                                            attributes[ i ].UpateStatusCallbackName != null &&
                                                            attributes[ i ].UpateStatusCallbackName.Length > 0
                                                                ? Delegate.CreateDelegate( typeof( MenuStatusCheck ), ownerInstance,
                                                                                           attributes[ i ].UpateStatusCallbackName ) as
                                                                  MenuStatusCheck
                                                                : null );
                        }
                        else
                        {
                            ////  CustomUICommand Command Set
                            DesignerUICustomCommandItem item1 = new DesignerUICustomCommandItem( this, name, displayName, attributes[ i ].CommandGuid,
                                                            attributes[ i ].CommandId,
                                                            Delegate.CreateDelegate( typeof( MenuCommandHandler ), ownerInstance,
                                                                                 methodInfo.Name ) as MenuCommandHandler,
                                                            attributes[ i ].UpateStatusCallbackName != null &&
                                                            attributes[ i ].UpateStatusCallbackName.Length > 0
                                                                ? Delegate.CreateDelegate( typeof( MenuStatusCheck ), ownerInstance,
                                                                                           attributes[ i ].UpateStatusCallbackName ) as
                                                                  MenuStatusCheck
                                                                : null );
                            // Set the parentCommendID value
                            Tools.UICustomCommandAttribute uiCustomCommandLocation = attributes[ i ] as Tools.UICustomCommandAttribute;
                            // Parent and icon are read only when the attribute is a
                            // UICustomCommandAttribute; a plain UICommandAttribute in the custom
                            // group gets neither.
                            if ( uiCustomCommandLocation != null )
                            {
                                // Zero is treated as no parent, so the item keeps its default.
                                if ( uiCustomCommandLocation.ParentCommandId != 0 )
                                {
                                    item1.ParentCommandID = uiCustomCommandLocation.ParentCommandId;
                                }

                                // Only the first image attribute is used.
                                Tools.UICustomCommandImageAttribute[] attriImg =
                                    methodInfo.GetCustomAttributes( typeof( Tools.UICustomCommandImageAttribute ),
                                                                    false ) as Tools.UICustomCommandImageAttribute[];
                                if ( attriImg != null && attriImg.Length > 0 )
                                {
                                    // Loads the named manifest resource scoped to
                                    // ResourceLocator's namespace in that type's assembly. A
                                    // missing resource throws, and since nothing catches it here,
                                    // inference stops for all remaining methods.
                                    Bitmap img = new Bitmap( attriImg[ 0 ].ResourceLocator, attriImg[ 0 ].ImageResourceName );
                                    // Color.Transparent as the key colour means the bitmap's own
                                    // alpha is kept; any other value is made transparent in the
                                    // loaded image.
                                    if ( attriImg[ 0 ].TransparentColor != System.Drawing.Color.Transparent )
                                    {
                                        img.MakeTransparent( attriImg[ 0 ].TransparentColor );
                                    }
                                    item1.Icon = img;
                                }
                            }
                            item = item1;
                        }
                        // Items are appended to the caller's collection without checking for an
                        // existing item with the same command.
                        items.Add( item );
                    }
                }
            }
        }

        /// <summary>
        /// Status for commands in property lists of grid-hosted items. When the designer's parent
        /// grid has more than one cell selected, the command stays visible but is disabled. In
        /// every other case, including an unsited component, a missing host or a non-grid parent,
        /// it is visible and enabled. CommandState(false, false) is the (enabled, latched)
        /// overload, so it gives Visible true, Enabled false, Latched false.
        /// </summary>
        internal CommandState UpdateGridItemsPropertiesStatus( int cookie )
        {
            PageReportModel.ReportItem ri = component as PageReportModel.ReportItem;
            if ( ri != null && ri.Site != null )
            {
                System.ComponentModel.Design.IDesignerHost designerHost = (System.ComponentModel.Design.IDesignerHost)ri.Site.GetService( typeof( System.ComponentModel.Design.IDesignerHost ) );
                if ( designerHost != null )
                {
                    // The designer returned by the host is expected to be a Control; the grid is
                    // found as that control's parent.
                    System.Windows.Forms.Control selectedControl = designerHost.GetDesigner( component ) as System.Windows.Forms.Control;
                    if ( selectedControl != null && selectedControl.Parent != null )
                    {
                        GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.IGridUIAdapter gridUiAdapter =
                            selectedControl.Parent as GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.IGridUIAdapter;
                        if ( gridUiAdapter != null )
                        {
                            if ( gridUiAdapter.GetSelection().Cells.Length > 1 )
                            {
                                return new CommandState( false, false );
                            }
                        }

                    }
                }
            }
            // by default all commands will be enabled in Expression/Grid/CustomReportItem etc properties list (to disable it, set visible false) 
            return new CommandState( true, false );
        }
    }

    /// <summary>
    ///     Defines a strongly typed collection of <see cref="DesignerActionList" /> objects.
    /// </summary>
    public sealed class DesignerActionListCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Action lists for one component. When built with a service, Add and AddRange also
        /// register the lists with it, and clearing or OnRemove unregisters them. The service's own
        /// map builds these with a null service so its internal adds do not call back into the
        /// service.
        /// </summary>
        private readonly DesignerActionService actionListService;
        private readonly IComponent component;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionListCollection" /> class.
        /// </summary>
        public DesignerActionListCollection( IComponent component, DesignerActionService actionListService )
        {
            this.component = component;
            this.actionListService = actionListService;
        }

        /// <summary>
        ///     Gets a <see cref="DesignerActionList" />.
        /// </summary>
        /// <param name="index">
        ///     The zero-based index of the <see cref="DesignerActionList" /> to get. In C#, this property is
        ///     the indexer for the <see cref="DesignerActionListCollection" />  class.
        /// </param>
        /// <value>
        ///     The <see cref="DesignerActionList" /> at position <paramref name="index" />.
        /// </value>
        public DesignerActionList this[ int index ]
        {
            get { return InnerList[ index ] as DesignerActionList; }
            set { InnerList[ index ] = value; }
        }

        /// <summary>
        ///     Adds a <see cref="DesignerActionList" /> to the collection.
        /// </summary>
        /// <param name="value">The <see cref="DesignerActionList" /> to add to the collection. </param>
        /// <returns>The zero-based index of the added item.</returns>
        public int Add( DesignerActionList value )
        {
            // The list is stored locally first and then registered under this collection's
            // component. A null component reaching the service throws ArgumentNullException after
            // the local add has already happened.
            int i = InnerList.Add( value );
            if ( actionListService != null )
            {
                actionListService.Add( component, value );
            }
            return i;
        }

        /// <summary>
        ///     Copies the elements of an existing <see cref="DesignerActionListCollection" />  to the end of the collection.
        /// </summary>
        /// <param name="value">
        ///     The <see cref="DesignerActionList" />  elements to be copied to the end of the collection.
        /// </param>
        /// <returns>None.</returns>
        public void AddRange( DesignerActionListCollection value )
        {
            // The lists in value are appended in order; the service then receives the whole
            // collection in one call rather than each list separately.
            InnerList.AddRange( value );
            if ( actionListService != null )
            {
                actionListService.Add( component, value );
            }
        }

        /// <summary>
        ///     Removes the specified <see cref="DesignerActionList" />.
        /// </summary>
        /// <param name="item">The <see cref="DesignerActionList" /> to remove.</param>
        public void Remove( DesignerActionList item )
        {
            // Goes straight to InnerList, so OnRemove below does not run for this call.
            InnerList.Remove( item );
        }

        /// <summary>
        ///     Gets the index in the collection of the specified <see cref="DesignerActionList" />.
        /// </summary>
        /// <param name="item">The <see cref="DesignerActionList" /> to find.</param>
        /// <returns>The zero-based index of item if found in the list; otherwise, -1.</returns>
        public int IndexOf( DesignerActionList item )
        {
            return InnerList.IndexOf( item );
        }

        /// <summary>
        ///     Copies the contents of the collection to the specified array.
        /// </summary>
        /// <param name="actionLists">The array to copy the collection to.</param>
        /// <param name="index">The zero-based index at which copying begins. </param>
        /// <returns>None.</returns>
        public void CopyTo( DesignerActionList[] actionLists, int index )
        {
            InnerList.CopyTo( actionLists, index );
        }

        /// <summary>
        ///     Performs additional custom processes before inserting a new element into the <see cref="DesignerActionListCollection" />  instance.
        /// </summary>
        /// <param name="index">
        ///     The index of the <see cref="DesignerActionList" />  within the collection.
        /// </param>
        /// <param name="item">
        ///     The new value of the element at index.
        /// </param>
        /// <returns>None.</returns>
        public void Insert( int index, DesignerActionList item )
        {
            // Goes straight to InnerList; the inserted list is not registered with the service.
            InnerList.Insert( index, item );
        }

        /// <summary>
        ///     Determines whether a specific <see cref="DesignerActionList" />  value is in the collection.
        /// </summary>
        /// <param name="value">
        ///     The <see cref="DesignerActionList" />  value to locate in the collection.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if value is found in the collection; otherwise, <see langword="false" /> .
        /// </returns>
        public bool Contains( DesignerActionList value )
        {
            return InnerList.Contains( value );
        }

        /// <summary>
        ///     Performs additional custom processes when clearing the contents of the <see cref="DesignerActionListCollection" />  instance.
        /// </summary>
        /// <returns>None.</returns>
        protected override void OnClear()
        {
            if ( actionListService != null )
            {
                // OnClear runs before CollectionBase empties the list, so the items are still
                // present here to be unregistered one by one.
                for ( int i = 0; i < InnerList.Count; i++ )
                {
                    actionListService.Remove( component, this[ i ] );
                }
            }
            base.OnClear();
        }

        /// <summary>
        ///     Performs additional custom processes when removing an element from the <see cref="DesignerActionListCollection" />  instance.
        /// </summary>
        /// <param name="index">
        ///     The index at which to remove the value.
        /// </param>
        /// <param name="value">
        ///     The value of the element to remove.
        /// </param>
        /// <returns>None.</returns>
        protected override void OnRemove( int index, object value )
        {
            if ( actionListService != null )
            {
                // Reached through CollectionBase.RemoveAt and IList.Remove, before the element is
                // taken out.
                actionListService.Remove( component, value as DesignerActionList );
            }

            base.OnRemove( index, value );
        }
    }

    /// <summary>
    ///     Defines a <see cref="DesignerActionItem" /> derived class that provides properties for setting and getting a
    ///     property of the component to which the <see cref="DesignerActionItem" />  object is attached.
    /// </summary>
    /// <overloads>
    ///     Initializes a new instance of the <see cref="DesignerActionPropertyItem" /> class.
    /// </overloads>
    public sealed class DesignerActionPropertyItem : DesignerActionItem
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionPropertyItem"/> class.
        /// </summary>
        /// <param name="memberName">The name of the property to create.</param>
        /// <param name="displayName">
        ///     The display name of <see cref="DesignerActionItem"></see> to be displayed by the smart tag panel.
        /// </param>
        public DesignerActionPropertyItem( string memberName, string displayName )
            : this( memberName, displayName, null, null )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionPropertyItem"/> class.
        /// </summary>
        /// <param name="memberName">The name of the property to create.</param>
        /// <param name="displayName">
        ///     The display name of <see cref="DesignerActionItem"> </see> to be displayed by the smart tag panel.
        /// </param>
        /// <param name="category">Display category to which the action item belongs.</param>
        public DesignerActionPropertyItem( string memberName, string displayName, string category )
            : this( memberName, displayName, category, null )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionPropertyItem"/> class.
        /// </summary>
        /// <param name="memberName">The name of the property to create.</param>
        /// <param name="displayName">
        ///     The display name of <see cref="DesignerActionItem"></see> to be displayed by the smart tag panel.
        /// </param>
        /// <param name="category">Display category to which the action item belongs. </param>
        /// <param name="description">A description of the related property.</param>
        public DesignerActionPropertyItem( string memberName, string displayName, string category, string description )
            : base( displayName, category, description )
        {
            // memberName is the key for the later property lookup, so it is required even though
            // the descriptor itself is resolved lazily.
            if ( memberName == null )
            {
                throw new System.ArgumentNullException( "memberName" );
            }
            this.memberName = memberName;
        }
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionPropertyItem"/> class.
        /// </summary>
        /// <param name="propertyDescriptor">The  component's property description.</param>
        /// <param name="relatedComponent">The component on which the property with memberName is found.</param>
        public DesignerActionPropertyItem( PropertyDescriptor propertyDescriptor, IComponent relatedComponent )
            : base( propertyDescriptor.DisplayName, propertyDescriptor.Category, propertyDescriptor.Description )
        {
            // Name, display name, category and description all come from the descriptor; a null
            // descriptor fails in the base call before this body runs. A null relatedComponent is
            // allowed, and then GetValue and SetValue do nothing.
            memberName = propertyDescriptor.Name;
            this.relatedComponent = relatedComponent;
            this.propertyDescriptor = propertyDescriptor;
        }

        /// <summary>
        ///     Gets the name of the property to create.
        /// </summary>
        /// <value>
        ///     A string representing the name, which the designer uses to look up the property in the component's object
        ///     model.
        /// </value>
        /// <remarks>
        ///     The name used to look up the property in the component's property model descriptor. You
        ///     can give the property a display name  using the inherited <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItem.DisplayName" /> property.
        /// </remarks>
        public string MemberName
        {
            get { return memberName; }
        }

        private IComponent relatedComponent;

        /// <summary>
        ///     Gets or sets the related component of the <see cref="DesignerActionPropertyItem"/>.
        /// </summary>
        /// <value>
        ///     The related component associated with this instance of <see cref="DesignerActionPropertyItem"/>.
        /// </value>
        public IComponent RelatedComponent
        {
            get { return relatedComponent; }
            set { relatedComponent = value; }
        }
        
        private readonly string memberName;
        private PropertyDescriptor propertyDescriptor;

        internal PropertyDescriptor PropertyDescriptor
        {
            get
            {
                // Resolved by name from the component's TypeDescriptor properties and cached. A
                // failed lookup is not cached and is retried on the next access. A successful one
                // is kept even if RelatedComponent is later replaced, and the cached descriptor is
                // then applied to the new component.
                if ( propertyDescriptor == null && RelatedComponent != null )
                {
                    propertyDescriptor = TypeDescriptor.GetProperties( RelatedComponent )[ MemberName ];
                }
                return propertyDescriptor;
            }
        }

        /// <summary>
        ///     Retrieves the specified member property value of the specified associated component.
        /// </summary>
        /// <returns>
        ///     A value indicating the return value of the specified property of the source component.
        /// </returns>
        /// <remarks>
        ///     This method returns the value of the item's source component association using <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem.MemberName" />.
        /// </remarks>
        public object GetValue()
        {
            // Null is returned both when nothing can be read and when the property's value is
            // null; callers cannot tell these apart.
            if ( RelatedComponent == null )
            {
                return null;
            }
            if ( PropertyDescriptor == null )
            {
                return null;
            }
            return PropertyDescriptor.GetValue( RelatedComponent );
        }

        /// <summary>
        ///     Sets the specified property value of the specified member component.
        /// </summary>
        /// <param name="value">The value being applied to the specified property of the source component.</param>
        public void SetValue( object value )
        {
            // A missing component or property makes the set a silent no-op.
            if ( RelatedComponent == null )
            {
                return;
            }
            if ( PropertyDescriptor == null )
            {
                return;
            }
            PropertyDescriptor.SetValue( RelatedComponent, value );
        }
    }

    /// <summary>
    ///     Provides data for the
    ///     <see
    ///         cref="E:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService.DesignerActionListsChanged" />
    ///     event.
    /// </summary>
    public sealed class DesignerActionListsChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Immutable; all values are fixed at construction.
        /// </summary>
        private readonly DesignerActionListCollection actionLists;
        private readonly DesignerActionListsChangedType changeType;
        private readonly Object relatedObjects;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionListsChangedEventArgs" />  class.
        /// </summary>
        /// <param name="relatedObject">
        ///     The <see cref="IComponent" /> instance associated with the event. This parameter can be
        ///     <c>null</c>.
        /// </param>
        /// <param name="changeType">
        ///     A <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedType" />  value
        ///     indicating the type of change that occurred to the
        ///     <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedEventArgs.ActionLists" />
        ///     .
        /// </param>
        /// <param name="actionLists">
        ///     The <see cref="DesignerActionListCollection" /> associated with
        ///     <paramref name="relatedObject" />.
        /// </param>
        public DesignerActionListsChangedEventArgs( object relatedObject, DesignerActionListsChangedType changeType, DesignerActionListCollection actionLists )
        {
            relatedObjects = relatedObject;
            this.changeType = changeType;
            this.actionLists = actionLists;
        }

        /// <summary>
        ///     Gets the <see cref="DesignerActionListCollection" />  that changed.
        /// </summary>
        /// <value>
        ///     The collection of <see cref="DesignerActionList" /> objects.
        /// </value>
        public DesignerActionListCollection ActionLists
        {
            get { return actionLists; }
        }

        /// <summary>
        ///     Gets a description of the change that occurred.
        /// </summary>
        /// <value>
        ///     A <see cref="GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedType" />  value
        ///     indicating the type of change that occurred to the
        ///     <see cref="P:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListsChangedEventArgs.ActionLists" />
        ///     .
        /// </value>
        public DesignerActionListsChangedType ChangeType
        {
            get { return changeType; }
        }

        /// <summary>
        ///     Gets the object associated with the <see cref="DesignerActionListCollection" />  that changed.
        /// </summary>
        /// <value>
        ///     An object associated with the changed <see cref="DesignerActionListCollection"/>. If all <see cref="DesignerActionListCollection" /> s have changed, the value is <c>null</c>. 
        /// </value>
        public object RelatedObject
        {
            get { return relatedObjects; }
        }
    }

    /// <summary>
    ///     Provides access to the designer action service object.
    /// </summary>
    /// <remarks>
    ///     Upon initialization, the <see cref="DesignerActionService" />  object creates a new map to store the collections
    ///     of <see cref="DesignerActionList" />  objects. You can use <see cref="DesignerActionService" />  class methods to
    ///     add and remove lists from the designer action service.
    /// </remarks>
    /// <overloads>
    ///     <summary>
    ///         Initializes a new instance of the <see cref="DesignerActionService" /> class.
    ///     </summary>
    /// </overloads>
    public sealed class DesignerActionService : System.IDisposable
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionService" />  class.
        /// </summary>
        internal DesignerActionService()
        {
            // The map is created here and never replaced, so it is non-null for the service's
            // lifetime.
            actionsListMap = new ActionListMap();
        }

        /// <summary>
        ///     Adds a single <see cref="DesignerActionList" /> to the collection of lists for the specified component.
        /// </summary>
        /// <param name="component">
        ///     The component to which the <see cref="DesignerActionList" />  is associated. This
        ///     parameter cannot be <c>null</c>.
        /// </param>
        /// <param name="actionList">
        ///     The <see cref="DesignerActionList" />  to add.
        /// </param>
        /// <remarks>
        ///     The specified list is added to the component's <see cref="DesignerActionListCollection" /> of next available
        ///     index. The <paramref name="component" />  is used as the key in the action lists map.
        /// </remarks>
        public void Add( IComponent component, DesignerActionList actionList )
        {
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }
            if ( actionList == null )
            {
                throw new System.ArgumentNullException( "actionList" );
            }
            // Appends to the component's existing collection or starts a new one; adding the same
            // list twice stores it twice.
            actionsListMap.Add( component, actionList );
            OnListChanged( component, DesignerActionListsChangedType.ActionListsAdded, GetComponentActions( component ) );
        }

        /// <summary>
        ///     Adds a <see cref="DesignerActionListCollection" /> to the global collection of action lists for the specified
        ///     component.
        /// </summary>
        /// <param name="component">
        ///     The component to which this <see cref="DesignerActionListCollection" /> is associated. This parameter cannot be <c>null</c>.
        /// </param>
        /// <param name="designerActionListCollection">
        ///     The collection of <see cref="DesignerActionList"></see> objects to add to the
        ///     action lists for the component.
        /// </param>
        public void Add( IComponent component, DesignerActionListCollection designerActionListCollection )
        {
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }
            if ( designerActionListCollection == null )
            {
                throw new System.ArgumentNullException( "designerActionListCollection" );
            }
            // The given collection's lists are copied into the stored one; the argument itself is
            // not stored, so later changes to it are not reflected.
            actionsListMap.Add( component, designerActionListCollection );
            OnListChanged( component, DesignerActionListsChangedType.ActionListsAdded, GetComponentActions( component ) );
        }

        /// <summary>
        ///     Removes all design-time action lists from the designer action service.
        /// </summary>
        public void Clear()
        {
            actionsListMap.Clear();
            OnListChanged( null, DesignerActionListsChangedType.ActionListsRemoved, null );
        }

        /// <summary>
        ///     Determines whether the collection of action lists contains action lists for a specific component.
        /// </summary>
        /// <param name="component">The component to find.</param>
        /// <returns>
        ///     <see langword="true" /> if the collection contains the component; otherwise, <see langword="false" />.
        /// </returns>
        public bool Contains( IComponent component )
        {
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }

            // True even when the stored collection has become empty, because removing single lists
            // leaves the entry in the map.
            return actionsListMap.ContainsKey( component );
        }

        /// <summary>
        ///     Gets a <see cref="DesignerActionListCollection" /> of  <see cref="DesignerActionList" /> objects associated
        ///     with a specified component.
        /// </summary>
        /// <param name="component">
        ///     The designer component associated with the
        ///     <see cref="DesignerActionListCollection" /> to retrieve.
        /// </param>
        /// <returns>
        ///     The <see cref="DesignerActionListCollection" /> associated with
        ///     <paramref name="component" />  or <c>null</c> if the service contains no collection associated with the
        ///     component.
        /// </returns>
        public DesignerActionListCollection GetComponentActions( IComponent component )
        {
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }
            // Hashtable returns null for an absent key, so an unknown component yields null rather
            // than an empty collection.
            return actionsListMap[component];
        }

        /// <summary>
        ///     Gets a <see cref="DesignerActionListCollection" /> of  <see cref="DesignerActionList" /> objects of the
        ///     designer component of the specified type.
        /// </summary>
        /// <param name="component">The designer component containing the <see cref="DesignerActionListCollection" />.</param>
        /// <param name="type">
        ///     The enumerated type of action lists collection
        ///     of <see cref="DesignerActionList" />  objects. N
        /// </param>
        /// <returns>
        ///     A <see cref="DesignerActionListCollection" /> of the <see cref="DesignerActionList" />  objects that are
        ///     returned.
        /// </returns>
        /// <remarks>
        ///     This class currently stores the action lists in a single collection, you can use this method currently to the
        ///     same result as
        ///     <see cref="M:GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService.GetComponentActions(System.ComponentModel.IComponent)" />.
        ///     In future implementations, you can retrieve specific list collections stored separately within the service.
        /// </remarks>
        public DesignerActionListCollection GetComponentActions( IComponent component, ComponentActionsType type )
        {
            // type is not consulted; every type returns the same collection.
            return GetComponentActions( component );
        }

        /// <summary>
        ///     Removes all design-time <see cref="DesignerActionList" /> from the collection of lists.
        /// </summary>
        /// <param name="component">The associated component.</param>
        public void Remove( IComponent component )
        {
            if ( component == null )
            {
                throw new System.ArgumentNullException( "component" );
            }
            // Removing a component with no entry leaves the map as it is.
            DesignerActionListCollection actionLists = actionsListMap[component];
            actionsListMap.Remove( component );
            OnListChanged( component, DesignerActionListsChangedType.ActionListsRemoved, actionLists );
        }

        /// <summary>
        ///     Removes a single <see cref="DesignerActionList" />  from the collection of lists for the specified component.
        /// </summary>
        /// <param name="comp">The associated component.</param>
        /// <param name="actionList">The <see cref="DesignerActionList" /> being removed.</param>
        public void Remove( IComponent comp, DesignerActionList actionList )
        {
            if ( actionsListMap == null )
            {
                Trace.TraceError( "Action list map is an empty" );
                return;
            }
            // comp is not checked here; a null key makes the Hashtable lookup throw
            // ArgumentNullException.
            actionsListMap.Remove( comp, actionList );
            OnListChanged( comp, DesignerActionListsChangedType.ActionListsRemoved, GetComponentActions( comp ) );
        }

        /// <summary>
        ///     Occurs when the collection of designer action lists changes.
        /// </summary>
        public event DesignerActionListsChangedEventHandler DesignerActionListsChanged;

        private void OnListChanged( IComponent relatedComponent, DesignerActionListsChangedType changeType, DesignerActionListCollection actionList )
        {
            // Copying the delegate first keeps the null check and the call on the same instance if
            // a handler unsubscribes on another thread in between.
            DesignerActionListsChangedEventHandler handler = DesignerActionListsChanged;
            if ( handler != null )
            {
                handler.Invoke( this, new DesignerActionListsChangedEventArgs( relatedComponent, changeType, actionList ) );
            }
        }

        /// <summary>
        ///     Defines a dictionary of lists indexed by arbitrary keys in a contiguous namespace. <see cref="Hashtable" />
        /// </summary>
        private sealed class ActionListMap : System.Collections.Hashtable
        {
            public ActionListMap()
            {
            }

            public void Add( IComponent component, DesignerActionList actionList )
            {
                // Entries are keyed by the component's Equals and GetHashCode; an absent key reads
                // as null and a fresh collection is created.
                DesignerActionListCollection actionListCollection = this[component];
                if ( actionListCollection == null )
                {
                    // Built with a null service so the Add below does not call back into the
                    // service and recurse.
                    actionListCollection = new DesignerActionListCollection( component, null );
                }
                actionListCollection.Add( actionList );
                // Storing back is needed for a newly created collection and harmless for an
                // existing one.
                this[component] = actionListCollection;
            }

            public void Add( IComponent component, DesignerActionListCollection newActionListCollection )
            {
                DesignerActionListCollection actionListCollection = this[component];
                if ( actionListCollection == null )
                {
                    actionListCollection = new DesignerActionListCollection( component, null );
                }
                actionListCollection.AddRange( newActionListCollection );
                this[component] = actionListCollection;
            }

            public void Remove( IComponent component, DesignerActionList actionList )
            {
                DesignerActionListCollection actionListCollection = this[component];
                if ( actionListCollection == null )
                {
                    Trace.TraceError( "ActionListMap.Remove: There is no action lists for the specified component" );
                    return;
                }
                // An emptied collection stays in the map; only Remove(component) drops the key.
                actionListCollection.Remove( actionList );
            }

            public DesignerActionListCollection this[ IComponent component ]
            {
                get { return base[component] as DesignerActionListCollection; }
                set { base[component] = value; }
            }
        }

        private readonly ActionListMap actionsListMap;

        #region Implementation of IDisposable

        private bool isDisposed;

        public void Dispose()
        {
            // Repeated Dispose calls are ignored, so the map is cleared only once.
            if ( isDisposed )
            {
                return;
            }

            Clear();
            isDisposed = true;
        }

        #endregion
    }

    /// <summary>
    ///     Defines a <see cref="DesignerActionItem" /> derived class that provides text that is rendered as static text in
    ///     the designer  action list.
    /// </summary>
    public class DesignerActionTextItem : DesignerActionItem
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionTextItem" /> class.
        /// </summary>
        /// <param name="displayName">
        ///     The display name of <see cref="DesignerActionItem" />  to be displayed by the smart tag panel.
        /// </param>
        /// <param name="category">The display category.</param>
        public DesignerActionTextItem( string displayName, string category ) : base( displayName, category, null )
        {
        }
    }

    /// <summary>
    ///     Defines a <see cref="DesignerActionTextItem" />  derived class that provides a text header displayed by the
    ///     design action list panel.
    /// </summary>
    public sealed class DesignerActionHeaderItem : DesignerActionTextItem
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionHeaderItem" />  class.
        /// </summary>
        /// <param name="displayName">
        ///     The display name of the item to be rendered by the smart tag panel.
        /// </param>
        public DesignerActionHeaderItem( string displayName )
            : this( displayName, null )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DesignerActionHeaderItem" />  class.
        /// </summary>
        /// <param name="displayName">
        ///     The display name of the item to be rendered by the smart tag panel.
        /// </param>
        /// <param name="category">The display category to which the item belongs. </param>
        public DesignerActionHeaderItem( string displayName, string category )
            : base( displayName, category )
        {
        }
    }
}

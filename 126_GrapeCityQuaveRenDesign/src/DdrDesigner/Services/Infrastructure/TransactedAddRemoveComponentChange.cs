/*
 * Records the creation or deletion of one report component as a reversible change. The constructor
 * finds the container that owns the component, falling back to the parent designer's component or
 * to a FixedPage above a Page. It then keeps either the live instance, when the designer
 * implements IDesignerWithNotify, or a UTF-8 serialized copy. Swap looks up the container and the
 * component again by site name. It then removes the item if it currently exists or restores it
 * otherwise, and flips _componentCreated only when that step succeeds.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class TransactedAddRemoveComponentChange : TransactedChange
    {
        /// <summary>
        /// True means the component currently exists and the next Swap removes it; false means the
        /// next Swap restores it.
        /// </summary>
        private bool _componentCreated;
        private IReportComponentContainer _container;
        private readonly string _containerName;
        private readonly ICoreSelectionTrackService _selectionService;
        private readonly IComponentSerializationService _serializer;
        private readonly string _serializedComponent;
        private readonly IComponent _componentInstance;
        /// <summary>
        /// Set only when the container's designer is a CompositeReportItemDesignerBase, so AddItem
        /// can put that designer's DefaultGlyphIndex back before restoring.
        /// </summary>
        private int? _defaultGlyphIndex;

        /// <summary>
        /// Keeps the constructor's value even after Swap flips _componentCreated, so ActionName
        /// always describes the original create or delete.
        /// </summary>
        public bool WasComponentCreated { get; private set; }

        public TransactedAddRemoveComponentChange(UndoService undoService, ReportComponent reportComponent, bool componentCreated)
            : base(undoService, reportComponent)
        {
            _container = reportComponent.Parent;

            var componentDesigner = DesignerHost.GetDesigner(reportComponent) as ReportComponentDesigner;
            var containerDesigner = _container == null ? null : DesignerHost.GetDesigner(_container);

            // When the parent has no designer, the container is taken from the component
            // designer's parent, or is moved up from a Page to its FixedPage.
            if (containerDesigner == null)
            {
                if (componentDesigner?.Parent != null)
                {
                    _container = componentDesigner.Parent.Component as IReportComponentContainer;
                }
                else if (_container is Page page)
                {
                    if (page.Parent is FixedPage)
                        _container = page.Parent;
                }
            }

            if (_container == null)
                throw new InvalidOperationException("ComponentUndoUnit ctor");

            if (containerDesigner is CompositeReportItemDesignerBase compositeReportItemDesigner)
            {
                _defaultGlyphIndex = compositeReportItemDesigner.DefaultGlyphIndex;
            }

            if (_container.Site != null)
                _containerName = _container.Site.Name;

            WasComponentCreated = _componentCreated = componentCreated;
            // For a deletion the reference is cleared, so AddItem's null check lets the first Swap
            // restore the component.
            if (!componentCreated)
                SetComponent(null);

            _selectionService = reportComponent.Site.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;

            // Components whose designer implements IDesignerWithNotify are kept as instances for
            // RestoreComponent. All others are serialized now into a string that AddItem
            // deserializes.
            if (componentDesigner is IDesignerWithNotify)
            {
                _componentInstance = reportComponent;
            }
            else
            {
                var provider = reportComponent.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
                if (provider != null)
                {
                    _serializer = provider.GetSerializer(reportComponent.GetType()) as IComponentSerializationService;

                    var mem = new System.IO.MemoryStream();
                    _serializer.Serialize(reportComponent, mem);
                    _serializedComponent = Encoding.UTF8.GetString(mem.ToArray());
                }
            }
        }

        public override bool CompleteComponent
        {
            get { return true; }
        }

        public override void Swap()
        {
            NavigateToComponentPage();

            // Lookups by site name pick up instances that earlier swaps recreated; when a name is
            // not found, the stored reference is kept.
            var containerComponent = GetComponentFromDesigner(_containerName);
            if (containerComponent != null)
                _container = containerComponent as IReportComponentContainer;

            var itemComponent = GetComponentFromDesigner(ComponentName);
            if (itemComponent != null)
                SetComponent(itemComponent);

            // Example: a change for a new item starts with _componentCreated true, so the first
            // Swap removes the item and sets the flag to false, and the next Swap adds it back. A
            // failed step leaves the flag unchanged.
            if (_componentCreated ? RemoveItem() : AddItem())
                _componentCreated = !_componentCreated;
        }

        private bool RemoveItem()
        {
            if (Component == null)
                return false;

            var res = false;
            // Only ReportItem components are deleted; any other kind makes RemoveItem return
            // false.
            if (Component is ReportItem)
                res = Utils.DeleteReportItem(DesignerHost.GetDesigner(Component) as ReportComponentDesigner);

            if (res)
                SetComponent(null);

            return res;
        }

        private bool AddItem()
        {
            if (Component != null)
                return false;

            if (_defaultGlyphIndex.HasValue)
            {
                var compositeReportItemDesigner = DesignerHost.GetDesigner(_container) as CompositeReportItemDesignerBase;
                if (compositeReportItemDesigner != null)
                {
                    compositeReportItemDesigner.DefaultGlyphIndex = _defaultGlyphIndex.Value;
                }
            }
            
            // The kept instance is used when there is one; otherwise the stored text is turned
            // back into a stream and deserialized under this change's Name into the container.
            var restoredItem = _componentInstance != null
                ? UndoService.RestoreComponent(_componentInstance, Component, _container)
                : UndoService.DeserializeFromString(_serializer, new System.IO.MemoryStream(Encoding.UTF8.GetBytes(_serializedComponent)), Component, Name, _container);

            SetComponent(restoredItem);
            // The restored item replaces the current selection.
            _selectionService.SetSelectedComponents(new IComponent[] { restoredItem }, SelectionTypes.Replace);
            
            return true;
        }

        public override string ActionName
        {
            get { return $"{(WasComponentCreated ? ActionsName.Create.ToString() : ActionsName.Delete.ToString())} '{ComponentDisplayName}'"; }
        }
    }
}

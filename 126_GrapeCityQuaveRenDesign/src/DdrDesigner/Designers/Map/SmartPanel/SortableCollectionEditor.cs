/*
 * Adds moving the selected item one step up or down to the collection editor. Each move is
 * delegated to the collection at SelectedIndex; this class does not reorder list rows, which
 * change only in the base class's OnCollectionChanged. The CanMove properties guard both moves and
 * report whether a move is possible.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal class SortableCollectionEditor<TItem, TDesigner> : CollectionEditor<TItem, TDesigner>, ISortableCollectionWithAddEditor
        where TDesigner : class, IItemDesigner<TItem>
    {
        public SortableCollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection)
            : base(serviceProvider, collection)
        {
        }

        public SortableCollectionEditor(IServiceProvider serviceProvider, DesignCollection<TItem, TDesigner> collection, string toolbarTitleText)
            : base(serviceProvider, collection, toolbarTitleText)
        {
        }

        /// <summary>
        /// Смещение выбранного элемента на один шаг вверх.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
                return;

            Collection.MoveUp(SelectedIndex);
        }

        /// <summary>
        /// Смещение выбранного элемента на один шаг вниз.
        /// </summary>
        public void MoveDown()
        {
            if (!CanMoveDown)
                return;

            Collection.MoveDown(SelectedIndex);
        }

        public bool CanMoveUp
        {
            // False for the first row and for -1 when nothing is selected.
            get { return SelectedIndex > 0; }
        }

        public bool CanMoveDown
        {
            // With four items, moving down is allowed for indexes 0 to 2 and refused for 3 and for
            // -1.
            get { return SelectedIndex >= 0 && SelectedIndex < Collection.Count - 1; }
        }
    }
}

/*
 * Produces the printable model for a list box: a fresh DrawingContainer holding one PolygonShape,
 * which gets the page settings first, then the list box kind and the definition's content, flags,
 * selection counts and item names.
 */
using System;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ListBoxBuilder:PageSettingsApplier
    {
        private readonly IntArrayOptions definition;
        public ListBoxBuilder(IntArrayOptions definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new PolygonShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.ListBox;
            model.AlternateContent=this.definition.AltContent;
            model.Content=this.definition.Content;
            model.Locked=this.definition.Distinct;
            // The casts select the Sorted and Count members declared on ListOptions; the
            // neighbouring lines read the definition's own Sorted and Count.
            model.Hidden=((ListOptions)this.definition).Sorted;
            model.Visible=this.definition.Sorted;
            model.Indices=this.definition.Count;
            model.Index=((ListOptions)this.definition).Count;
            model.Names=this.definition.Items;
            container.Elements.Add(model);
            Content=container;
        }
    }
}

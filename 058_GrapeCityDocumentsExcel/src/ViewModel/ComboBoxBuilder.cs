/*
 * Produces the printable model for a combo box: a fresh DrawingContainer holding one PolygonShape,
 * which gets the page settings first, then the combo box kind and the definition's content, flags,
 * counts, item names and ordering.
 */
using System;
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ComboBoxBuilder:PageSettingsApplier
    {
        private readonly FlagOptions definition;
        public ComboBoxBuilder(FlagOptions definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new PolygonShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.ComboBox;
            model.AlternateContent=this.definition.AltContent;
            model.Content=this.definition.Content;
            model.Hidden=this.definition.Sorted;
            model.Locked=this.definition.Distinct;
            // The cast selects the Count declared on ListOptions; the next line reads the
            // definition's own Count.
            model.Index=((ListOptions)this.definition).Count;
            model.Selected=this.definition.Count;
            model.Names=this.definition.Items;
            model.Grouped=this.definition.Ordered;
            container.Elements.Add(model);
            Content=container;
        }
    }
}

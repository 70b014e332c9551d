/*
 * Produces the printable model for one option button item: a HyperlinkShape in a fresh
 * DrawingContainer, with page settings applied first, then the item kind and the definition's
 * source and format.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class RadioButtonItemBuilder:PageSettingsApplier
    {
        private readonly LinkedElement definition;
        public RadioButtonItemBuilder(LinkedElement definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            var model=new HyperlinkShape();
            this.ApplyPageSettings(model,container);
            model.Type=FormControlKind.RadioButtonItem;
            model.Url=this.definition.Source;
            model.Image=this.definition.Format;
            // Without a binding, the alt text, pinned flag, label and description keep whatever
            // values a new HyperlinkShape starts with.
            if(this.definition.Binding!=null)
            {
                model.AltText=this.definition.Binding.Name;
                model.Pinned=this.definition.Binding.IsDefault;
                model.Label=this.definition.Binding.Key;
                model.Description=this.definition.Binding.Path;
            }
            container.Elements.Add(model);
            Content=container;
        }
    }
}

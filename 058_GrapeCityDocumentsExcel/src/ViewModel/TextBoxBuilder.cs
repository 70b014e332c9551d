/*
 * Produces the printable model for a text box. The definition's runtime type chooses the model
 * class. Every model then gets page settings and the same long list of text field values. A second
 * chain of type tests adds the one or two values specific to that class before the model goes into
 * a fresh DrawingContainer.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class TextBoxBuilder:PageSettingsApplier
    {
        private readonly FieldOptions definition;
        public TextBoxBuilder(FieldOptions definition,PrintSheetPage page,PageSettings pageSettings):base(definition,page,pageSettings)
        {
            this.definition=definition;
        }
        protected override void OnUpdateLayout()
        {
            var container=new DrawingContainer();
            TextFieldModel model=null;
            // The tests run in order and the first match wins, so a definition matching more than
            // one of these types gets the model of the earlier test. Anything else falls back to a
            // plain TextFieldModel.
            if(this.definition is IndexOptions)
            {
                model=new NumberFieldModel();
            }
            else if(this.definition is PaddingOptions)
            {
                model=new ListFieldModel();
            }
            else if(this.definition is WidthOptions)
            {
                model=new SizedFieldModel();
            }
            else
            {
                model=new TextFieldModel();
            }
            model.Type=FormControlKind.TextBox;
            this.ApplyPageSettings(model,container);
            model.AlternateContent=this.definition.AltContent;
            // Content is read here through the ElementStyle cast, and read again as the
            // definition's own member for max a few lines below.
            model.Content=((ElementStyle)this.definition).Content;
            model.autocomplete=this.definition.Label;
            model.autofocus=this.definition.Required;
            model.disabled=this.definition.ReadOnly;
            model.Comb=this.definition.Multiline;
            model.Password=this.definition.Password;
            model.placeholder=this.definition.Placeholder;
            model.SpellCheck=this.definition.Checked;
            model.Scrollable=this.definition.Focusable;
            model.RichText=this.definition.Expanded;
            model.Multiline=this.definition.Selected;
            model.TextAlign=this.definition.Border;
            model.autoinit=this.definition.Wrap;
            model.dataCharset=this.definition.Prefix;
            model.dataValidExample=this.definition.Suffix;
            model.type=this.definition.Unit;
            model.MaxLength=this.definition.Rows;
            model.MinLength=this.definition.Columns;
            model.max=this.definition.Content;
            model.min=this.definition.Title;
            model.pattern=this.definition.Description;
            model.validationMessage=this.definition.Footer;
            model.validateOnInput=this.definition.Compact;
            // These casts repeat the earlier tests in the same order, so each one matches the
            // model class created above and cannot throw.
            if(this.definition is IndexOptions)
            {
                var indexOptions=(IndexOptions)this.definition;
                ((NumberFieldModel)model).step=indexOptions.Label;
            }
            else if(this.definition is PaddingOptions)
            {
                var paddingOptions=(PaddingOptions)this.definition;
                var listModel=(ListFieldModel)model;
                listModel.multiple=paddingOptions.Label;
                listModel.size=paddingOptions.Required;
            }
            else if(this.definition is WidthOptions)
            {
                var widthOptions=(WidthOptions)this.definition;
                ((SizedFieldModel)model).size=widthOptions.Label;
            }
            container.Elements.Add(model);
            Content=container;
        }
    }
}

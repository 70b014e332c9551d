namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Picks the text-field model subtype from the runtime type of the options. It then fills the
    /// fields every subtype shares, and finally the fields specific to that subtype.
    /// </summary>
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
            // The type tests run in a fixed order, so options matching more than one type get the
            // model for the first match. The chain below must test the same types in the same
            // order, or its casts to the model subtypes fail.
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
            // Here the kind is set before page settings are applied, the reverse of the other
            // builders.
            model.az=FormControlKind.TextBox;
            this.ApplyPageSettings(model,container);
            model.ak=this.definition.AltContent;
            // The cast to ElementStyle reads that type's Content. Line 80 reads Content without
            // the cast.
            model.al=((ElementStyle)this.definition).Content;
            model.bt=this.definition.Label;
            model.bu=this.definition.Required;
            model.bv=this.definition.ReadOnly;
            model.bm=this.definition.Multiline;
            model.bh=this.definition.Password;
            model.bw=this.definition.Placeholder;
            model.bi=this.definition.Checked;
            model.bj=this.definition.Focusable;
            model.bk=this.definition.Expanded;
            model.bl=this.definition.Selected;
            model.bn=this.definition.Border;
            model.ca=this.definition.Wrap;
            model.cb=this.definition.Prefix;
            model.cc=this.definition.Suffix;
            model.cl=this.definition.Unit;
            model.cm=this.definition.Rows;
            model.cn=this.definition.Columns;
            model.co=this.definition.Content;
            model.cp=this.definition.Title;
            model.cq=this.definition.Description;
            model.cr=this.definition.Footer;
            model.cs=this.definition.Compact;
            // This chain mirrors the one above. Each cast to a model subtype holds only because
            // that subtype was created for the same options type.
            if(this.definition is IndexOptions)
            {
                var indexOptions=(IndexOptions)this.definition;
                ((NumberFieldModel)model).cu=indexOptions.Label;
            }
            else if(this.definition is PaddingOptions)
            {
                var paddingOptions=(PaddingOptions)this.definition;
                var listModel=(ListFieldModel)model;
                listModel.cx=paddingOptions.Label;
                listModel.cy=paddingOptions.Required;
            }
            else if(this.definition is WidthOptions)
            {
                var widthOptions=(WidthOptions)this.definition;
                ((SizedFieldModel)model).cy=widthOptions.Label;
            }
            container.Elements.Add(model);
            Content=container;
        }
    }
}

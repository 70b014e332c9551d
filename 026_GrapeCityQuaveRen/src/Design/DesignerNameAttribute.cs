namespace System.ComponentModel.Design
{
    /// <summary>
    /// Marks the design-time Name property that the designers' name extender providers add to
    /// components (DesignerNameExtenderProvider, the converter's NameExtenderProvider): the
    /// property grid shows it as the component's name. System.Design holds this attribute only
    /// for itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    internal sealed class DesignerNameAttribute : Attribute
    {
        public DesignerNameAttribute(bool designerName)
        {
            IsDesignerName = designerName;
        }

        public bool IsDesignerName { get; }
    }
}

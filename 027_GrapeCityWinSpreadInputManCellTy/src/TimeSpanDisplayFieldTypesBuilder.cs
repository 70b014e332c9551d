using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// Time-span display fields: editable, with templates and a custom format, as the date display
    /// builder; the templates and the custom format have the seven-part time-span shape.
    /// </summary>
    internal class TimeSpanDisplayFieldTypesBuilder : BaseTypesBuilder<TimeSpanDisplayFieldInfo>
    {
        public override CollecitonAbility Ability
        {
            get { return CollecitonAbility.SupportFormat | CollecitonAbility.SupportTemplates | CollecitonAbility.Editable; }
        }

        public override List<TemplateItem<T>> BuildTemplates<T>()
        {
            var formatPatternList = new List<string>(SR.GetString("FormatList.TimeSpanDisplayFormat.Pattern").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                // Padded to the full seven parts, as the time-span field templates.
                var pattern = formatPattern + ListSeparator + "0" + ListSeparator + "." + ListSeparator
                                + ListSeparator + ListSeparator + ListSeparator + "-" + ListSeparator;
                formatPatternItems.Add(new TemplateItem<T>(pattern));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new TimeSpanFormatTypeEditor("TimeSpanDisplayFormatEditor.").CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            return (Type[])(object)TimeSpanDisplayFieldInfosBuilder.BuildFields(format);
        }
    }
}

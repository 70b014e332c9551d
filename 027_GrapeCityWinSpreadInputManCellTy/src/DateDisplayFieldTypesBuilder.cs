/*
 * Supplies the date display field editor with format templates, a custom pattern form, and fields
 * parsed from a format string for DateDisplayFieldInfo. Templates come from one localized resource
 * string split on ';', and each piece becomes one TemplateItem. BuildTemplatesFrom hands the
 * chosen format to DateDisplayFieldInfosBuilder.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class DateDisplayFieldTypesBuilder : BaseTypesBuilder<DateDisplayFieldInfo>
    {
        public override CollecitonAbility Ability
        {
            get { return CollecitonAbility.SupportFormat | CollecitonAbility.SupportTemplates | CollecitonAbility.Editable; }
        }


        public override List<TemplateItem<T>> BuildTemplates<T>()
        {
            var formatPatternList = new List<string>(SR.GetString("FormatList.DateDisplayFormat.Pattern").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                formatPatternItems.Add(new TemplateItem<T>(formatPattern));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new DateDisplayFormatTypeEditor().CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            // The cast goes through object because a generic array cannot be converted directly;
            // it throws InvalidCastException unless the array BuildFields returns is compatible
            // with Type[].
            return (Type[])(object)DateDisplayFieldInfosBuilder.BuildFields(format);
        }
    }
}

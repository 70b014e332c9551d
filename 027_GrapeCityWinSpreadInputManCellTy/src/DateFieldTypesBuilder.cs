/*
 * Supplies the date field editor for DateFieldInfo with templates from a localized ';'-separated
 * resource string, a date format editor form, and fields parsed by DateFieldInfosBuilder. It adds
 * SupportTemplates, SupportFormat and NoClone to the base Editable ability and lists
 * DateLiteralFieldInfo as its one cloneable type.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class DateFieldTypesBuilder : BaseTypesBuilder<DateFieldInfo>
    {
        private List<Type> _cloneableTypes = new List<Type>();
        public DateFieldTypesBuilder()
        {
            // The list is filled once per builder instance; TypesBuilderContainer keeps a single
            // instance, so every reader of CloneableTypes gets this same list object.
            _cloneableTypes.Add(typeof(DateLiteralFieldInfo));
        }
        public override CollecitonAbility Ability
        {
            get { return base.Ability | CollecitonAbility.SupportTemplates | CollecitonAbility.SupportFormat | CollecitonAbility.NoClone; }
        }

        public override List<Type> CloneableTypes
        {
            get
            {
                return _cloneableTypes;
            }
        }
        public override List<TemplateItem<T>> BuildTemplates<T>()
        {
            // Each ';'-separated piece becomes one template, e.g. 'a;b' gives two items.
            var formatPatternList = new List<string>(SR.GetString("FormatList.DateFormat.Pattern").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                formatPatternItems.Add(new TemplateItem<T>(formatPattern));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new DateFormatTypeEditor().CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            return (Type[])(object)DateFieldInfosBuilder.BuildFields(format);
        }
    }
}

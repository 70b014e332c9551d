/*
 * Supplies the mask field editor for MaskFieldInfo: templates split from a localized ';'-separated
 * resource string, a mask format editor form, and fields parsed from a format string by
 * MaskFieldInfosBuilder. Its ability adds SupportTemplates, SupportFormat and NoClone to the base
 * Editable flag. The literal, enumeration and pattern field types are listed as cloneable.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class MaskFieldTypesBuilder : BaseTypesBuilder<MaskFieldInfo>
    {
        #region Fields

        /// <summary>
        /// Filled in the constructor; CloneableTypes returns this same list object on every read,
        /// so any change to it persists for later callers.
        /// </summary>
        private List<Type> _cloneableTypes = new List<Type>();

        #endregion

        public MaskFieldTypesBuilder()
        {
            _cloneableTypes.Add(typeof(MaskLiteralFieldInfo));
            _cloneableTypes.Add(typeof(MaskEnumerationFieldInfo));
            _cloneableTypes.Add(typeof(MaskPatternFieldInfo));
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
            // Each ';'-separated piece of the resource string becomes one TemplateItem.
            var formatPatternList = new List<string>(SR.GetString("FormatList.MaskFormat.Pattern").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                formatPatternItems.Add(new TemplateItem<T>(formatPattern));
            }

            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new MaskFormatTypeEditor().CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            // Cast through object into Type[]; it throws InvalidCastException if Type[] does not
            // match the array BuildFields returns.
            return (Type[])(object)MaskFieldInfosBuilder.BuildFields(format);
        }
    }
}

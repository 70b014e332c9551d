/*
 * Supplies the number display field editor for NumberDisplayFieldInfo, including rebuilding the
 * display fields of an edited cell type or control from a five-part result. Templates pair each
 * digit pattern from a localized ';'-separated resource with that pattern plus
 * DefaultFormatRemainingString. BuildTemplatesFromResult builds NumberDisplayFieldInfosBuilder
 * output for a GcNumberCellType target, or NumberDisplayFieldsBuilder output for a GcNumber
 * target, and replaces the target's DisplayFields with it. Ability is spelled out in full rather
 * than built on the base flag, and it includes BuildFromResult.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class NumberDisplayFieldTypesBuilder : BaseTypesBuilder<NumberDisplayFieldInfo>
    {
        #region Fields

        private List<Type> _cloneableTypes = new List<Type>();

        #endregion

        public NumberDisplayFieldTypesBuilder()
        {
            // One list per builder instance holds the six display field types, and CloneableTypes
            // returns it without copying.
            _cloneableTypes.AddRange(new Type[]{
                typeof(NumberSignDisplayFieldInfo),
                typeof(NumberIntegerPartDisplayFieldInfo),
                typeof(NumberDecimalSeparatorDisplayFieldInfo),
                typeof(NumberLiteralDisplayFieldInfo),
                typeof(NumberDecimalGeneralFormatDisplayFieldInfo),typeof(NumberMoneyPatternDisplayFieldInfo)});

        }

        public override List<Type> CloneableTypes
        {
            get
            {
                return _cloneableTypes;
            }
        }

        public override CollecitonAbility Ability
        {
            get
            {
                return CollecitonAbility.SupportFormat | CollecitonAbility.SupportTemplates
                        | CollecitonAbility.NoClone | CollecitonAbility.Editable | CollecitonAbility.BuildFromResult;
            }
        }

        public override List<TemplateItem<T>> BuildTemplates<T>()
        {
            var formatPatternList = new List<string>(SR.GetString("FormatList.NumberDisplayFormat.Digit").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                // The second argument is the pattern followed by DefaultFormatRemainingString,
                // e.g. '#,##0' with ',' as the separator gives '#,##0,,,-,'.
                formatPatternItems.Add(new TemplateItem<T>(formatPattern, formatPattern + DefaultFormatRemainingString));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new NubmerDisplayFormatTypeEditor().CreateFormatEditorForm();
        }


        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            return (Type[])(object)NumberDisplayFieldInfosBuilder.BuildFields(format);
        }

        public override TYPE[] BuildTemplatesFromResult<TYPE>(List<String> formatFields, object target)
        {
            // The cell type is tested before the control; both branches read formatFields[0] to
            // [4], so a list with fewer than five entries throws ArgumentOutOfRangeException.
            if (target is GcNumberCellType)
            {
                var item = target as GcNumberCellType;
                var newFields = NumberDisplayFieldInfosBuilder.BuildFields(formatFields[0], formatFields[1], formatFields[2], formatFields[3], formatFields[4]);
                if (item != null)
                {
                    // Clearing before AddRange leaves the target holding only the new fields.
                    item.DisplayFields.Clear();
                    item.DisplayFields.AddRange(newFields);
                }

                // Returns the same array that was placed in DisplayFields, cast through object to
                // TYPE[].
                return (TYPE[])(object)newFields;
            }
            else if (target is GcNumber)
            {
                var number = target as GcNumber;
                var newFields = NumberDisplayFieldsBuilder.BuildFields(formatFields[0], formatFields[1], formatFields[2], formatFields[3], formatFields[4]);
                if (number != null)
                {
                    number.DisplayFields.Clear();
                    number.DisplayFields.AddRange(newFields);
                }

                return (TYPE[])(object)newFields;
            }
            // Null and every other target type end here.
            throw new NotSupportedException();
        }

        public override TYPE[] BuildTemplatesFromResult<TYPE>(List<String> formatFields)
        {
            // Builds NumberDisplayFieldInfo objects only, without touching Target or any edited
            // object; formatFields needs at least five entries.
            var newFields = NumberDisplayFieldInfosBuilder.BuildFields(
                formatFields[0], formatFields[1], formatFields[2], formatFields[3], formatFields[4]);
            return (TYPE[])(object)newFields;
        }
    }
}

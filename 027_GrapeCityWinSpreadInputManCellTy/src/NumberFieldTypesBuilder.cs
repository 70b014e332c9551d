/*
 * Supplies the number field editor for NumberFieldInfo. Fields are not built standalone here: they
 * are written into the edited object's Fields collection and then read back as an array.
 * BuildTemplatesFrom requires Target to be a GcNumberCellType, and BuildTemplatesFromResult
 * accepts a GcNumberCellType or a GcNumber and passes five format parts to that object's
 * Fields.SetFields. The two GetFieldsAsArray overloads copy the resulting collection into a
 * NumberFieldInfo or NumberField array. Its ability carries ReadOnly instead of Editable.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class NumberFieldTypesBuilder : BaseTypesBuilder<NumberFieldInfo>
    {
        private const string FieldsPropertyName = "Fields";
        public override CollecitonAbility Ability
        {
            get
            {
                return CollecitonAbility.SupportFormat | CollecitonAbility.SupportTemplates
                                | CollecitonAbility.NoClone | CollecitonAbility.ReadOnly
                                | CollecitonAbility.BuildFromResult;
            }
        }

        public override List<TemplateItem<T>> BuildTemplates<T>()
        {
            var formatPatternList =
                new List<string>(SR.GetString("FormatList.NumberFormat.Digit").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                // The pattern plus DefaultFormatRemainingString, e.g. '0' becomes '0,,,-,' with
                // ',' as the separator.
                formatPatternItems.Add(new TemplateItem<T>(formatPattern, formatPattern + DefaultFormatRemainingString));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new NumberFormatTypeEditor().CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            // Both a null Target and a GcNumber target fail this cast and raise
            // ArgumentNullException.
            var number = Target as GcNumberCellType;
            if (number == null)
            {
                throw new ArgumentNullException("this.Target");
            }
            // Overwrites the fields of the edited cell type itself, then returns them copied into
            // a new array.
            number.Fields.SetFields(format);
            return GetFieldsAsArray<Type>(number);
        }


        public override T[] BuildTemplatesFromResult<T>(List<String> formatFields, object target)
        {
            if (formatFields == null)
            {
                throw new ArgumentNullException("formatFields");
            }

            // Only formatFields[0] to [4] are used; entries past the fifth are ignored, and fewer
            // than five throws ArgumentOutOfRangeException.
            if (target is GcNumberCellType)
            {
                var number = target as GcNumberCellType;
                if (number == null)
                {
                    throw new ArgumentException("target is not a GcNumber type.");
                }
                number.Fields.SetFields(formatFields[0], formatFields[1], formatFields[2], formatFields[3], formatFields[4]);
                return GetFieldsAsArray<T>(number);
            }
            else if (target is GcNumber)
            {
                var number = target as GcNumber;
                if (number == null)
                {
                    throw new ArgumentException("target is not a GcNumber type.");
                }
                number.Fields.SetFields(formatFields[0], formatFields[1], formatFields[2], formatFields[3], formatFields[4]);
                return GetFieldsAsArray<T>(number);
            }
            // Null and every other target type end here.
            throw new NotSupportedException();
        }

        public override T[] BuildTemplatesFromResult<T>(List<String> formatFields)
        {
            // Target is passed as is, so both GcNumberCellType and GcNumber targets are handled.
            var result = this.BuildTemplatesFromResult<T>(formatFields, Target);
            return result;
        }

        public static Type[] GetFieldsAsArray<Type>(GcNumberCellType number)
        {
            // Copies the collection into a new NumberFieldInfo array sized from Count.
            var fields = new NumberFieldInfo[number.Fields.Count];
            for (int i = 0; i < number.Fields.Count; i++)
            {
                fields[i] = number.Fields[i];
            }
            // The 'as' cast yields null rather than throwing when Type[] is not compatible with
            // NumberFieldInfo[].
            return fields as Type[];
        }

        public static Type[] GetFieldsAsArray<Type>(GcNumber number)
        {
            // Same copy as above for the control, into a NumberField array; the result is null
            // when Type[] does not fit it.
            var fields = new NumberField[number.Fields.Count];
            for (int i = 0; i < number.Fields.Count; i++)
            {
                fields[i] = number.Fields[i];
            }
            return fields as Type[];
        }
    }
}

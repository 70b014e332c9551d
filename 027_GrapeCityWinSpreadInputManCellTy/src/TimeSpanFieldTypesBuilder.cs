/*
 * Supplies the time span field editor for TimeSpanFieldInfo. It builds templates from a localized
 * pattern list, opens a time span format editor form, and parses a format string into fields. It
 * also rebuilds the fields of an edited GcTimeSpanCellType or GcTimeSpan from the parts of a
 * result. BuildTemplatesFromResult joins the parts with the culture list separator, feeds the
 * joined string to the target's Fields, then copies the fields out with GetFieldsAsArray. The
 * ability adds SupportTemplates, SupportFormat and NoClone to the base Editable flag, and the
 * literal and sign field types are listed as cloneable.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.Text;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class TimeSpanFieldTypesBuilder : BaseTypesBuilder<TimeSpanFieldInfo>
    {
        #region Fields

        /// <summary>
        /// One list per builder instance, filled in the constructor and returned as the same object
        /// on every CloneableTypes read.
        /// </summary>
        private List<Type> _cloneableTypes = new List<Type>();

        #endregion

        public TimeSpanFieldTypesBuilder()
        {
            _cloneableTypes.Add(typeof(TimeSpanLiteralFieldInfo));
            _cloneableTypes.Add(typeof(TimeSpanSignFieldInfo));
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
            var formatPatternList = new List<string>(SR.GetString("FormatList.TimeSpanFormat.Pattern").Split(new char[] { ';' }));
            var formatPatternItems = new List<TemplateItem<T>>(formatPatternList.Count);
            foreach (var formatPattern in formatPatternList)
            {
                // Each template is the pattern followed by seven more parts, e.g. with ',' the
                // pattern p becomes 'p,0,.,,,,-,', which gives the parts p, 0, '.', three empty
                // parts, '-' and a final empty part.
                var pattern = formatPattern + ListSeparator + "0" + ListSeparator + "." + ListSeparator
                                + ListSeparator + ListSeparator + ListSeparator + "-" + ListSeparator;
                formatPatternItems.Add(new TemplateItem<T>(pattern));
            }
            return formatPatternItems;
        }

        public override FormatEditorForm CreateCustomPatternForm()
        {
            return new TimeSpanFormatTypeEditor().CreateFormatEditorForm();
        }

        public override Type[] BuildTemplatesFrom<Type>(string format)
        {
            // A null or empty format, or exactly ',,,,,,', gives an empty array without calling
            // the parser; this literal uses ',' whatever the culture separator is.
            if (string.IsNullOrEmpty(format) || format.Equals(",,,,,,"))
            {
                return new Type[] { };
            }
            return (Type[])(object)TimeSpanFieldInfosBuilder.BuildFields(format);
        }


        public override T[] BuildTemplatesFromResult<T>(List<String> formatFields, object target)
        {
            if (formatFields == null)
            {
                throw new ArgumentNullException("formatFields");
            }

            var fieldInfo = new StringBuilder();
            // Parts are joined with the current culture separator and nothing after the last one,
            // e.g. ['a','b','c'] with ',' gives 'a,b,c'.
            for (int i = 0; i < formatFields.Count; i++)
            {
                fieldInfo.Append(formatFields[i]);
                if (i != formatFields.Count - 1)
                {
                    fieldInfo.Append(ListSeparator);
                }
            }
            // The cell type is tested before the control; both branches clear the existing fields
            // first, so the target holds only the fields parsed from the joined string.
            if (target is GcTimeSpanCellType)
            {
                var item = target as GcTimeSpanCellType;
                if (item == null)
                {
                    throw new ArgumentException("target is not a GcTimeSpan type.");
                }
                item.Fields.Clear();
                item.Fields.AddRange(fieldInfo.ToString());
                return GetFieldsAsArray<T>(item);
            }
            else if (target is GcTimeSpan)
            {
                var timeSpan = target as GcTimeSpan;
                if (timeSpan == null)
                {
                    throw new ArgumentException("target is not a GcTimeSpan type.");
                }
                timeSpan.Fields.Clear();
                timeSpan.Fields.AddRange(fieldInfo.ToString());
                return GetFieldsAsArray<T>(timeSpan);
            }
            // Null and every other target type end here, after the join has already run.
            throw new NotSupportedException();
        }



        public static Type[] GetFieldsAsArray<Type>(GcTimeSpanCellType timeSpan)
        {
            // Copies into a TimeSpanFieldInfo array sized from Count; the 'as' cast gives null
            // when Type[] is incompatible with it.
            var fields = new TimeSpanFieldInfo[timeSpan.Fields.Count];
            for (int i = 0; i < timeSpan.Fields.Count; i++)
            {
                fields[i] = timeSpan.Fields[i];
            }
            return fields as Type[];
        }

        public static Type[] GetFieldsAsArray<Type>(GcTimeSpan timeSpan)
        {
            // Same copy for the control, using a TimeSpanField array.
            var fields = new TimeSpanField[timeSpan.Fields.Count];
            for (int i = 0; i < timeSpan.Fields.Count; i++)
            {
                fields[i] = timeSpan.Fields[i];
            }
            return fields as Type[];
        }
    }
}

/*
 * Two CodeDom serializers for cell types hand the work to the serializer registered for
 * BaseCellType and then edit its output in place. For FilterBarCellType, assignments to
 * DateTimeFormatInfo and NumberFormatInfo members on the cell-type variable are rewritten. A clone
 * of the current culture's format is inserted before the first member assignment, and member
 * assignments whose values equal that culture's defaults are removed. For DateTimeCellType, the
 * Calendar assignment is replaced by a constructor call for the calendar's runtime type. Both
 * Deserialize methods pass the statements straight back to the base serializer.
 */
using FarPoint.Win.Spread.CellType;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;

using Microsoft.DotNet.DesignTools.Serialization;
using CodeDomSerializer = Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// Serializes a FilterBarCellType object into CodeDom code.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public  class FilterBarCellTypeCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Attribute filter matching properties marked DesignOnly(true).
        /// </summary>
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };
        /// <summary>
        /// Describes a FilterBarCellType object.
        /// </summary>
        /// <param name="manager">The serialization manager needed to create the object.</param>
        /// <param name="codeObject">The statement to deserialize.</param>
        /// <returns>The object created by the base cell type serializer.</returns>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object instance = null;

            // A null manager fails at once, before any serializer lookup.
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is System.CodeDom.CodeStatementCollection))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
                        
            // Deserialization is handed entirely to the serializer registered for BaseCellType; if
            // none is registered, null is returned.
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
            if (baseSerializer != null)
            {
				instance = baseSerializer.Deserialize(manager, codeObject);
            }
			return instance;
            
        }

        #region Serialize
        /// <summary>
        /// Serializes the specified object into a CodeDom object.
        /// </summary>
        /// <param name="manager">The serialization manager needed to serialize the object.</param>
        /// <param name="value">The object to serialize.</param>
        /// <returns>A CodeDom CodeStatementCollection which can be used to recreate the object.</returns>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(value is FilterBarCellType))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_GeneralCellTypeExpected, "value");

            // The typed value is needed later to read its DateTimeFormatInfo and NumberFormatInfo
            // for comparison with culture defaults.
            FilterBarCellType s = (FilterBarCellType)value;
            CodeStatementCollection statements = null;
            object codeObject = null;
            int initialCount = 0;

            if (statements != null)
                initialCount = statements.Count;

            // The base cell-type serializer produces the initial output, which the rest of this
            // method edits rather than replaces.
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (baseSerializer != null)
            {
				codeObject = baseSerializer.Serialize(manager, value);
            }
			
			//if we don't get back a CodeStatementCollection (which should be the
			//common case), punt
			string name;
			// For a statement collection, the cell type's variable name is taken from its leading
			// declaration. The edits below match assignments on that variable.
			if (codeObject is CodeStatementCollection
                && ((CodeStatementCollection)codeObject).Count > 0
			    && ((CodeStatementCollection)codeObject)[0] is CodeVariableDeclarationStatement)
			{
                statements = (CodeStatementCollection)codeObject;
                name = ((CodeVariableDeclarationStatement)((CodeStatementCollection)codeObject)[0]).Name;
			}
			else if (codeObject is CodeVariableReferenceExpression)
			{
			    // A variable reference leaves statements null, so both rewriting passes are
			    // skipped and the reference is returned as is.
			    name = ((CodeVariableReferenceExpression)codeObject).VariableName;
			}
			else
			{
                // Any other result, including null when no base serializer exists, is returned
                // without changes.
                return codeObject;
			}

            // dtCreate and nfCreate record that an instance of the format already exists in the
            // output, from the base code or from an inserted clone, so at most one clone is
            // inserted per format.
            bool setDateTimeFormat = false;
            bool setNumberFormat = false;
            bool objCreate = false;
            bool nfCreate = false;
            bool dtCreate = false;
            
            // Skipped when the cell type has no DateTimeFormatInfo, which leaves the base output
            // untouched.
            if (statements != null && s.DateTimeFormatInfo != null)
            {
                // Passing false ignores user overrides, so values are compared with the culture's
                // stock date-time format.
                System.Globalization.DateTimeFormatInfo defaultFormat = new CultureInfo(CultureInfo.CurrentCulture.Name, false).DateTimeFormat;
                
                PropertyDescriptorCollection propDescColl = TypeDescriptor.GetProperties(typeof(System.Globalization.DateTimeFormatInfo));
                // statements was null when initialCount was read, so the count stays 0 and the
                // scan starts at the first generated statement.
                for(int i = initialCount; i < statements.Count; i ++)
                {
                    CodeStatement st = (CodeStatement)statements[i];
                    if (st is CodeAssignStatement)
                    {
                                         
                        CodeAssignStatement assignSt = (CodeAssignStatement)st;
                        if (assignSt.Left is CodePropertyReferenceExpression)
                        {
                            string propName;
                            
                            CodePropertyReferenceExpression cpr = (CodePropertyReferenceExpression)assignSt.Left;
                            propName = cpr.PropertyName;
                            // Walks nested property references down to the root. For
                            // cellType.DateTimeFormatInfo.AMDesignator, propName keeps
                            // AMDesignator while cpr ends at cellType.DateTimeFormatInfo, whose
                            // target is the variable.
                            while (cpr.TargetObject is CodePropertyReferenceExpression)
                            { 
                                cpr = (CodePropertyReferenceExpression)cpr.TargetObject;
                            }

                            if (cpr.TargetObject is CodeVariableReferenceExpression)
                            {
                                // Once assignments on the cell-type variable have started, the
                                // first assignment rooted at another variable ends the date-time
                                // scan.
                                if (setDateTimeFormat && !((CodeVariableReferenceExpression)cpr.TargetObject).VariableName.Equals(name))
                                {
                                    break;
                                }
                                if (((CodeVariableReferenceExpression)cpr.TargetObject).VariableName.Equals(name))
                                {
                                    setDateTimeFormat = true;

                                    // A direct assignment of a new object to DateTimeFormatInfo
                                    // means the output already creates the instance, so no clone
                                    // will be inserted.
                                    if (propName.Equals("DateTimeFormatInfo") && assignSt.Right is CodeObjectCreateExpression) 
                                    {
                                        dtCreate = true;
                                    }
                                    else if (cpr.PropertyName.Equals("DateTimeFormatInfo"))
                                    {                                        
                                        // At the first member assignment with no instance yet, an
                                        // assignment of a clone of the current culture's
                                        // DateTimeFormat is inserted before it. The later member
                                        // assignments then work on a copy. The insert shifts st
                                        // one slot forward, so i++ keeps i on st.
                                        if (!dtCreate)
                                        {
                                            statements.Insert(statements.IndexOf(st), new CodeAssignStatement(
                                                new CodePropertyReferenceExpression(cpr.TargetObject, "DateTimeFormatInfo"),
                                                new CodeCastExpression(typeof(System.Globalization.DateTimeFormatInfo),
                                                new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(System.Globalization.CultureInfo), 
                                                                new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)), "DateTimeFormat"),
                                                 "Clone"))));
                                            dtCreate = true;
                                            i ++;
                                        }
                                        if (!objCreate)
                                        {
                                            // Reads this member from the cell type's format and
                                            // from the culture default via TypeDescriptor. Only
                                            // assignments whose value equals the default are
                                            // removed; a differing value keeps its assignment
                                            // through continue.
                                            PropertyDescriptor prop = propDescColl[propName];
                                            object dtFormatProp = prop.GetValue(s.DateTimeFormatInfo);
                                            object defaultProp = prop.GetValue(defaultFormat);

                                            // Array members such as day or month names are
                                            // compared element by element. A length mismatch or
                                            // any differing element keeps the statement.
                                            if (dtFormatProp is Array)
                                            {
                                                if (((Array)dtFormatProp).Length != ((Array)defaultProp).Length)
                                                    continue;
                                                
                                                bool notEqual = false;
                                                for (int j = 0; j < ((Array)dtFormatProp).Length; j ++)
                                                {
                                                    if (!((Array)dtFormatProp).GetValue(j).Equals(((Array)defaultProp).GetValue(j)))
                                                    {
                                                        notEqual = true;
                                                        break;
                                                    }
                                                }
                                                 if (notEqual)
                                                    continue;
                                            }
                                            else if (!propName.Equals("Calendar"))
                                            {
                                                // Non-array members other than Calendar must equal
                                                // the default to be removed.
                                                if (!dtFormatProp.Equals(defaultProp))
                                                    continue;
                                            }

                                            // Reached when the value matches the default, or for
                                            // any non-array Calendar member, which skips the
                                            // check. i-- offsets the removal so the loop's i++
                                            // lands on the statement that moved into st's slot.
                                            statements.Remove(st);
                                            i --;
                                        }
                                    }
                                }
                            }
                        }                                            
                    }
                }
            }

            // Same pass for NumberFormatInfo, skipped when the cell type has none.
            if (statements != null && s.NumberFormatInfo != null)
            {
                // The culture is created without user overrides, as in the date-time pass.
                System.Globalization.NumberFormatInfo defaultFormat = new CultureInfo(CultureInfo.CurrentCulture.Name, false).NumberFormat;
                
                PropertyDescriptorCollection propDescColl = TypeDescriptor.GetProperties(typeof(System.Globalization.NumberFormatInfo));
                for(int i = initialCount; i < statements.Count; i ++)
                {
                    CodeStatement st = (CodeStatement)statements[i];
                    if (st is CodeAssignStatement)
                    {
                                         
                        CodeAssignStatement assignSt = (CodeAssignStatement)st;
                        if (assignSt.Left is CodePropertyReferenceExpression)
                        {
                            string propName;
                            
                            CodePropertyReferenceExpression cpr = (CodePropertyReferenceExpression)assignSt.Left;
                            propName = cpr.PropertyName;
                            while (cpr.TargetObject is CodePropertyReferenceExpression)
                            { 
                                cpr = (CodePropertyReferenceExpression)cpr.TargetObject;
                            }

                            // Unlike the date-time pass, assignments rooted at other variables are
                            // skipped here and do not end the scan.
                            if (cpr.TargetObject is CodeVariableReferenceExpression && ((CodeVariableReferenceExpression)cpr.TargetObject).VariableName.Equals(name))
                            {
                                
                                // A new-object assignment to NumberFormatInfo already supplies an
                                // instance, so no clone is inserted.
                                if (propName.Equals("NumberFormatInfo") && assignSt.Right is CodeObjectCreateExpression) 
                                {
                                    nfCreate = true;
                                   
                                }
                                else if (cpr.PropertyName.Equals("NumberFormatInfo"))
                                {
                                    
                                    if (!nfCreate)
                                    {
                                        // Inserts a clone of the current culture's NumberFormat
                                        // before the first member assignment; i++ compensates for
                                        // the shift so i still points at st.
                                        statements.Insert(statements.IndexOf(st), new CodeAssignStatement(
                                            new CodePropertyReferenceExpression(cpr.TargetObject, "NumberFormatInfo"),
                                            new CodeCastExpression(typeof(System.Globalization.NumberFormatInfo),
                                            new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(System.Globalization.CultureInfo), 
                                                            new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)), "NumberFormat"),
                                             "Clone"))));
                                        nfCreate = true;
                                        i ++;
                                        
                                    }
                                    if (!setNumberFormat)
                                    {
                                        // Compares the member on the cell type's NumberFormatInfo
                                        // with the culture default. Equal values lead to removal,
                                        // and differing ones keep their assignment.
                                        PropertyDescriptor prop = propDescColl[propName];
                                        object numFormatProp = prop.GetValue(s.NumberFormatInfo);
                                        object defaultProp = prop.GetValue(defaultFormat);

                                        if (numFormatProp is Array)
                                        {
                                            // Array members such as group sizes must match in
                                            // length and in each element before the assignment is
                                            // dropped.
                                            if (((Array)numFormatProp).Length != ((Array)defaultProp).Length)
                                                continue;
                                                
                                            bool notEqual = false;
                                            for (int j = 0; j < ((Array)numFormatProp).Length; j ++)
                                            {
                                                if (!((Array)numFormatProp).GetValue(j).Equals(((Array)defaultProp).GetValue(j)))
                                                {
                                                    notEqual = true;
                                                    break;
                                                }
                                            }
                                            if (notEqual)
                                                continue;
                                        }
                                        else if (!numFormatProp.Equals(defaultProp)) 
                                                continue;
                                        
                                        // i-- keeps the next statement from being skipped after
                                        // the removal.
                                        statements.Remove(st);
                                        i --;
                                    }

                                }
                            }
                        }                                            
                    }                                        
                }
            }
                             
            // Returns the base serializer's object; a statement collection returned here has had
            // the edits above applied to it in place.
            return codeObject;
		}
        #endregion     
    }

    /// <summary>
    /// Serializes a DateTimeCellType object into CodeDom code.
    /// </summary>
    [Obfuscation(Exclude = true)]
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public class DateTimeCellTypeCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Attribute filter matching properties marked DesignOnly(true).
        /// </summary>
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };
        /// <summary>
        /// Describes a DateTimeCellType object.
        /// </summary>
        /// <param name="manager">The serialization manager needed to create the object.</param>
        /// <param name="codeObject">The statement to deserialize.</param>
        /// <returns>The statement to create the CellType DateTimeCellType.</returns>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object instance = null;

            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is System.CodeDom.CodeStatementCollection))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
                        
            // Deserialization is handed entirely to the serializer registered for BaseCellType;
            // without one, null is returned.
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
            if (baseSerializer != null)
            {
				instance = baseSerializer.Deserialize(manager, codeObject);
            }
			return instance;
            
        }

        #region Serialize
        /// <summary>
        /// Serializes the specified object into a CodeDom object.
        /// </summary>
        /// <param name="manager">The serialization manager needed to serialize the object.</param>
        /// <param name="value">The object to serialize.</param>
        /// <returns>A CodeDom CodeStatementCollection which can be used to recreate the object.</returns>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(value is DateTimeCellType))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_DateTimeCellTypeExpected, "value");

            DateTimeCellType s = (DateTimeCellType)value;
            CodeStatementCollection statements = null;
            object codeObject = null;
            int initialCount = 0;

            if (statements != null)
                initialCount = statements.Count;

            // The base serializer writes the date-time cell type first; only its Calendar
            // assignment is changed afterwards.
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(CodeDomSerializer));
			if (baseSerializer != null)
            {
				codeObject = baseSerializer.Serialize(manager, value);
            }
			
			//if we don't get back a CodeStatementCollection (which should be the
			//common case), punt
			string name;
			// A variable reference carries no statements to rewrite, so statements stays null and
			// the reference is returned unchanged.
			if (codeObject is CodeVariableReferenceExpression)
			{
			    name = ((CodeVariableReferenceExpression)codeObject).VariableName;
			}
			else if (codeObject is CodeStatementCollection)
			{
				// Here the variable name comes from GetUniqueName, not from a declaration in the
				// collection, so only assignments rooted at that name are matched.
				name = GetUniqueName(manager, value);
				statements = (CodeStatementCollection)codeObject;
			} else
                return codeObject;

            if (statements != null)
            {
                for(int i = initialCount; i < statements.Count; i ++)
                {
                    CodeStatement st = (CodeStatement)statements[i];
                    if (st is CodeAssignStatement)
                    {
                                         
                        CodeAssignStatement assignSt = (CodeAssignStatement)st;
                        if (assignSt.Left is CodePropertyReferenceExpression)
                        {
                            string propName;
                            CodePropertyReferenceExpression cpr = (CodePropertyReferenceExpression)assignSt.Left;
                            propName = cpr.PropertyName;
                            while (cpr.TargetObject is CodePropertyReferenceExpression)
                            { 
                                cpr = (CodePropertyReferenceExpression)cpr.TargetObject;
                            }

                            // Matches an assignment on the cell-type variable whose last segment
                            // is Calendar. The first match is replaced and the scan stops.
                            if (cpr.TargetObject is CodeVariableReferenceExpression && ((CodeVariableReferenceExpression)cpr.TargetObject).VariableName.Equals(name) && propName.Equals("Calendar"))
                            {
                                // A GregorianCalendar is rebuilt with its CalendarType, for
                                // example new GregorianCalendar(GregorianCalendarTypes.Localized).
                                // Any other calendar type gets its parameterless constructor.
                                if (s.Calendar.GetType().Equals(typeof(System.Globalization.GregorianCalendar)))
                                {
                                    statements.Insert(statements.IndexOf(st), new CodeAssignStatement(
                                        new CodePropertyReferenceExpression(cpr.TargetObject, "Calendar"),
                                        new CodeObjectCreateExpression(s.Calendar.GetType(), new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(System.Globalization.GregorianCalendarTypes)), ((System.Globalization.GregorianCalendar)s.Calendar).CalendarType.ToString()))));
                                }
                                else
                                {
                                    statements.Insert(statements.IndexOf(st), new CodeAssignStatement(
                                        new CodePropertyReferenceExpression(cpr.TargetObject, "Calendar"),
                                        new CodeObjectCreateExpression(s.Calendar.GetType())));

                                }
                                // The original Calendar assignment is removed after its
                                // replacement has been inserted in front of it.
                                statements.Remove(st);
                                break;
                            }
                        }                                            
                    }
                                        
                }
            }

			return codeObject;
		}
		#endregion

        /// <summary>
        /// Compares against new DateTimeFormatInfo(), the culture-independent format. The four name
        /// arrays are checked element by element, and any length mismatch returns false. Then each
        /// designator, separator, pattern, the calendar, the week rule and the first day of the
        /// week are checked, and any difference returns false.
        /// </summary>
        private bool IsDefaultDateTimeFormat(DateTimeFormatInfo format)
        {
            DateTimeFormatInfo df = new DateTimeFormatInfo();
            if (df.AbbreviatedDayNames.Length != format.AbbreviatedDayNames.Length)
                return false;
            for (int i = 0; i < df.AbbreviatedDayNames.Length; i ++)
            {
                if (df.AbbreviatedDayNames[i] != format.AbbreviatedDayNames[i])
                    return false;
            }
            if (df.AbbreviatedMonthNames.Length != format.AbbreviatedMonthNames.Length)
                return false;
            for (int i = 0; i < df.AbbreviatedMonthNames.Length; i ++)
            {
                if (df.AbbreviatedMonthNames[i] != format.AbbreviatedMonthNames[i])
                    return false;
            }
            if (df.DayNames.Length != format.DayNames.Length)
                return false;
            for (int i = 0; i < df.DayNames.Length; i ++)
            {
                if (df.DayNames[i] != format.DayNames[i])
                    return false;
            }
            if (df.MonthNames.Length != format.MonthNames.Length)
                return false;
            for (int i = 0; i < df.MonthNames.Length; i ++)
            {
                if (df.MonthNames[i] != format.MonthNames[i])
                    return false;
            }

            if (!df.AMDesignator.Equals(format.AMDesignator) || !df.Calendar.Equals(format.Calendar) ||
                !df.CalendarWeekRule.Equals(format.CalendarWeekRule) || !df.DateSeparator.Equals(format.DateSeparator) ||
                !df.FirstDayOfWeek.Equals(format.FirstDayOfWeek) || !df.FullDateTimePattern.Equals(format.FullDateTimePattern) ||
                !df.LongDatePattern.Equals(format.LongDatePattern) || !df.LongTimePattern.Equals(format.LongTimePattern) ||
                !df.MonthDayPattern.Equals(format.MonthDayPattern) || !df.PMDesignator.Equals(format.PMDesignator) ||
                !df.RFC1123Pattern.Equals(format.RFC1123Pattern) || !df.ShortDatePattern.Equals(format.ShortDatePattern) ||
                !df.ShortTimePattern.Equals(format.ShortTimePattern) || !df.SortableDateTimePattern.Equals(format.SortableDateTimePattern) ||
                !df.TimeSeparator.Equals(format.TimeSeparator) || !df.UniversalSortableDateTimePattern.Equals(format.UniversalSortableDateTimePattern) ||
                !df.YearMonthPattern.Equals(format.YearMonthPattern))
                return false;
            return true;
        }
        /// <summary>
        /// Compares against new NumberFormatInfo(), the culture-independent format. The three
        /// group-size arrays are checked element by element first. Then every digit count,
        /// separator, sign, pattern and symbol is checked, and the first difference returns false.
        /// </summary>
        private bool IsDefaultNumberFormat(NumberFormatInfo format)
        {
            NumberFormatInfo nf = new NumberFormatInfo();
            if (nf.CurrencyGroupSizes.Length != format.CurrencyGroupSizes.Length)
                return false;
            for (int i = 0; i < nf.CurrencyGroupSizes.Length; i ++)
            {
                if (nf.CurrencyGroupSizes[i] != format.CurrencyGroupSizes[i])
                    return false;
            }
            if (nf.NumberGroupSizes.Length != format.NumberGroupSizes.Length)
                return false;
            for (int i = 0; i < nf.NumberGroupSizes.Length; i ++)
            {
                if (nf.NumberGroupSizes[i] != format.NumberGroupSizes[i])
                    return false;
            }
            if (nf.PercentGroupSizes.Length != format.PercentGroupSizes.Length)
                return false;
            for (int i = 0; i < nf.PercentGroupSizes.Length; i ++)
            {
                if (nf.PercentGroupSizes[i] != format.PercentGroupSizes[i])
                    return false;
            }

            if (!nf.CurrencyDecimalDigits.Equals(format.CurrencyDecimalDigits) || !nf.CurrencyDecimalSeparator.Equals(format.CurrencyDecimalSeparator) ||
                !nf.CurrencyGroupSeparator.Equals(format.CurrencyGroupSeparator) || !nf.CurrencyNegativePattern.Equals(format.CurrencyNegativePattern) ||
                !nf.CurrencyPositivePattern.Equals(format.CurrencyPositivePattern) || !nf.CurrencySymbol.Equals(format.CurrencySymbol) ||
                !nf.NaNSymbol.Equals(format.NaNSymbol) || !nf.NegativeInfinitySymbol.Equals(format.NegativeInfinitySymbol) ||
                !nf.NegativeSign.Equals(format.NegativeSign) || !nf.NumberDecimalDigits.Equals(format.NumberDecimalDigits) ||
                !nf.NumberDecimalSeparator.Equals(format.NumberDecimalSeparator) || !nf.NumberGroupSeparator.Equals(format.NumberGroupSeparator) ||
                !nf.NumberNegativePattern.Equals(format.NumberNegativePattern) || !nf.PercentDecimalDigits.Equals(format.PercentDecimalDigits) ||
                !nf.PercentDecimalSeparator.Equals(format.PercentDecimalSeparator) || !nf.PercentGroupSeparator.Equals(format.PercentGroupSeparator) ||
                !nf.PercentNegativePattern.Equals(format.PercentNegativePattern) || !nf.PercentPositivePattern.Equals(format.PercentPositivePattern) ||
                !nf.PercentSymbol.Equals(format.PercentSymbol) || !nf.PerMilleSymbol.Equals(format.PerMilleSymbol) ||
                !nf.PositiveInfinitySymbol.Equals(format.PositiveInfinitySymbol) || !nf.PositiveSign.Equals(format.PositiveSign))
                    return false;

            return true;
        }
    }
}

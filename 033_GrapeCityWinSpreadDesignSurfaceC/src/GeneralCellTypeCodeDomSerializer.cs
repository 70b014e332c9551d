namespace GrapeCity.Win.Spread.Design.Surface.Core
{
using System;

using System.ComponentModel.Design.Serialization;

using System.ComponentModel;
using System.Reflection;
using Microsoft.DotNet.DesignTools.Serialization;
using System.CodeDom;
using System.Globalization;


	/// <summary>
	/// Summary for GeneralCellTypeCodeDomSerializer.
	/// </summary>
    [System.Reflection.ObfuscationAttribute(Exclude=true)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class GeneralCellTypeCodeDomSerializer : Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer
        {
        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject) {
            object retVal = null;
            if (manager == null) {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            // Find the previous serializer that serialized this type of object, and use that to deserialize the object.
            Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer codeDomSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
            if (codeDomSerializer != null)
            {
                retVal = codeDomSerializer.Deserialize(manager, codeObject);
            }
            return retVal;
        }

		public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");

            if (!(value is FarPoint.Win.Spread.CellType.GeneralCellType))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_GeneralCellTypeExpected, "value");

  			FarPoint.Win.Spread.CellType.GeneralCellType type = (FarPoint.Win.Spread.CellType.GeneralCellType)value;

            CodeStatementCollection statements = null;
            int count = 0;
            object retVal = null;
            if (statements != null)
            	count = statements.Count;

 			// find the baseclass's serialzer
            Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer codeDomSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(FarPoint.Win.Spread.CellType.BaseCellType), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
            string variableName;
			// call method
            if (codeDomSerializer != null)
            {
                retVal = codeDomSerializer.Serialize(manager, value);
            }
            if (retVal is CodeStatementCollection && ((CodeStatementCollection)retVal).Count > 0 && ((CodeStatementCollection)retVal)[0] is CodeVariableDeclarationStatement) {
                statements = (CodeStatementCollection)retVal;
                variableName = ((CodeVariableDeclarationStatement)((CodeStatementCollection)retVal)[0]).Name;
            }
            else if (retVal is CodeVariableReferenceExpression) {
                variableName = ((CodeVariableReferenceExpression)retVal).VariableName;
            }
            else {
                return retVal;
            }

#if true
            if ((statements != null) && (type.DateTimeFormat != null))
            {
                CultureInfo curentCulture = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
                DateTimeFormatInfo dateFormat = curentCulture.DateTimeFormat;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(DateTimeFormatInfo));
                bool find = false;
                bool renew = false;
                for (int i = count; i < statements.Count; i++)
                {
                    CodeStatement statement = statements[i];
                    if (statement is CodeAssignStatement)
                    {
                        CodeAssignStatement assignment = (CodeAssignStatement)statement;
                        if (assignment.Left is CodePropertyReferenceExpression)
                        {
                            CodePropertyReferenceExpression property = (CodePropertyReferenceExpression)assignment.Left;
                            string name = property.PropertyName;
                            while (property.TargetObject is CodePropertyReferenceExpression)
                                property = (CodePropertyReferenceExpression)property.TargetObject;
                            if (property.TargetObject is CodeVariableReferenceExpression)
                            {
                                if (find && !(((CodeVariableReferenceExpression)property.TargetObject).VariableName.Equals(variableName)))
                                    break;
                                if (((CodeVariableReferenceExpression)property.TargetObject).VariableName.Equals(variableName))
                                {
                                    find = true;
                                    if (name.Equals("DateTimeFormat") && assignment.Right is CodeObjectCreateExpression)
                                    {
                                        renew = true;
                                        continue;
                                    }
                                    else if (property.PropertyName.Equals("DateTimeFormat"))
                                    {
                                        if (!renew)
                                        {
                                            statements.Insert(statements.IndexOf(statement), new CodeAssignStatement(new CodePropertyReferenceExpression(property.TargetObject, "DateTimeFormat"),
                                                new CodeCastExpression(typeof(DateTimeFormatInfo),
                                                new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)), "DateTimeFormat"), "Clone"))));
                                            renew = true;
                                            i++;
                                        }
                                        {
                                            PropertyDescriptor descriptor = properties[name];
                                            object current = descriptor.GetValue(type.DateTimeFormat);
                                            object original = descriptor.GetValue(dateFormat);
                                            if (current is Array)
                                            {
                                                if (((Array)current).Length != ((Array)original).Length)
                                                    continue;
                                                bool result = false;
                                                for (int j = 0; j < ((Array)current).Length; j++)
                                                {
                                                    if (!(((Array)current).GetValue(j).Equals(((Array)original).GetValue(j))))
                                                    {
                                                        result = true;
                                                        break;
                                                    }
                                                }
                                                if (!result)
                                                {
                                                    statements.Remove(statement);
                                                    i--;
                                                }
                                            }
                                            else if (name.Equals("Calendar") || current.Equals(original))
                                            {
                                                statements.Remove(statement);
                                                i--;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if ((statements != null) && (type.NumberFormat != null))
            {
                CultureInfo curentCulture = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
                NumberFormatInfo dateFormat = curentCulture.NumberFormat;
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(NumberFormatInfo));
                bool renew = false;
                for (int i = count; i < statements.Count; i++)
                {
                    CodeStatement statement = statements[i];
                    if (statement is CodeAssignStatement)
                    {
                        CodeAssignStatement assignment = (CodeAssignStatement)statement;
                        if (assignment.Left is CodePropertyReferenceExpression)
                        {
                            CodePropertyReferenceExpression property = (CodePropertyReferenceExpression)assignment.Left;
                            string name = property.PropertyName;
                            while (property.TargetObject is CodePropertyReferenceExpression)
                                property = (CodePropertyReferenceExpression)property.TargetObject;
                            if (property.TargetObject is CodeVariableReferenceExpression && ((CodeVariableReferenceExpression)property.TargetObject).VariableName.Equals(variableName))
                            {
                                if (name.Equals("NumberFormat") && assignment.Right is CodeObjectCreateExpression)
                                {
                                    renew = true;
                                    continue;
                                }
                                else if (property.PropertyName.Equals("NumberFormat"))
                                {
                                    if (!renew)
                                    {
                                        statements.Insert(statements.IndexOf(statement), new CodeAssignStatement(new CodePropertyReferenceExpression(property.TargetObject, "NumberFormat"),
                                            new CodeCastExpression(typeof(NumberFormatInfo),
                                            new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(new CodeObjectCreateExpression(typeof(CultureInfo), new CodePrimitiveExpression(CultureInfo.CurrentCulture.Name), new CodePrimitiveExpression(false)), "NumberFormat"), "Clone"))));
                                        renew = true;
                                        i++;
                                    }
                                    {
                                        PropertyDescriptor descriptor = properties[name];
                                        object current = descriptor.GetValue(type.NumberFormat);
                                        object original = descriptor.GetValue(dateFormat);
                                        if (current is Array)
                                        {
                                            if (((Array)current).Length != ((Array)original).Length)
                                                continue;
                                            bool result = false;
                                            for (int j = 0; j < ((Array)current).Length; j++)
                                            {
                                                if (!(((Array)current).GetValue(j).Equals(((Array)original).GetValue(j))))
                                                {
                                                    result = true;
                                                    break;
                                                }
                                            }
                                            if (!result)
                                            {
                                                statements.Remove(statement);
                                                i--;
                                                continue;
                                            }
                                        }
                                        else if (current.Equals(original))
                                        {
                                            statements.Remove(statement);
                                            i--;
                                            continue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
#endif
            return retVal;
		}
  	}
}

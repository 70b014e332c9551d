/*
 * Rebuilds a TableView from designer code with the base CodeDom deserializer. It then walks the
 * same statements a second time to apply certain per-column settings directly to the created view.
 * Only assignments shaped like <variable>.TableColumns[key].<Property> = value are considered, and
 * only when the variable resolves to that same view. Style objects, style names, formulas and the
 * total label are copied onto the matching TableViewColumn, and other assignments are left as the
 * base pass handled them.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class TableViewCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object result = null;
            // Both arguments are validated before any work, so a wrong input type fails before any
            // object is created.
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }
            CodeStatementCollection stmtCol = (CodeStatementCollection)codeObject;

            // Deserialize the TableView using the base CodeDomSerializer
            result = base.Deserialize(manager, codeObject);
            TableView tableView = result as TableView;
            if (tableView == null)
            {
                return null;
            }

            // Find and handle our special objects (DataCellStyle, DataCellStyleName, etc...)
            int count = stmtCol.Count;
            for (int index = 0; index < count; index++)
            {
                CodeStatement statement = stmtCol[index];
                if (statement is CodeAssignStatement)
                {
                    CodeAssignStatement codeAssignStatement = statement as CodeAssignStatement;
                    // Matches the shape tableView1.TableColumns[2].DataFormula = ... from the
                    // outside in: the outer property is DataFormula, its target is an indexer with
                    // exactly one primitive index 2, and that indexer's target is the TableColumns
                    // property of a variable.
                    if (codeAssignStatement != null && codeAssignStatement.Left is CodePropertyReferenceExpression)
                    {
                        CodePropertyReferenceExpression prOuter = (CodePropertyReferenceExpression)codeAssignStatement.Left;
                        if (prOuter.TargetObject is CodeArrayIndexerExpression)
                        {
                            CodeArrayIndexerExpression inOuter = (CodeArrayIndexerExpression)prOuter.TargetObject;
                            if (inOuter.TargetObject is CodePropertyReferenceExpression && inOuter.Indices.Count == 1 && inOuter.Indices[0] is CodePrimitiveExpression)
                            {
                                CodePrimitiveExpression primExpr = (CodePrimitiveExpression)inOuter.Indices[0];
                                CodePropertyReferenceExpression prInner = (CodePropertyReferenceExpression)inOuter.TargetObject;
                                if (prInner.PropertyName == "TableColumns" && prInner.TargetObject is CodeVariableReferenceExpression)
                                {
                                    CodeVariableReferenceExpression varExpr = (CodeVariableReferenceExpression)prInner.TargetObject;
                                    // The variable name is resolved through the manager, and the
                                    // reference comparison skips statements aimed at any other
                                    // table view in the same code.
                                    object tableViewObject = manager.GetInstance(varExpr.VariableName);
                                    if (tableViewObject == tableView)
                                    {
                                        TableViewColumn column = null;

                                        // Find the table view column to modify
                                        if (primExpr.Value is int)
                                        {
                                            column = tableView.TableColumns[(int)primExpr.Value];
                                        }
                                        else if (primExpr.Value is string)
                                        {
                                            column = tableView.TableColumns[(string)primExpr.Value];
                                        }

                                        if (column != null)
                                        {
                                            switch (prOuter.PropertyName)
                                            {
                                                case "DataCellStyle":
                                                case "HeaderCellStyle":
                                                case "TotalCellStyle":
                                                    // Style values must be variable references to
                                                    // instances the manager already created; a name that
                                                    // resolves to something other than a StyleInfo is
                                                    // ignored.
                                                    if (codeAssignStatement.Right is CodeVariableReferenceExpression)
                                                    {
                                                        CodeVariableReferenceExpression varRefExpr = (CodeVariableReferenceExpression)codeAssignStatement.Right;
                                                        StyleInfo styleObj = manager.GetInstance(varRefExpr.VariableName) as StyleInfo;
                                                        if (styleObj != null)
                                                        {
                                                            if (prOuter.PropertyName == "DataCellStyle")
                                                            {
                                                                column.DataCellStyle = styleObj;
                                                            }
                                                            else if (prOuter.PropertyName == "HeaderCellStyle")
                                                            {
                                                                column.HeaderCellStyle = styleObj;
                                                            }
                                                            else
                                                            {
                                                                column.TotalCellStyle = styleObj;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "DataCellStyleName":
                                                case "HeaderCellStyleName":
                                                case "TotalCellStyleName":
                                                    // Style names must be non-empty string literals;
                                                    // null, empty or non-string values leave the
                                                    // column's current name unchanged.
                                                    if (codeAssignStatement.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primExprTemp = (CodePrimitiveExpression)codeAssignStatement.Right;
                                                        string styleName = primExprTemp.Value as string;
                                                        if (!string.IsNullOrEmpty(styleName))
                                                        {
                                                            if (prOuter.PropertyName == "DataCellStyleName")
                                                            {
                                                                column.DataCellStyleName = styleName;
                                                            }
                                                            else if (prOuter.PropertyName == "HeaderCellStyleName")
                                                            {
                                                                column.HeaderCellStyleName = styleName;
                                                            }
                                                            else
                                                            {
                                                                column.TotalCellStyleName = styleName;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "DataFormula":
                                                case "TotalFormula":
                                                    // Formulas follow the same rule as style names: only
                                                    // non-empty string literals are applied.
                                                    if (codeAssignStatement.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primExprTemp = (CodePrimitiveExpression)codeAssignStatement.Right;
                                                        string formula = primExprTemp.Value as string;
                                                        if (!string.IsNullOrEmpty(formula))
                                                        {
                                                            if (prOuter.PropertyName == "DataFormula")
                                                            {
                                                                column.DataFormula = formula;
                                                            }
                                                            else
                                                            {
                                                                column.TotalFormula = formula;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case "TotalLabel":
                                                    // The total label is set only from a non-empty
                                                    // string literal.
                                                    if (codeAssignStatement.Right is CodePrimitiveExpression)
                                                    {
                                                        CodePrimitiveExpression primExprTemp = (CodePrimitiveExpression)codeAssignStatement.Right;
                                                        string labelText = primExprTemp.Value as string;
                                                        if (!string.IsNullOrEmpty(labelText))
                                                        {
                                                            column.TotalLabel = labelText;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The returned object is the TableView from the base pass, with the matched column
            // settings applied.
            return result;
        }
    }
}

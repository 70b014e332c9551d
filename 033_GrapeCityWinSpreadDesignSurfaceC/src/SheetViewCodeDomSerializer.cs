/*
 * Customizes how a SheetView is written to and read back from designer CodeDom. Serialize first
 * lets the standard component serializer emit the sheet's statements while the sheet uses the R1C1
 * reference style. It then adds its own statements (Reset, SheetName, custom names, array
 * formulas, conditional formatting, tables, range groups, note bounds, validations) and moves the
 * count and style assignments so they sit just before SheetName. When the sheet's RalraNo asks for
 * resource serialization, SerializeSheetView runs instead and replaces the sheet's construction
 * with a GetSheet(index) call. Deserialize reverses that: it resolves the GetSheet call to an
 * existing sheet, removes it, lets the standard deserializer apply the rest, then reapplies
 * SheetName, SetConditionalFormat calls and two property flags itself.
 */
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Collections;
using System.CodeDom;
using Microsoft.DotNet.DesignTools.Serialization;
using System.Reflection;
using System;
using System.Collections.Generic;
using FarPoint.Win.Spread;
using System.Windows.Forms;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Win.Spread.Protocol;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.DesignTime.DesignSurface;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using FarPoint.Win.Spread.DrawingSpace;
using CodeDomSerializer = Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer;
using ExpressionContext = Microsoft.DotNet.DesignTools.Serialization.ExpressionContext;
using ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle;
using ConditionalFormatting = FarPoint.Win.Spread.ConditionalFormatting;
using DataValidationManager = GrapeCity.Spreadsheet.DataValidations;
using BaseDataValidator = GrapeCity.Spreadsheet.DataValidator;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{

    /// <summary>
    /// Designer CodeDom serializer for SheetView. The serialization manager calls Serialize and
    /// Deserialize; the private helpers are called only from those two. SheetviewFilterService is
    /// installed only while the resource path runs the standard serializer. Both entry points set
    /// LocalSupport.ignoreLocalSupport to true and restore its previous value in a finally block.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class SheetViewCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Prepares a statement list for deserialization. Each IReplaceableCodeCodeStatement is
        /// swapped for its Substitution. In each expression statement, an
        /// IReplaceableCodeExpression is swapped for its Substitution while the wrapper statement
        /// is kept. A ClearConditionalFormatings call is then placed just before the first
        /// substituted SetConditionalFormatting call. Example: if substituted calls sit at indexes
        /// 5 and 9, the clear call goes to 5 and they move to 6 and 10.
        /// </summary>
        private void ReplaceCodeStatement(CodeStatementCollection csc)
        {
            // -1 means no SetConditionalFormatting call found yet. The clearIndex < 0 test below
            // keeps only the first match, so at most one clear call is inserted.
            int clearIndex = -1;
            CodeExpression codeExpression = null;
            int i = 0;
            for (int count = csc.Count; i < count; i++)
            {
                CodeStatement codeStatement = csc[i];
                // Swapping a statement in place leaves the collection size unchanged, so the loop
                // bound captured in count stays valid during the walk.
                if (codeStatement is IReplaceableCodeCodeStatement replaceableCodeStatement)
                {
                    csc[i] = replaceableCodeStatement.Substitution;
                }

                if (codeStatement is CodeExpressionStatement expressionStatement)
                {
                    if (expressionStatement.Expression is IReplaceableCodeExpression replaceableCodeExpression)
                    {
                        expressionStatement.Expression = replaceableCodeExpression.Substitution;

                        // Only substitutions that are method calls are checked, and the name test
                        // is an exact, case-sensitive match. The call's target object is kept so
                        // the clear call is made on the same object as the
                        // SetConditionalFormatting calls.
                        if (clearIndex < 0 && replaceableCodeExpression.Substitution is CodeMethodInvokeExpression methodInvokeExpression)
                        {
                            if (methodInvokeExpression.Method.MethodName == "SetConditionalFormatting")
                            {
                                clearIndex = i;
                                codeExpression = methodInvokeExpression.Method.TargetObject;
                            }
                        }
                    }
                }
            }

            // The insert happens after the walk so the loop indexes stay aligned. Inserting at
            // clearIndex pushes the first SetConditionalFormatting call down by one, so the clear
            // call runs before every SetConditionalFormatting call in the list.
            if (clearIndex >= 0)
            {
                csc.Insert(clearIndex, new CodeExpressionStatement(new CodeMethodInvokeExpression(codeExpression, "ClearConditionalFormatings")));
            }
        }

        /// <summary>
        /// Rebuilds a SheetView from a statement list. A this.&lt;field&gt;.GetSheet(n) assignment
        /// is resolved to sheet n of that RalraNo and removed before the standard deserializer runs
        /// over the rest of the same collection. The existing sheet is then returned in place of
        /// the base result. When the first two statements are a declaration and an assignment and
        /// the sheet is sited, SheetName and SetConditionalFormat statements are applied directly.
        /// Returns null when no component serializer is available.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object result = null;

            if (manager == null) {
                throw new ArgumentNullException("manager");
            }

            // Only a CodeStatementCollection is accepted; any other code object, including null,
            // raises ArgumentException.
            if (!(codeObject is CodeStatementCollection))  {
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }

            // The standard component serializer does the general work. If the manager has none,
            // the whole body is skipped and null is returned.
            CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));

            if (codeDomSerializer != null) {
                // The flag is saved before being forced to true so the finally block can put back
                // whatever value the caller had, even when deserialization throws.
                bool ignoreLocalSupport = LocalSupport.ignoreLocalSupport;

                try {
                    LocalSupport.ignoreLocalSupport = true;
                    string name = null;
                    CodeStatementCollection statements = (CodeStatementCollection)codeObject;
                    CodeVariableDeclarationStatement declaration = null;

                    // Lists with fewer than two statements skip the substitution pass and leave
                    // declaration null. A null declaration later disables the SheetName and
                    // SetConditionalFormat passes.
                    if (statements.Count >= 2) {
                        declaration = statements[0] as CodeVariableDeclarationStatement;
                        if (declaration != null) {
                            name = declaration.Name;
                        }
                        ReplaceCodeStatement(statements);
                    }

                    SheetView sv = null;
                    bool needSetAutoFilter = false;
                    bool needSetSelectionPolicy = false;
                    // Finds the first assignment whose right side is a GetSheet call. On the way
                    // it notes AutoFilterMode and SelectionPolicy assignments. Scanning stops at
                    // the GetSheet statement. Assignments whose right side is any other method
                    // call are skipped. So only non-call assignments that come before the GetSheet
                    // statement can raise the two flags.
                    for (int i = 0, n = statements.Count; i < n; i++) {
                        CodeStatement s = statements[i];
                        CodeAssignStatement cas = s as CodeAssignStatement;
                        if (cas != null) {
                            CodeMethodInvokeExpression objMethod = cas.Right as CodeMethodInvokeExpression;
                            if (objMethod != null) {
                                // Remove call to GetSheet method and get the SheetView instance in the first place (look at the first line of InitializeComponent()).
                                CodeMethodReferenceExpression methodRef = objMethod.Method;
                                if (methodRef == null ||
                                    !StringComparer.Ordinal.Equals(methodRef.MethodName, "GetSheet")) {
                                    continue;
                                }
                                RalraNo fp = null;
                                string fpName = null;
                                // The RalraNo is looked up by the name of the field the call is
                                // made on. If the target is not a field reference, or the name
                                // does not resolve to a RalraNo instance, the statement stays and
                                // scanning continues.
                                CodeFieldReferenceExpression fRef = methodRef.TargetObject as CodeFieldReferenceExpression;
                                if (fRef != null) {
                                    fpName = fRef.FieldName;
                                }

                                fp = manager.GetInstance(fpName) as RalraNo;

                                // Exactly one argument is expected: the sheet's position in the
                                // RalraNo's Sheets collection, as written by SerializeSheetView.
                                if (fp == null || objMethod.Parameters.Count != 1) {
                                    continue;
                                }

                                CodePrimitiveExpression cpex = objMethod.Parameters[0] as CodePrimitiveExpression;
                                if (cpex == null) {
                                    continue;
                                }

                                // Example: this.r.GetSheet(1) on a RalraNo with three sheets
                                // selects Sheets[1]. With only one sheet, no sheet is selected,
                                // but the statement is still removed below.
                                int index = (int)cpex.Value;

                                if (index < fp.Sheets.Count) {
                                    sv = fp.Sheets[index];
                                    // The flag stays set while the standard deserializer applies
                                    // the remaining statements. It is cleared right after that
                                    // call returns.
                                    sv.CodeDomDeserializing = true;
                                }
                                // The statement is removed so the standard deserializer never runs
                                // the GetSheet assignment itself. The break is also needed because
                                // n was captured before the removal, so continuing would read past
                                // the shortened list.
                                statements.RemoveAt(i);
                                break;
                            }
                            if (!needSetAutoFilter ||
                                !needSetSelectionPolicy) {
                                CodePropertyReferenceExpression pref = cas.Left as CodePropertyReferenceExpression;
                                if (pref != null) {
                                    if (!needSetAutoFilter &&
                                       (StringComparer.Ordinal.Equals(pref.PropertyName, "AutoFilterMode"))) {
                                        needSetAutoFilter = true;
                                    } else if (!needSetSelectionPolicy &&
                                       (StringComparer.Ordinal.Equals(pref.PropertyName, "SelectionPolicy"))) {
                                        needSetSelectionPolicy = true;
                                    }
                                }
                            }
                        }
                    }


                    // codeObject and statements are the same collection, so the base call sees the
                    // substituted statements without the removed GetSheet line.
                    result = codeDomSerializer.Deserialize(manager, codeObject);

                    if (sv != null) {
                        // Returning the sheet taken from the RalraNo makes the designer reuse that
                        // existing instance instead of whatever the base call produced.
                        result = sv;
                        sv.CodeDomDeserializing = false;
                    }

                    // This pass runs only when the list still starts with a declaration followed
                    // by an assignment and the result is a sited SheetView. The counts are taken
                    // after the GetSheet removal.
                    if (declaration != null &&
                        statements.Count >= 2 &&
                        result is SheetView &&
                        ((SheetView)result).Site != null &&
                        statements[0] is CodeVariableDeclarationStatement &&
                        statements[1] is CodeAssignStatement) {
                        // varDecl is not read afterwards; the checks above already confirmed the
                        // shape of the first statement.
                        CodeVariableDeclarationStatement varDecl = (CodeVariableDeclarationStatement)statements[0];

                        ((SheetView)result).DrawingContainer.IgnoreUpdateShapeLocation = true;

                        // Every literal SheetName assignment from index 2 on is applied again, in
                        // order, so the last one wins. IgnoreUpdateShapeLocation is held true for
                        // the whole loop and reset to false afterwards.
                        for (int i = 2, n = statements.Count; i < n; i++) {
                            CodeStatement s = statements[i];
                            if (s is CodeAssignStatement) {
                                CodeAssignStatement assignDecl = (CodeAssignStatement)s;
                                if (assignDecl.Right is CodePrimitiveExpression &&
                                    assignDecl.Left is CodePropertyReferenceExpression) {
                                    CodePropertyReferenceExpression left = (CodePropertyReferenceExpression)assignDecl.Left;
                                    // The value is cast straight to string, so a SheetName literal
                                    // of another type makes the cast throw.
                                    if (StringComparer.Ordinal.Equals(left.PropertyName, "SheetName")) {
                                        ((SheetView)result).SheetName = (string)((CodePrimitiveExpression)assignDecl.Right).Value;
                                    }
                                }
                            }
                        }
                        ((SheetView)result).DrawingContainer.IgnoreUpdateShapeLocation = false;
                    }

                    List<ConditionalFormatting> cfs = new List<ConditionalFormatting>();
                    // Rebuilds SetConditionalFormat calls in the shape Serialize writes: row,
                    // column, then an array of new ConditionalFormat(first, last, style, operator)
                    // creations. The same declaration, assignment and sited-sheet checks as the
                    // SheetName pass decide whether this runs.
                    if (declaration != null &&
                        statements.Count >= 2 &&
                        result is SheetView &&
                        ((SheetView)result).Site != null &&
                        statements[0] is CodeVariableDeclarationStatement &&
                        statements[1] is CodeAssignStatement) {
                        for (int i = 2, n = statements.Count; i < n; i++) {
                            CodeStatement s = statements[i];
                            if (s is CodeExpressionStatement) {
                                CodeExpressionStatement codeExpressionStatement = (CodeExpressionStatement)s;
                                if (codeExpressionStatement.Expression is CodeMethodInvokeExpression codeMethodInvokeExpression &&
                                    StringComparer.Ordinal.Equals(codeMethodInvokeExpression.Method.MethodName, "SetConditionalFormat")) {
                                    // The first two arguments must be primitive row and column
                                    // indexes. The third must be the array-creation expression
                                    // itself.
                                    int rowIndex = (int)(codeMethodInvokeExpression.Parameters[0] as CodePrimitiveExpression).Value;
                                    int columnIndex = (int)(codeMethodInvokeExpression.Parameters[1] as CodePrimitiveExpression).Value;
                                    CodeArrayCreateExpression arrayCreateExpr = (CodeArrayCreateExpression)codeMethodInvokeExpression.Parameters[2];
                                    int count = arrayCreateExpr.Initializers.Count;
                                    ConditionalFormat[] formats = new ConditionalFormat[count];
                                    int j = 0;
                                    for (; j < count; j++) {
                                        string f1 = null;
                                        string f2 = null;
                                        NamedStyle ns = null;
                                        // GreaterThan stays the operator when the fourth
                                        // argument's field name is null. Unknown names also map to
                                        // it, through GetComparisonOperatorByName.
                                        ComparisonOperator compOp = ComparisonOperator.GreaterThan;
                                        CodeObjectCreateExpression objectCreateExpression = arrayCreateExpr.Initializers[j] as CodeObjectCreateExpression;
                                        // Argument layout of each creation: 0 first condition, 1
                                        // last condition, 2 a variable naming a NamedStyle
                                        // instance, 3 a field whose name is the operator. Example:
                                        // new ConditionalFormat("10", null, style1,
                                        // ComparisonOperator.LessThan) gives f1 "10", f2 null, ns
                                        // the manager's instance named style1, and LessThan.
                                        if ((objectCreateExpression.Parameters[0] as CodePrimitiveExpression).Value != null) {
                                            f1 = (objectCreateExpression.Parameters[0] as CodePrimitiveExpression).Value.ToString();
                                        }

                                        if ((objectCreateExpression.Parameters[1] as CodePrimitiveExpression).Value != null) {
                                            f2 = (objectCreateExpression.Parameters[1] as CodePrimitiveExpression).Value.ToString();
                                        }

                                        if ((objectCreateExpression.Parameters[2] as CodeVariableReferenceExpression).VariableName != null) {
                                            // If the named instance is not a NamedStyle, the as
                                            // cast leaves ns null and the format is built without
                                            // a style.
                                            ns = (manager.GetInstance((objectCreateExpression.Parameters[2] as CodeVariableReferenceExpression).VariableName.ToString()) as NamedStyle);
                                        }

                                        if ((objectCreateExpression.Parameters[3] as CodeFieldReferenceExpression).FieldName != null) {
                                            compOp = GetComparisonOperatorByName((objectCreateExpression.Parameters[3] as CodeFieldReferenceExpression).FieldName.ToString());
                                        }

                                        ConditionalFormat cf = new ConditionalFormat(f1, f2, ns, compOp);
                                        formats[j] = cf;
                                    }

                                    ((SheetView)result).SetConditionalFormat(rowIndex, columnIndex, formats);
                                }
                            }
                        }
                    }

                    // Records which of the two properties appeared, as bits in
                    // PropertyCodeDomSetInt: 1 for AutoFilterMode, 2 for SelectionPolicy. Example:
                    // both seen turns a value of 0 into 3. Unsited sheets are left untouched.
                    SheetView sv2 = result as SheetView;
                    if (sv2 != null && sv2.Site != null) {
                        if (needSetAutoFilter) {
                            sv2.PropertyCodeDomSetInt |= 1;
                        }

                        if (needSetSelectionPolicy) {
                            sv2.PropertyCodeDomSetInt |= 2;
                        }
                    }

                }
                catch (Exception) {
                    // Exceptions are rethrown unchanged; the catch exists only alongside the
                    // finally that restores the flag.
                    throw;
                }
                finally {
                    LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
                }
            }

            return result;
        }
        /// <summary>
        /// Resource path of Serialize. The standard serializer runs with SheetviewFilterService
        /// installed. Afterwards, the statement that constructs the sheet is replaced by an
        /// assignment from this.&lt;RalraNo name&gt;.GetSheet(index), and BeginInit/EndInit calls
        /// are dropped. Deserialize resolves that GetSheet call back to the existing sheet. Returns
        /// the base result, even when no rewrite applied, or null when no component serializer
        /// exists.
        /// </summary>
        private object SerializeSheetView(IDesignerSerializationManager manager, SheetView sheetView)
        {
            CodeStatementCollection statementCollection = null;

            CodeDomSerializer codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
            if (codeDomSerializer != null)
            {
                object result = null;

                // The current filter service is swapped for a SheetviewFilterService wrapping it.
                // During the base call, SheetView's own properties are reduced to DataSource and
                // DataMember. The swap happens only when the manager exposes an IServiceContainer.
                ITypeDescriptorFilterService oldService = null;
                Type typeOfService = typeof(ITypeDescriptorFilterService);
                bool replaced = false;
                IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
                if (serviceContainer != null)
                {
                    oldService = (serviceContainer.GetService(typeOfService) as ITypeDescriptorFilterService);
                    serviceContainer.RemoveService(typeOfService);
                    serviceContainer.AddService(typeOfService, new SheetviewFilterService(oldService));
                    replaced = true;
                }

                result = codeDomSerializer.Serialize(manager, sheetView);
                // The previous service is put back only if it was replaced above. replaced is
                // never true without a container, so serviceContainer is non-null here.
                if (replaced)
                {
                    serviceContainer.RemoveService(typeOfService);
                    serviceContainer.AddService(typeOfService, oldService);
                }

                ExpressionContext expressionContext = manager.Context[typeof(ExpressionContext)] as ExpressionContext;

                // sheetName is the component name the construction statement assigns to. name is
                // the RalraNo's name, used to build the this.<name> target of GetSheet.
                string sheetName = manager.GetName(sheetView);
                string name = manager.GetName((sheetView).RalraNo);
                int removeCount;

                List<int> removeIndexs = new List<int>();
                // The rewrite needs a named sheet and statement output; otherwise the base result
                // is returned as produced.
                if (!string.IsNullOrEmpty(sheetName) && result is CodeStatementCollection)
                {
                    // The count is captured once. Each rewrite removes one statement and inserts
                    // one at the same index, so the count and later indexes stay aligned.
                    removeCount = ((CodeStatementCollection)result).Count;
                    if (removeCount > 0)
                    {
                        statementCollection = (CodeStatementCollection)result;
                        for (int i = 0; i < removeCount; i++)
                        {
                            CodeStatement codeStatement = statementCollection[i];
                            if (codeStatement is CodeAssignStatement)
                            {
                                CodeAssignStatement codeAssign = (CodeAssignStatement)codeStatement;
                                CodeFieldReferenceExpression instance = codeAssign.Left as CodeFieldReferenceExpression;
                                // Matches this.<sheetName> = new ...(...). Example: a sheet at
                                // position 2 of RalraNo "r" becomes this.<sheetName> =
                                // this.r.GetSheet(2).
                                if (instance != null && StringComparer.Ordinal.Equals(sheetName, instance.FieldName))
                                {
                                    CodeObjectCreateExpression objectCreateInitStatement = codeAssign.Right as CodeObjectCreateExpression;
                                    if (objectCreateInitStatement != null)
                                    {
                                        statementCollection.RemoveAt(i);
                                        CodeExpression targetObject = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                                        CodeMethodInvokeExpression methodInvokeExpression = new CodeMethodInvokeExpression(targetObject, "GetSheet", new CodePrimitiveExpression((sheetView).RalraNo.Sheets.IndexOf(sheetView)));
                                        statementCollection.Insert(i, new CodeAssignStatement(instance, methodInvokeExpression));
                                    }
                                }
                                else if (codeAssign.Left is CodeVariableReferenceExpression && StringComparer.Ordinal.Equals(sheetName, ((CodeVariableReferenceExpression)codeAssign.Left).VariableName) && codeAssign.Right is CodeObjectCreateExpression)
                                {
                                    CodeVariableReferenceExpression left = codeAssign.Left as CodeVariableReferenceExpression;
                                    statementCollection.RemoveAt(i);

                                    CodeExpression targetObject2 = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
                                    CodeMethodInvokeExpression right = new CodeMethodInvokeExpression(targetObject2, "GetSheet", new CodePrimitiveExpression(sheetView.RalraNo.Sheets.IndexOf(sheetView)));
                                    statementCollection.Insert(i, new CodeAssignStatement(left, right));
                                }
                            }
                            else if (statementCollection[i] is CodeExpressionStatement)
                            {
                                CodeExpressionStatement cs = (CodeExpressionStatement)statementCollection[i];
                                if (cs.Expression is CodeMethodInvokeExpression)
                                {
                                    CodeMethodInvokeExpression codeMethodInvokeExpression = (CodeMethodInvokeExpression)cs.Expression;
                                    CodeMethodReferenceExpression method = codeMethodInvokeExpression.Method;
                                    // BeginInit and EndInit calls are only collected here, so
                                    // removing them does not shift the indexes the loop is still
                                    // walking.
                                    if (StringComparer.Ordinal.Equals(method.MethodName, "BeginInit") || StringComparer.Ordinal.Equals(method.MethodName, "EndInit"))
                                    {
                                        removeIndexs.Add(i);
                                    }
                                }
                            }
                        }

                        if (removeIndexs.Count > 0)
                        {
                            // Removal runs from the last index to the first so earlier positions
                            // stay valid. Example: indexes [2, 7] remove 7 first, then 2. Removing
                            // 2 first would have moved the target at 7 to 6.
                            for (int j = removeIndexs.Count - 1; j >= 0; j--)
                            {
                                statementCollection.RemoveAt(removeIndexs[j]);
                            }
                        }
                    }
                }


                return result;
            }
            return null;
        }

        /// <summary>
        /// Main SheetView serializer. The standard serializer runs under R1C1 and is retried once,
        /// with SerializeModels forced on, if the pushed CancelSerializationFlag reports
        /// cancellation. The output then gets Reset, SheetName and NamedStyles statements, plus
        /// either detailed content or model-based tables, range groups, note bounds, validations
        /// and conditional formats. Finally the ReferenceStyle and count assignments are moved just
        /// before SheetName. Statements built with Insert(++j) form a block after SheetName;
        /// statements built with Add go to the end.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statementCollection = null;
            int sheetViewRefCmdIndex;
            object result;
            CodeDomSerializer codeDomSerializer;
            CancelSerializationFlag flag = null;
            CodeStatement isStyleStatement = null;
            bool insertedToForm = false;
            // Message shown through IUIService when the first pass is cancelled and the sheet is
            // serialized again.
            string exceptionMessage = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Cancelled;
            // Assembly of the CodeDomSerializer type aliased at the top. The retry path searches
            // it by reflection for two internal context types.
            Assembly info = typeof(CodeDomSerializer).Assembly;
            ReferenceStyle referenceStyle;
            Reference[] validationRanges = null;
            bool alwaysToNote = false;

            InheritanceLevel level = InheritanceLevel.NotInherited;
            // Read before the argument checks, so the inheritance level is known even for the
            // early null return below.
            InheritanceAttribute attribute = (InheritanceAttribute)TypeDescriptor.GetAttributes(value)[typeof(InheritanceAttribute)];
            if (attribute != null)
            {
                level = attribute.InheritanceLevel;
            }

            //ignore the serialization code from parent
            if (level == InheritanceLevel.InheritedReadOnly)
                return null;


            if (manager == null)
            {
               throw new ArgumentNullException("manager");
            }

            if (!(value is SheetView))
            {
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SheetViewExpected, "value");
            }
            exceptionMessage = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Cancelled;
            SheetView sheetView = (SheetView)value;
            RalraNo ralraNo = sheetView.RalraNo;

            if (ralraNo != null)
            {
                IDesignerHost service = (IDesignerHost)ralraNo.Site.GetService(typeof(IDesignerHost));
                // During a designer transaction whose description contains "LegacyBehaviors",
                // nothing is emitted for the sheet.
                if (service != null && service.InTransaction && service.TransactionDescription != null && service.TransactionDescription.Contains("LegacyBehaviors"))
                {
                    return null;
                }

                // If the resource path returns null (no component serializer), the normal path
                // below runs instead.
                if (ralraNo.ShouldSerializeAsResource())
                {
                    object obj = SerializeSheetView(manager, sheetView);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }

            // The caller's reference style, put back after each base pass and after the added
            // statements are built. Its value also decides whether R1C1/A1 switch statements are
            // emitted.
            referenceStyle = sheetView.ReferenceStyle;

            // Pushed onto the manager's context stack before the base pass. Its Cancel value
            // decides whether to retry. It is popped either in the retry branch or in the finally
            // block, never both.
            flag = new CancelSerializationFlag();
            manager.Context.Push(flag);
            // redim mirrors SerializeModels. When true, the model branch below serializes tables
            // as resources and skips custom names, array formulas and conditional formatting.
            bool redim = sheetView.SerializeModels;
            string name = manager.GetName(value);

            if (name == null)
                return null;

            // Two forms of the sheet reference are built. this.<name> is used for most added
            // statements. The bare variable <name> is used for the R1C1 switch,
            // SetConditionalFormatting, AddTable, AddValidators and AddValidation.
            CodeExpression targetObject = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
            CodeExpression expression2 = new CodeVariableReferenceExpression(name);
            bool ignoreLocalSupport = LocalSupport.ignoreLocalSupport;
            CodeStatement rowHeaderColumnCount = null;
            CodeStatement columnHeaderRowCount = null;
            CodeStatement columnFooterRowCount = null;
            CodeStatement columnCount = null;
            CodeStatement rowCount = null;
            // Stays -1 until the SheetName statement is inserted. That index is then the anchor
            // for moving the count and style assignments.
            sheetViewRefCmdIndex = -1;
            try
            {
                LocalSupport.ignoreLocalSupport = true;
                // Runs the base pass at most twice. After a cancelled pass, flag is set to null,
                // so the check below breaks on the second iteration whatever happens.
                while (true)
                {
                    result = null;
                    codeDomSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
                    if (codeDomSerializer != null)
                    {
                        // Serialize with the R1C1 reference style and restore the original style afterwards.
                        sheetView.ReferenceStyle = ReferenceStyle.R1C1;
                        result = codeDomSerializer.Serialize(manager, value);
                        sheetView.ReferenceStyle = referenceStyle;
                    }
                    if (flag == null || !flag.Cancel)
                    {
                        break;
                    }
                    // Forcing SerializeModels on also sets redim, so the second pass and the
                    // post-processing take the model branch.
                    redim = sheetView.SerializeModels = true;
                    if (manager.GetService(typeof(IUIService)) is IUIService uiservice)
                    {
                        uiservice.ShowMessage(exceptionMessage, sheetView.Site.Name);
                    }
                    // Nulling flag after popping it stops the finally block from popping the
                    // context a second time.
                    flag = null;
                    manager.Context.Pop();
                    // Cleans internal state left by the cancelled pass, using reflection into that
                    // assembly's ExpressionTable and SerializationResourceManager context objects.
                    // It removes the sheet from the private _expressions hashtable and sets the
                    // private declarationAdded bool to false. Each step is skipped when its type,
                    // field or context entry is not found or has another type.
                    if (info.GetName(false).Version.Major >= 2)
                    {
                        Type type = info.GetType("System.ComponentModel.Design.Serialization.ExpressionTable");
                        if (type != null)
                        {
                            object obj2 = manager.Context[type];
                            FieldInfo field = type.GetField("_expressions", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                            if (field != null && field.FieldType.Equals(typeof(Hashtable)) && field.GetValue(obj2) is Hashtable hashtable)
                            {
                                hashtable.Remove(sheetView);
                            }
                        }
                        type = info.GetType("System.ComponentModel.Design.Serialization.ResourceCodeDomSerializer+SerializationResourceManager");
                        if (type != null)
                        {
                            object obj3 = manager.Context[type];
                            if (obj3 != null)
                            {
                                FieldInfo field2 = type.GetField("declarationAdded", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
                                if (field2 != null && field2.FieldType.Equals(typeof(bool)))
                                {
                                    field2.SetValue(obj3, false);
                                }
                            }
                        }
                        // Statements from the cancelled pass are cleared before the loop runs the
                        // base serializer again.
                        if (result is CodeStatementCollection && ((CodeStatementCollection)result).Count > 0)
                        {
                            statementCollection = (CodeStatementCollection)result;
                            statementCollection.Clear();
                        }
                    }
                }

                if (result is CodeStatementCollection && ((CodeStatementCollection)result).Count > 0)
                {
               
                        statementCollection = (CodeStatementCollection)result;
                        // Short outputs (fewer than four statements) get three header comment
                        // lines: blank, the sheet's name, blank. insertedToForm records whether
                        // the output was long. That value later controls the R1C1 switch before
                        // conditional formatting and the A1 restore at the end.
                        if (statementCollection.Count < 4)
                        {
                            //  insert a space at the beginning of the method for style readability 
                            statementCollection.Insert(0, new CodeCommentStatement(""));
                            //  insert the method comment 
                            statementCollection.Insert(0, new CodeCommentStatement(manager.GetName(sheetView)));
                            //  insert a space at the beginning of the method for style readability 
                            statementCollection.Insert(0, new CodeCommentStatement(""));
                            insertedToForm = false;
                        }
                        else
                        {
                            insertedToForm = true;
                        }
                        int j;
                        // Finds the last comment of the leading comment block; inserts then start
                        // right after it. Example: "", name, "" followed by an assignment stops at
                        // j = 2, so the first Insert(++j) lands at 3.
                        for (j = 0; j < ((CodeStatementCollection)result).Count - 1; j++)
                        {
                            CodeStatement stmt1 = ((CodeStatementCollection)result)[j];
                            CodeStatement stmt2 = ((CodeStatementCollection)result)[j + 1];
                            if (stmt1 is CodeCommentStatement && !(stmt2 is CodeCommentStatement))
                            {
                                break;
                            }
                        }
                        // If no comment is directly followed by a non-comment, insertion starts
                        // after index 1.
                        if (j >= statementCollection.Count - 1)
                        {
                            // Appropriate comment wasn't found...
                            j = 1;
                        }

                        // Captures the assignments to ReferenceStyle and the five count properties
                        // so they can be moved after the finally block. Later matches for the same
                        // property replace earlier ones.
                        for (int i = 0; i < statementCollection.Count; i++)
                        {
                            CodeAssignStatement newStatement = statementCollection[i] as CodeAssignStatement;
                            if (newStatement != null)
                            {
                                CodePropertyReferenceExpression left = newStatement.Left as CodePropertyReferenceExpression;
                                if (left != null)
                                {
                                    switch (left.PropertyName)
                                    {
                                        case "ReferenceStyle":
                                            isStyleStatement = statementCollection[i];
                                            break;
                                        case "ColumnCount":
                                            columnCount = statementCollection[i];
                                            break;
                                        case "ColumnHeaderRowCount":
                                            columnHeaderRowCount = statementCollection[i];
                                            break;
                                        case "ColumnFooterRowCount":
                                            columnFooterRowCount = statementCollection[i];
                                            break;
                                        case "RowCount":
                                            rowCount = statementCollection[i];
                                            break;
                                        case "RowHeaderColumnCount":
                                            rowHeaderColumnCount = statementCollection[i]; break;
                                    }
                                    // Stops scanning once ReferenceStyle is found and each count
                                    // property is either found or equal to 1 on the sheet. A count
                                    // of 1 is not waited for.
                                    if (isStyleStatement != null &&
                                        ((sheetView.ColumnCount == 1 || columnCount != null) &&
                                        (sheetView.ColumnHeaderRowCount == 1 || columnHeaderRowCount != null) &&
                                        (sheetView.ColumnFooterRowCount == 1 || columnFooterRowCount != null) &&
                                        (sheetView.RowCount == 1 || rowCount != null) &&
                                        (sheetView.RowHeaderColumnCount == 1 || rowHeaderColumnCount != null)))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        if (level == InheritanceLevel.NotInherited)
                        {
                            // Prefix ++j puts each added statement just after the previous one.
                            // Inherited sheets that reach this point get no Reset.
                            statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "Reset")));
                        }

                        statementCollection.Insert(++j, new CodeAssignStatement(new CodePropertyReferenceExpression(targetObject, "SheetName"), new CodePrimitiveExpression(sheetView.SheetName)));
                        // Remembers the SheetName position. The final moves insert before it,
                        // shifting it down.
                        sheetViewRefCmdIndex = j;

                        if (sheetView.ShouldSerializeNamedStyles())
                        {
                            // Emits a fresh NamedStyleCollection assignment when the sheet reports
                            // named styles to serialize.
                            statementCollection.Insert(++j, new CodeAssignStatement(new CodePropertyReferenceExpression(targetObject, "NamedStyles"), new CodeObjectCreateExpression(typeof(NamedStyleCollection))));
                        }

                        SpreadView[] vws = sheetView.ContainingViews;
                        // Settings come from the owner of the sheet's first containing view. With
                        // no containing view, alwaysToNote stays false and note offsets are
                        // measured left to right.
                        RalraNo fpsReferenceHandler = vws.Length != 0 ? vws[0].Owner : null;
                        bool crossSheetReference = false;
                        if (fpsReferenceHandler != null)
                        {
                            crossSheetReference = fpsReferenceHandler.EnableCrossSheetReference;
                            alwaysToNote = (fpsReferenceHandler.RightToLeft == RightToLeft.Yes);
                        }

                        // The added formula and name text is read in R1C1 style. The caller's
                        // style is put back after the table branches.
                        sheetView.ReferenceStyle = ReferenceStyle.R1C1;
                        if (!redim)
                        {
                            // Deals with custom names.
                            IEnumerator customNameEnumerator = sheetView.GetCustomNameEnumerator();
                            if (customNameEnumerator != null)
                            {
                                while (customNameEnumerator.MoveNext())
                                {
                                    string customName = (string)customNameEnumerator.Current;
                                    string reference = sheetView.GetCustomName(customName, 0, 0);
                                    string comment = sheetView.GetCustomNameComment(customName, false);
                                    statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "AddCustomName", new CodePrimitiveExpression(customName), new CodePrimitiveExpression(reference), new CodePrimitiveExpression(0), new CodePrimitiveExpression(0), new CodePrimitiveExpression(false), new CodePrimitiveExpression(comment))));
                                }
                            }

                            // Second pass for the enumerator opened with true. It passes true in
                            // both GetCustomName and the emitted call, so these names are kept
                            // apart from the first set.
                            IEnumerator customFormulaNameEnumerator = sheetView.GetCustomNameEnumerator(true);
                            if (customFormulaNameEnumerator != null)
                            {
                                while (customFormulaNameEnumerator.MoveNext())
                                {
                                    string customName = customFormulaNameEnumerator.Current.ToString();
                                    string reference = sheetView.GetCustomName(customName, 0, 0, true);
                                    string comment = sheetView.GetCustomNameComment(customName, true);
                                    statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "AddCustomName", new CodePrimitiveExpression(customName), new CodePrimitiveExpression(reference), new CodePrimitiveExpression(0), new CodePrimitiveExpression(0), new CodePrimitiveExpression(true), new CodePrimitiveExpression(comment))));
                                }
                            }

                            //Array Formulas
                            int areasCount;
                            // Each array-formula area becomes Cells.Get(row, column, row2,
                            // column2).FormulaArray = formula. Only the first areasCount entries
                            // of the returned array are used.
                            RangeReference[] areas = sheetView.GetAllFormulaArray(out areasCount);
                            if (areas != null)
                            {
                                ReferenceStyle rstyle = sheetView.ReferenceStyle;
                                sheetView.ReferenceStyle = ReferenceStyle.R1C1;
                                for (int i = 0; i < areasCount; i++)
                                {
                                    RangeReference range = areas[i];
                                    RangeReference actualArea;
                                    string f = sheetView.GetFormulaArray(range.Row, range.Column, out actualArea);
                                    statementCollection.Insert(++j,
                                        new CodeAssignStatement(
                                            new CodePropertyReferenceExpression(
                                                new CodeMethodInvokeExpression(
                                                            new CodePropertyReferenceExpression(targetObject, "Cells"),
                                                            "Get", new CodePrimitiveExpression(range.Row),
                                                            new CodePrimitiveExpression(range.Column), 
                                                            new CodePrimitiveExpression(range.Row2),
                                                            new CodePrimitiveExpression(range.Column2)),
                                                        "FormulaArray"),
                                        new CodePrimitiveExpression(f)));
                                }
                                sheetView.ReferenceStyle = rstyle;
                            }

                            IConditionalFormattingModel formattings = (sheetView.Models).ConditionalFormatting;
                            if (formattings != null)
                            {
                                int count = ((ICollection<ConditionalFormatting>)formattings).Count;
                                if (count > 0)
                                {
                                    // For an A1 sheet whose output was short, a
                                    // <name>.ReferenceStyle = R1C1 assignment is appended before
                                    // the SetConditionalFormatting calls. Setting insertedToForm
                                    // also makes the A1 restore be appended at the end.
                                    if (!insertedToForm && referenceStyle == ReferenceStyle.A1)
                                    {
                                        CodeAssignStatement styleRef = new CodeAssignStatement(new CodePropertyReferenceExpression(expression2, "ReferenceStyle"), new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(ReferenceStyle)), "R1C1"));
                                        statementCollection.Add(styleRef);
                                        insertedToForm = true;
                                    }

                                    IEnumerator<ConditionalFormatting> enumerator = ((IEnumerable<ConditionalFormatting>)formattings).GetEnumerator();
                                    ((IEnumerator)enumerator).Reset();
                                    List<CodeExpression> ruleValues;
                                    List<CellRange> ranges;
                                    bool method = true;
                                    CodeMethodInvokeExpression setFormattingExpression;
                                    while (((IEnumerator)enumerator).MoveNext())
                                    {
                                        ConditionalFormatting current = enumerator.Current;
                                        int ruleCount = current.Count;
                                        List<CodeExpression> rulesValues = new List<CodeExpression>();
                                        IEnumerator<IConditionalFormattingRule> enumerator2 = current.GetEnumerator();
                                        ((IEnumerator)enumerator2).Reset();
                                        while (((IEnumerator)enumerator2).MoveNext())
                                        {
                                            IConditionalFormattingRule rule = enumerator2.Current;
                                            // Each rule uses the serializer registered for its
                                            // runtime type. Statement output is inserted into the
                                            // block after SheetName, and a reference expression
                                            // for the rule is then taken. Direct expression output
                                            // is used as is.
                                            CodeDomSerializer serializer2 = (CodeDomSerializer)manager.GetSerializer(((object)rule).GetType(), typeof(CodeDomSerializer));
                                            object objCode = serializer2.Serialize(manager, rule);

                                            if (objCode is CodeStatementCollection csCollection)
                                            {
                                                foreach (CodeStatement cs in (CodeStatementCollection)csCollection)
                                                {
                                                    statementCollection.Insert(++j, cs);
                                                }
                                                objCode = this.SerializeToExpression(manager, rule);
                                            }

                                            if (objCode is CodeExpression)
                                            {
                                                rulesValues.Add((CodeExpression)objCode);
                                            }
                                        }

                                        ruleValues = new List<CodeExpression>();
                                        // Each range goes through the CellRange serializer;
                                        // results that are not expressions are dropped.
                                        ranges = new List<CellRange>(current.Ranges);
                                        foreach (CellRange range in ranges)
                                        {
                                            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(CellRange), typeof(CodeDomSerializer));
                                            if (serializer.Serialize(manager, range) is CodeExpression expression)
                                            {
                                                ruleValues.Add(expression);
                                            }
                                        }

                                        // Appended at the end, so it follows the rule setup
                                        // statements inserted earlier. Deserialize's
                                        // ReplaceCodeStatement puts a ClearConditionalFormatings
                                        // call before the first such call.
                                        setFormattingExpression = new CodeMethodInvokeExpression(expression2, "SetConditionalFormatting", new CodeArrayCreateExpression(new CodeTypeReference(typeof(CellRange)), ruleValues.ToArray()), new CodeArrayCreateExpression(new CodeTypeReference(typeof(IConditionalFormattingRule)), rulesValues.ToArray()));

                                        statementCollection.Add(new CodeExpressionStatement(setFormattingExpression));
                                    }
                                }
                            }
                            // Serialize several tables
                            IEnumerator tableEnumerator = (sheetView).GetTableEnumerator(false);
                            if (tableEnumerator != null)
                            {
                                tableEnumerator.Reset();
                                while (tableEnumerator.MoveNext())
                                {
                                    CodeExpression parameter = null;
                                    TableView table = tableEnumerator.Current as TableView;
                                    if (table != null)
                                    {
                                        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(table.GetType(), typeof(CodeDomSerializer));
                                        object objCode2 = serializer.Serialize(manager, table);

                                        // Unlike rule output, table statements are appended at the
                                        // end. A reference expression for the table is then used
                                        // as the owner of the settings below.
                                        if (objCode2 is CodeStatementCollection csCollection)
                                        {
                                            statementCollection.AddRange(csCollection);
                                            parameter = SerializeToExpression(manager, table);
                                        }
                                        else if (objCode2 is CodeExpression)
                                        {
                                            parameter = (CodeExpression)objCode2;
                                        }

                                        // Append style property to CodeDom
                                        StyleInfo dataStyle = table.TableDataRowStyle;
                                        string dataStyleName = table.TableDataRowStyleName;
                                        StyleInfo headerStyle = table.TableHeaderRowStyle;
                                        string headerStyleName = table.TableHeaderRowStyleName;
                                        StyleInfo totalStyle = table.TableTotalRowStyle;
                                        string totalStyleName = table.TableTotalRowStyleName;
                                        // For each of the three row styles, a set style name is
                                        // emitted in preference to the style object.
                                        SerializeStyleOrStyleNameProperty(manager, statementCollection, parameter, "TableDataRowStyle", dataStyle, "TableDataRowStyleName", dataStyleName);
                                        SerializeStyleOrStyleNameProperty(manager, statementCollection, parameter, "TableHeaderRowStyle", headerStyle, "TableHeaderRowStyleName", headerStyleName);
                                        SerializeStyleOrStyleNameProperty(manager, statementCollection, parameter, "TableTotalRowStyle", totalStyle, "TableTotalRowStyleName", totalStyleName);

                                        // columns : names, data style and formula, header style, total style, total formula and label
                                        TableViewColumnCollection columns = table.TableColumns;

                                        // With the header row hidden, column names are written
                                        // explicitly through SetColumnNames with a string array in
                                        // column order.
                                        if (!table.HeaderRowVisible)
                                        {
                                            CodeExpression[] exps = new CodeExpression[columns.Count];
                                            for (int i = 0; i < columns.Count; i++)
                                            {
                                                exps[i] = new CodePrimitiveExpression(columns[i].Name);
                                            }
                                            CodeArrayCreateExpression arrayCrtExp = new CodeArrayCreateExpression(typeof(String), exps);
                                            statementCollection.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(parameter, "SetColumnNames", arrayCrtExp)));
                                        }

                                        for (int i = 0; i < columns.Count; i++)
                                        {
                                            TableViewColumn column = columns[i];
                                            // Per-column settings are written against
                                            // parameter.TableColumns[i].
                                            CodeExpression columnRef = new CodeArrayIndexerExpression(new CodePropertyReferenceExpression(parameter, "TableColumns"), new CodePrimitiveExpression(i));
                                            StyleInfo style = column.DataCellStyle;
                                            string styleName = column.DataCellStyleName;

                                            //  Do not serialize if TableData style (containing this column) is same with the column data style
                                            if ((styleName == null || (styleName != dataStyleName)) && (style == null || !style.Equals(dataStyle)))
                                                SerializeStyleOrStyleNameProperty(manager, statementCollection, columnRef, "DataCellStyle", style, "DataCellStyleName", styleName);

                                            if (!String.IsNullOrEmpty(column.DataFormula))
                                                statementCollection.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(columnRef, "DataFormula"), new CodePrimitiveExpression(column.DataFormula)));

                                            style = column.HeaderCellStyle;
                                            styleName = column.HeaderCellStyleName;
                                            if ((styleName == null || (styleName != headerStyleName)) && (style == null || !style.Equals(headerStyle)))
                                                SerializeStyleOrStyleNameProperty(manager, statementCollection, columnRef, "HeaderCellStyle", style, "HeaderCellStyleName", styleName);

                                            style = column.TotalCellStyle;
                                            styleName = column.TotalCellStyleName;
                                            if ((styleName == null || (styleName != totalStyleName)) && (style == null || !style.Equals(totalStyle)))
                                                SerializeStyleOrStyleNameProperty(manager, statementCollection, columnRef, "TotalCellStyle", style, "TotalCellStyleName", styleName);

                                            // TotalFormula and TotalLabel are emitted only when
                                            // the total row is not visible, and only when
                                            // non-empty.
                                            if (!table.TotalRowVisible)
                                            {
                                                if (!String.IsNullOrEmpty(column.TotalFormula))
                                                    statementCollection.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(columnRef, "TotalFormula"), new CodePrimitiveExpression(column.TotalFormula)));
                                                if (!String.IsNullOrEmpty(column.TotalLabel))
                                                    statementCollection.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(columnRef, "TotalLabel"), new CodePrimitiveExpression(column.TotalLabel)));
                                            }
                                        }
                                        CodeMethodInvokeExpression methodInvoke = new CodeMethodInvokeExpression(expression2, "AddTable", parameter);
                                        // CodeStatementCollection.Add with an expression wraps it
                                        // in an expression statement, so AddTable(...) becomes a
                                        // statement at the end.
                                        statementCollection.Add(methodInvoke);
                                    }
                                }
                            }
                        }
                        // Serialize Models 
                        else
                        {
                            IEnumerator tableEnumerator = (sheetView).GetTableEnumerator(false);
                            if (tableEnumerator != null)
                            {
                                tableEnumerator.Reset();
                                while (tableEnumerator.MoveNext())
                                {
                                    TableView table = tableEnumerator.Current as TableView;
                                    if (table != null)
                                    {
                                        // Model branch: the table gets a unique variable name
                                        // through a pushed ExpressionContext while it is
                                        // serialized to a resource expression. The context is
                                        // popped before AddTable is emitted.
                                        string name2 = GetUniqueName(manager, table);
                                        manager.Context.Push(new ExpressionContext(new CodeVariableReferenceExpression(name2), typeof(TableView), table, null));

                                        CodeDomSerializer serializer2 = (CodeDomSerializer)manager.GetSerializer(table.GetType(), typeof(CodeDomSerializer));
                                        CodeExpression parameter = SerializeToResourceExpression(manager, table);
                                        manager.Context.Pop();
                                        CodeMethodInvokeExpression methodInvoke = new CodeMethodInvokeExpression(expression2, "AddTable", parameter);
                                        statementCollection.Add(methodInvoke);
                                    }
                                }
                            }
                        }

                        sheetView.ReferenceStyle = referenceStyle;

                        IRangeGroupSupport groupSupport = sheetView;
                        GrapeCity.Spreadsheet.IWorksheet workSheet = sheetView.AsWorksheet();
                        GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager lmanager = null;

                        if (workSheet is Worksheet)
                        {
                            var ws = (Worksheet)(object)sheetView.AsWorksheet();
                            lmanager = (GrapeCity.Spreadsheet.Win.SpreadWinLayoutManager)ws.LayoutManager;
                        }
                        // Range groups are emitted for rows (true) and then columns (false).
                        // Groups are added level by level from 1 up. Collapsed groups are then set
                        // from the deepest level back to 1. Example: a row group at level 1
                        // starting at 3 with length 4 gives AddRangeGroup(3, 4, true); if
                        // collapsed, ExpandRangeGroup(1, end, true, false).
                        if (groupSupport != null)
                        {
                            int levels;
                            int index;

                            levels = groupSupport.GetRangeGroupLevels(true);
                            for (index = 1; index <= levels; index++)
                            {
                                RangeGroupInfo[] row = groupSupport.GetRangeGroupInfo(index, true);
                                if (row != null)
                                {
                                    for (int i = 0; i < row.Length; i++)
                                    {
                                        statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "AddRangeGroup", new CodePrimitiveExpression(row[i].Start), new CodePrimitiveExpression(row[i].Length), new CodePrimitiveExpression(true))));
                                    }
                                }
                            }

                            for (index = levels; index >= 1; index--)
                            {
                                RangeGroupInfo[] row = groupSupport.GetRangeGroupInfo(index, true);
                                if (row != null)
                                {
                                    for (int i = 0; i < row.Length; i++)
                                    {
                                        bool state = (row[i].State == GroupState.Collapsed);
                                        if (state)
                                        {
                                            statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "ExpandRangeGroup", new CodePrimitiveExpression(row[i].Level), new CodePrimitiveExpression(row[i].End), new CodePrimitiveExpression(true), new CodePrimitiveExpression(false))));
                                        }
                                    }
                                }
                            }

                            levels = groupSupport.GetRangeGroupLevels(false);
                            for (index = 1; index <= levels; index++)
                            {
                                RangeGroupInfo[] row = groupSupport.GetRangeGroupInfo(index, false);
                                if (row != null)
                                {
                                    for (int i = 0; i < row.Length; i++)
                                    {
                                        statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "AddRangeGroup", new CodePrimitiveExpression(row[i].Start), new CodePrimitiveExpression(row[i].Length), new CodePrimitiveExpression(false))));
                                    }
                                }
                            }

                            for (index = levels; index >= 1; index--)
                            {
                                RangeGroupInfo[] row = groupSupport.GetRangeGroupInfo(index, false);
                                if (row != null)
                                {
                                    for (int i = 0; i < row.Length; i++)
                                    {
                                        bool state = (row[i].State == GroupState.Collapsed);
                                        if (state)
                                        {
                                            statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "ExpandRangeGroup", new CodePrimitiveExpression(row[i].Level), new CodePrimitiveExpression(row[i].End), new CodePrimitiveExpression(false), new CodePrimitiveExpression(false))));
                                        }
                                    }
                                }
                            }

                        }
                        // Only notes whose cell note style is StickyNote or PopupStickyNote get
                        // SetNoteBounds. The cell is found by mapping the note's model row and
                        // column to view indexes. Bounds are offsets from the anchor point divided
                        // by the zoom factor and rounded with Math.Round's default to-even rule.
                        foreach (StickyNoteCommentBase note in System.Linq.Enumerable.OfType<StickyNoteCommentBase>(sheetView.DrawingContainer.ContainedObjects))//get notes (the container holds charts and shapes too)
                        {
                            int r = sheetView.GetNoteRowIndex(note);
                            int c = sheetView.GetNoteColumnIndex(note);
                            float z = sheetView.GetNoteZoomFactor(note);
                            var style = sheetView.GetNoteStyle(sheetView.GetViewRowFromModelRow(r), sheetView.GetViewColumnFromModelColumn(c));
                            if (style == NoteStyle.PopupStickyNote || style == NoteStyle.StickyNote)
                            {
                                if (alwaysToNote)
                                {
                                    // Right-to-left mirrors the horizontal offset to anchor minus
                                    // the note's right edge. Example: Left 100, Width 50,
                                    // AnchorPoint.X 80, zoom 2 gives (80 - 100 - 50) / 2 = -35,
                                    // where left to right would give (100 - 80) / 2 = 10.
                                    statementCollection.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "SetNoteBounds", new CodePrimitiveExpression(r),new CodePrimitiveExpression(c),
                                       new CodePrimitiveExpression((int)Math.Round((note.AnchorPoint.X - note.Left - note.Width) / z)),
                                       new CodePrimitiveExpression((int)Math.Round((note.Top - note.AnchorPoint.Y) / z)),
                                       new CodePrimitiveExpression((int)Math.Round((note.Width) / z)),
                                       new CodePrimitiveExpression((int)Math.Round((note.Height) / z)))));
                                }
                                else
                                {
                                    statementCollection.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "SetNoteBounds", new CodePrimitiveExpression(r), new CodePrimitiveExpression(c),
                                        new CodePrimitiveExpression((int)Math.Round((note.Left - note.AnchorPoint.X) / z)),
                                        new CodePrimitiveExpression((int)Math.Round((note.Top - note.AnchorPoint.Y) / z)),
                                        new CodePrimitiveExpression((int)Math.Round((note.Width) / z)),
                                        new CodePrimitiveExpression((int)Math.Round((note.Height) / z)))));
                                }

                            }
                        }


                        // Appended last so that, for A1 sheets, statements after the R1C1 switch
                        // run in R1C1 and the sheet ends in A1.
                        if (insertedToForm && referenceStyle == ReferenceStyle.A1)
                        {
                            CodeAssignStatement styleRef = new CodeAssignStatement(new CodePropertyReferenceExpression(targetObject, "ReferenceStyle"), new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(ReferenceStyle)), "A1"));
                            statementCollection.Add(styleRef);
                        }

                        // Validations are written with the sheet temporarily in A1 style. The
                        // previous style is restored after the loop.
                        DataValidationManager dataValidations = (sheetView.Validations) as DataValidationManager;
                        int validationCount = dataValidations.Count;
                        if (validationCount != 0)
                        {
                            ReferenceStyle orginalStyle = sheetView.ReferenceStyle;
                            sheetView.ReferenceStyle = ReferenceStyle.A1;
                            for (int validationIndex = 0; validationIndex < validationCount; validationIndex++)
                            {

                                DataValidation validation = dataValidations.GetObject(validationIndex);
                                // Custom validations: each validator uses its own serializer, with
                                // statement output inserted into the block after SheetName. The
                                // cell ranges go through the CellRange serializer. The result is
                                // one AddValidators(ranges, validators) call appended at the end.
                                if (validation != null && !(validation is BuiltInDataValidation))
                                {
                                    DataValidator[] validators = GrapeCity.Spreadsheet.Win.DataValidationExtensions.GetItems(validation);
                                    int validatorCount = validators.Length;
                                    List<CodeExpression> validatorValues = new List<CodeExpression>();
                                    for (int i = 0; i < validatorCount; i++)
                                    {
                                        BaseDataValidator validator = validators[i] as BaseDataValidator;

                                        CodeDomSerializer serializer2 = (CodeDomSerializer)manager.GetSerializer(((object)validator).GetType(), typeof(CodeDomSerializer));
                                        object codeO = serializer2.Serialize(manager, (object)validator);

                                        if (codeO is CodeStatementCollection csCollection)
                                        {
                                            foreach (CodeStatement cs in (CodeStatementCollection)csCollection)
                                            {
                                                statementCollection.Insert(++j, cs);
                                            }

                                            codeO = SerializeToExpression(manager, (object)validator);
                                        }

                                        if (codeO is CodeExpression)
                                        {
                                            validatorValues.Add((CodeExpression)codeO);
                                        }
                                    }

                                    List<CodeExpression> rangeValues = new List<CodeExpression>();
                                    validationRanges = GrapeCity.Spreadsheet.Win.DataValidationExtensions.GetRangeRefs(validation);
                                    foreach (Reference rangeRef in validationRanges)
                                    {
                                        CellRange range = new CellRange((RangeReference)rangeRef);
                                        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(CellRange), typeof(CodeDomSerializer));
                                        if (serializer.Serialize(manager, range) is CodeExpression rangeExpression)
                                        {
                                            rangeValues.Add(rangeExpression);
                                        }
                                    }
                                    CodeMethodInvokeExpression addValidators = new CodeMethodInvokeExpression(expression2, "AddValidators", new CodeArrayCreateExpression(new CodeTypeReference(typeof(CellRange)), rangeValues.ToArray()), new CodeArrayCreateExpression(new CodeTypeReference(typeof(BaseDataValidator)), validatorValues.ToArray()));
                                    statementCollection.Add(new CodeExpressionStatement(addValidators));
                                }
                                else if (validation != null && validation is BuiltInDataValidation)
                                {
                                    BuiltInDataValidation dataValidation = (BuiltInDataValidation)validation;
                                    List<CodeExpression> validatorValues = new List<CodeExpression>();
                                    CodeDomSerializer serializer2 = (CodeDomSerializer)manager.GetSerializer(((object)dataValidation).GetType(), typeof(CodeDomSerializer));
                                    object codeO = serializer2.Serialize(manager, (object)dataValidation);

                                    if (codeO is CodeStatementCollection csCollection)
                                    {
                                        foreach (CodeStatement cs in (CodeStatementCollection)csCollection)
                                        {
                                            statementCollection.Insert(++j, cs);
                                        }

                                        codeO = SerializeToExpression(manager, (object)dataValidation);
                                    }

                                    if (codeO is CodeExpression)
                                    {
                                        validatorValues.Add((CodeExpression)codeO);
                                    }

                                    List<CodeExpression> rangeValues = new List<CodeExpression>();
                                    validationRanges = GrapeCity.Spreadsheet.Win.DataValidationExtensions.GetRangeRefs(dataValidation);
                                    foreach (Reference rangeRef in validationRanges)
                                    {
                                        CellRange range = new CellRange((RangeReference)rangeRef);
                                        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(CellRange), typeof(CodeDomSerializer));
                                        if (serializer.Serialize(manager, range) is CodeExpression rangeExpression)
                                        {
                                            rangeValues.Add(rangeExpression);
                                        }
                                    }

                                    var type = dataValidation.Type;
                                    var _operator = dataValidation.Operator;
                                    var errorStyle = dataValidation.AlertStyle;
                                    var formula1 = dataValidation.Formula1;
                                    var formula2 = dataValidation.Formula2;
                                    var ignoreBlank = dataValidation.IgnoreBlank;
                                    var inCellDropdown = dataValidation.InCellDropdown;
                                    var showInput = dataValidation.ShowInput;
                                    var inputTitle = dataValidation.InputTitle;
                                    var inputMessage = dataValidation.InputMessage;
                                    var showError = dataValidation.ShowError;
                                    var errorTitle = dataValidation.ErrorTitle;
                                    var errorMessage = dataValidation.ErrorMessage;
                                    var addValidation = new CodeMethodInvokeExpression(expression2, "AddValidation",
                                        new CodeArrayCreateExpression(new CodeTypeReference(typeof(CellRange)), rangeValues.ToArray()),
                                        new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DataValidationType)), type.ToString()),
                                        new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DataValidationOperator)), _operator.ToString()),
                                        new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(DataValidationErrorStyle)), errorStyle.ToString()),
                                        new CodePrimitiveExpression(formula1),
                                        new CodePrimitiveExpression(formula2),
                                        new CodePrimitiveExpression(ignoreBlank),
                                        new CodePrimitiveExpression(inCellDropdown),
                                        new CodePrimitiveExpression(showInput),
                                        new CodePrimitiveExpression(inputTitle),
                                        new CodePrimitiveExpression(inputMessage),
                                        new CodePrimitiveExpression(showError),
                                        new CodePrimitiveExpression(errorTitle),
                                        new CodePrimitiveExpression(errorMessage));
                                    statementCollection.Add(new CodeExpressionStatement(addValidation));
                                }
                            }
                            sheetView.ReferenceStyle = orginalStyle;
                        }

                        // Serialize conditional format
                        IConditionalFormatSupport2 formatSupport = (sheetView.Models.Style) as IConditionalFormatSupport2;
                        if (formatSupport != null)
                        {
                            ConditionalFormatInfo[] formatArray = formatSupport.GetConditionalFormats();
                            if (formatArray != null && formatArray.Length != 0)
                            {
                                foreach (ConditionalFormatInfo info2 in formatArray)
                                {
                                    CodeExpression[] parameters = new CodeExpression[info2.ConditionalFormat.Count];
                                    for (int i = 0; i < parameters.Length; i++)
                                    {
                                        CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(typeof(NamedStyle), typeof(CodeDomSerializer));
                                        CodeStatementCollection statements = serializer.Serialize(manager, info2.ConditionalFormat[i].Style) as CodeStatementCollection;
                                        if (statements != null)
                                        {
                                            foreach (CodeStatement index in (CodeStatementCollection)statements)
                                            {
                                                statementCollection.Insert(++j, index);
                                            }
                                        }
                                        bool doSomething = true;
                                        // The creation's argument order (first, last, style
                                        // reference, operator) is the order Deserialize reads back
                                        // by position.
                                        parameters[i] = new CodeObjectCreateExpression(typeof(ConditionalFormat), new CodePrimitiveExpression(info2.ConditionalFormat[i].FirstCondition), new CodePrimitiveExpression(info2.ConditionalFormat[i].LastCondition), SerializeToReferenceExpression(manager, info2.ConditionalFormat[i].Style), base.SerializeCreationExpression(manager, info2.ConditionalFormat[i].ComparisonOperator, out doSomething));
                                    }
                                    statementCollection.Insert(++j, new CodeExpressionStatement(new CodeMethodInvokeExpression(targetObject, "SetConditionalFormat", new CodePrimitiveExpression(info2.Row), new CodePrimitiveExpression(info2.Column), new CodeArrayCreateExpression(new CodeTypeReference(typeof(ConditionalFormat)), parameters))));
                                }
                            }
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                LocalSupport.ignoreLocalSupport = ignoreLocalSupport;
                // The flag is popped here only when it is still set. On the retry path the flag was
                // already popped inside the loop and set to null, so a second pop would
                // remove an unrelated context entry.
                if (flag != null)
                {
                    manager.Context.Pop();
                }
            }
            // Moves the captured assignments to the SheetName position. Each insert pushes
            // SheetName down and the index advances, so the final order is ReferenceStyle,
            // ColumnCount, ColumnHeaderRowCount, ColumnFooterRowCount, RowCount,
            // RowHeaderColumnCount, SheetName. Example: with SheetName at 4, ReferenceStyle goes
            // to 4 and ColumnCount to 5.
            if (isStyleStatement != null)
            {
                statementCollection.Remove(isStyleStatement);
                statementCollection.Insert(sheetViewRefCmdIndex++, isStyleStatement);
            }

            if (columnCount != null)
            {
                statementCollection.Remove(columnCount);
                statementCollection.Insert(sheetViewRefCmdIndex++, columnCount);
            }

            if (columnHeaderRowCount != null)
            {
                statementCollection.Remove(columnHeaderRowCount);
                statementCollection.Insert(sheetViewRefCmdIndex++, columnHeaderRowCount);
            }

            if (columnFooterRowCount != null)
            {
                statementCollection.Remove(columnFooterRowCount);
                statementCollection.Insert(sheetViewRefCmdIndex++, columnFooterRowCount);
            }

            if (rowCount != null)
            {
                statementCollection.Remove(rowCount);
                statementCollection.Insert(sheetViewRefCmdIndex++, rowCount);
            }

            if (rowHeaderColumnCount != null)
            {
                statementCollection.Remove(rowHeaderColumnCount);
                statementCollection.Insert(sheetViewRefCmdIndex++, rowHeaderColumnCount);
            }
            return result;
        }

        /// <summary>
        /// Writes either the name property, when a style name is set, or the style object itself
        /// through SerializePropertyForObject. A null name with a null style writes nothing.
        /// </summary>
        private void SerializeStyleOrStyleNameProperty(IDesignerSerializationManager manager, CodeStatementCollection csc,
            CodeExpression styleOwnerExpression, string stylePropertyName, StyleInfo styleInfo, string styleNamePropertyName, string styleName)
        {
            if (styleName != null)
                csc.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(styleOwnerExpression, styleNamePropertyName), new CodePrimitiveExpression(styleName)));
            else
                SerializePropertyForObject(manager, csc, styleOwnerExpression, stylePropertyName, styleInfo);
        }

        /// <summary>
        /// Emits objectExpression.propertyName = value. A component known to the manager by name is
        /// referenced by its variable. Otherwise its serializer's statements are appended with a
        /// reference expression, or a returned expression is added as a statement and reused as the
        /// value. Null values emit nothing.
        /// </summary>
        private void SerializePropertyForObject(IDesignerSerializationManager manager, CodeStatementCollection csc, CodeExpression objectExpression, string propertyName, Object property)
        {
            if (property == null)
            {
                return;
            }

            CodeExpression expression = null;
            string name = manager.GetName(property);
            if (name != null)
            {
                expression = new CodeVariableReferenceExpression(name);
            }
            else
            {
                CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(property.GetType(), typeof(CodeDomSerializer));
                object serialized = serializer.Serialize(manager, property);

                if (serialized is CodeStatementCollection csCollection)
                {
                    csc.AddRange(csCollection);
                    expression = SerializeToExpression(manager, property);
                }
                else if (serialized is CodeExpression)
                {
                    csc.Add(new CodeExpressionStatement((CodeExpression)serialized));
                    expression = (CodeExpression)serialized;
                }
            }

            csc.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(objectExpression, propertyName), expression));
        }

        /// <summary>
        /// Filter service installed only during resource serialization of a sheet. It passes events
        /// and properties through the previous service, if any, and then keeps only DataSource and
        /// DataMember among the properties declared on SheetView itself.
        /// </summary>
        class SheetviewFilterService : ITypeDescriptorFilterService
        {
            public ITypeDescriptorFilterService oldService;

            public SheetviewFilterService(ITypeDescriptorFilterService oldService_)
            {
                oldService = oldService_;
            }

            public bool FilterAttributes(IComponent component, IDictionary attributes)
            {
                // Attributes are left unchanged and the dictionary is always reported as usable.
                return true;
            }

            public bool FilterEvents(IComponent component, IDictionary events)
            {
                // The previous service's return value is ignored; true is always returned.
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                return true;
            }

            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }
                List<object> pairsToRemove = new List<object>();
                Type oType = typeof(SheetView);
                foreach (DictionaryEntry pair in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)pair.Value;
                    // Only properties whose ComponentType is exactly SheetView are removed;
                    // properties declared on other types stay.
                    if (pd.ComponentType == oType)
                    {
                        if (!pd.Name.Equals("DataSource") && !pd.Name.Equals("DataMember"))
                        {
                            pairsToRemove.Add(pair.Key);
                        }
                    }
                }
                // Keys are collected first and removed afterwards, so the dictionary is not
                // changed while it is being enumerated.
                if (pairsToRemove.Count > 0)
                {
                    foreach (string key in pairsToRemove)
                    {
                        properties.Remove(key);
                    }
                }
                return true;
            }
        }

        private static Attribute[] designTimeProperties = new Attribute[] { new DesignOnlyAttribute(true) };

        /// <summary>
        /// Maps the field name written for a ComparisonOperator back to its value, by exact match.
        /// Null or unknown names give GreaterThan. Example: "NotBetween" gives NotBetween, "Equal"
        /// gives GreaterThan.
        /// </summary>
        private ComparisonOperator GetComparisonOperatorByName(string name)
        {
            ComparisonOperator result = ComparisonOperator.GreaterThan;
            switch (name)
            {
                case "GreaterThan":
                    result = ComparisonOperator.GreaterThan;
                    break;
                case "GreaterThanOrEqualTo":
                    result = ComparisonOperator.GreaterThanOrEqualTo;
                    break;
                case "LessThan":
                    result = ComparisonOperator.LessThan;
                    break;
                case "LessThanOrEqualTo":
                    result = ComparisonOperator.LessThanOrEqualTo;
                    break;
                case "IsTrue":
                    result = ComparisonOperator.IsTrue;
                    break;
                case "IsFalse":
                    result = ComparisonOperator.IsFalse;
                    break;
                case "IsEmpty":
                    result = ComparisonOperator.IsEmpty;
                    break;
                case "Between":
                    result = ComparisonOperator.Between;
                    break;
                case "NotBetween":
                    result = ComparisonOperator.NotBetween;
                    break;
                case "NotEqualTo":
                    result = ComparisonOperator.NotEqualTo;
                    break;
                case "EqualTo":
                    result = ComparisonOperator.EqualTo;
                    break;
            }

            return result;
        }
    }
}

/*
 * Generates and reads designer code for a RalraNo spreadsheet control. Serialize either takes a
 * resource path, which runs the Control serializer under a temporary property filter and strips
 * stream casts from the constructor call, or runs the Control serializer and then appends extra
 * statements: context menu, skin and named style order, input maps, calc features, active sheet,
 * status bar, table styles and per-sheet viewport panes. Deserialize swaps replaceable expressions
 * for their substitutions, hands the statements to CustomSpreadCodeDomSerializer and then
 * reapplies ActiveSheetIndex. The input map helpers declare a variable, then build each map and
 * its parent chain, and only then pass the variable to the control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.CodeDom;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;
using GrapeCity.Win.Spread.Design.Surface;


namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// The class has no fields, so every method works only from its arguments and the manager's
    /// services, and nothing carries over between Serialize and Deserialize calls.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class SpreadCodeDomSerializer : Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer
    {
        /// <summary>
        /// Replaces expressions in place, so the caller's collection is changed. Only top-level
        /// statements that are plain expression statements are inspected; nested statements and
        /// other statement kinds are left as they are.
        /// </summary>
        private void ReplaceCodeStatement(CodeStatementCollection csc)
        {
            // The count is read once, which is valid because the loop swaps expressions inside
            // statements but never adds or removes statements.
            for (int i = 0, count = csc.Count; i < count; i++)
            {
                CodeStatement c = csc[i];
                if (c is CodeExpressionStatement)
                {
                    CodeExpressionStatement ces = (CodeExpressionStatement)c;
                    if (ces.Expression is IReplaceableCodeExpression)
                    {
                        IReplaceableCodeExpression rce = (IReplaceableCodeExpression)ces.Expression;
                        ces.Expression = rce.Substitution;
                    }
                }
            }
        }

        /// <summary>
        /// Two maps are equal when they have the same size, every key of the first maps to an equal
        /// value in the second, and their parent chains are equal in the same way. Reference
        /// equality ends the recursion: two null parents compare equal, and exactly one null parent
        /// gives false. For example, two maps whose keys and string values match but whose parents
        /// differ in size still return false.
        /// </summary>
        private bool IsEqualInputMaps(InputMap inputMap1, InputMap inputMap2)
        {
            if (inputMap1 == inputMap2) return true;
            // Exactly one map null means not equal; both null has already returned true above.
            if ((inputMap1 == null && inputMap2 != null) || (inputMap1 != null && inputMap2 == null)) return false;
            // The size check lets the loop look only at the first map's keys. With equal sizes, a
            // key missing from the second map shows up as a value mismatch.
            if (inputMap1.Size != inputMap2.Size) return false;

            Keystroke[] keys = inputMap1.Keys();
            if (keys != null && keys.Length > 0)
            {
                for (int i = 0, count = keys.Length; i < count; i++)
                {
                    Keystroke key = keys[i];
                    object value1 = inputMap1.Get(key);
                    object value2 = inputMap2.Get(key);
                    // Strings are compared by content. Any other value is compared by reference on
                    // the next branch, so two separate objects with the same contents count as
                    // different.
                    if ((value1 is string) && (value2 is string))
                    {
                        if (!value1.Equals(value2)) return false;
                    }
                    else
                    {
                        if (value1 != value2) return false;
                    }
                }
            }
            // Recurses up the parent chain. Depth equals the shorter chain plus one, because the
            // call stops once either side reaches null.
            return IsEqualInputMaps(inputMap1.Parent, inputMap2.Parent);
        }

        /// <summary>
        /// Emits the code for one input map slot. If the current map is null, it emits a Set call
        /// with null. If the map is non-null and equal to the built-in map for that slot, it emits
        /// nothing. Otherwise it declares a variable, builds the map and each of its parents with
        /// Put calls, and passes the variable to the matching Set method.
        /// </summary>
        private void SerializeInputMap(IDesignerSerializationManager manager, SpreadView spreadView, string spreadName, CodeStatementCollection codeStatements, CodeExpression spreadRef, CodeExpression spreadRef2, bool isWhenChildHasFocus, bool isWhenShapeHasFocus, InputMapMode imm, OperationMode opm)
        {
            InputMap inputMap = null;
            InputMap buildInInputMap = null;
            string inputMapName = null;
            CodeExpression inputMapModeExpression = null;
            CodeExpression operationModeExpression = null;

            // The child-focus flag is checked before the shape-focus flag, and in both focus cases
            // imm and opm are ignored.
            if (isWhenChildHasFocus)
            {
                inputMap = spreadView.Owner.GetInputMapWhenChildHasFocus();
                buildInInputMap = spreadView.Owner.GetInputMapBuildInWhenChildHasFocus();
                inputMapName = spreadName + "_InputMapWhenChildHasFocus";
            }
            else if (isWhenShapeHasFocus)
            {
                inputMap = spreadView.Owner.GetInputMapWhenShapeHasFocus();
                buildInInputMap = spreadView.Owner.GetInputMapBuildInWhenShapeHasFocus();
                inputMapName = spreadName + "_InputMapWhenShapeHasFocus";
            }
            else
            {
                inputMap = spreadView.Owner.GetInputMap(imm, opm);
                // The map is compared with the built-in map from the upper level for the same mode
                // pair, so maps that still match the defaults produce no code.
                buildInInputMap = spreadView.Owner.GetInputMapBuildIn(SpreadView.SetInputMapOption.UpperLevel, imm, opm);
                // Each mode pair gets its own variable. For example, "ralraNo1" with WhenFocused
                // and Normal gives "ralraNo1_InputMapWhenFocusedNormal".
                inputMapName = spreadName + "_InputMap" + imm.ToString() + opm.ToString();

                // Mode expressions are built only in this branch, because the two focus-specific
                // Set methods take the map as their only argument.
                inputMapModeExpression = base.SerializeToExpression(manager, imm);
                operationModeExpression = base.SerializeToExpression(manager, opm);
            }

            // A null map is written as an explicit Set call with null, so loading the generated
            // code clears the slot again.
            if (inputMap == null)
            {
                CodeMethodInvokeExpression cmie;
                if (isWhenChildHasFocus)
                {
                    cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMapWhenChildHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                }
                else if (isWhenShapeHasFocus)
                {
                    cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { new CodePrimitiveExpression(null) });
                }
                else
                {
                    CodeExpression[] paras = new CodeExpression[] { inputMapModeExpression, operationModeExpression, new CodePrimitiveExpression(null) };
                    cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMap", paras);
                }

                codeStatements.Add(cmie);
            }
            else
            {
                CodeVariableDeclarationStatement cvds = new CodeVariableDeclarationStatement(new CodeTypeReference(typeof(InputMap)), inputMapName);
                CodeVariableReferenceExpression cvre = new CodeVariableReferenceExpression(inputMapName);

                // If the map matches the built-in map, the whole else branch emits nothing,
                // including the variable declaration.
                bool isEqual = IsEqualInputMaps(inputMap, buildInInputMap);
                if (!isEqual)
                {
                    // The declaration has no initializer. The first statement added by the
                    // overload below assigns the new InputMap to it.
                    codeStatements.Add(cvds);
                    CodeObjectCreateExpression constructor = new CodeObjectCreateExpression(typeof(InputMap));
                    // The same constructor expression object is reused for the map and every
                    // parent, so each level is assigned a fresh InputMap when the generated code
                    // runs.
                    SerializeInputMap(manager, codeStatements, inputMap, cvre, constructor);

                    // The parent chain is written level by level with a growing property path. For
                    // a map with parent P and grandparent G, the code assigns name, then
                    // name.Parent, then name.Parent.Parent, each followed by its Put calls. Each
                    // level must be created before the next path is used, or the deeper Parent
                    // reference would be null at run time.
                    InputMap currentInputMap = inputMap.Parent;
                    CodeExpression currentInputMapExpression = cvre;

                    while (currentInputMap != null)
                    {
                        currentInputMapExpression = new CodePropertyReferenceExpression(currentInputMapExpression, "Parent");
                        SerializeInputMap(manager, codeStatements, currentInputMap, currentInputMapExpression, constructor);
                        currentInputMap = currentInputMap.Parent;
                    }

                    // The Set call comes after all Put calls, so the control receives a fully
                    // populated map with its parent chain already in place.
                    CodeMethodInvokeExpression cmie;
                    if (isWhenChildHasFocus)
                    {
                        cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMapWhenChildHasFocus", new CodeExpression[] { cvre });
                    }
                    else if (isWhenShapeHasFocus)
                    {
                        cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMapWhenShapeHasFocus", new CodeExpression[] { cvre });
                    }
                    else
                    {
                        CodeExpression[] paras = new CodeExpression[] { inputMapModeExpression, operationModeExpression, cvre };
                        cmie = new CodeMethodInvokeExpression(spreadRef, "SetInputMap", paras);
                    }
                    codeStatements.Add(cmie);
                }
            }
        }

        /// <summary>
        /// Collects input map statements for every combination of InputMapMode and OperationMode,
        /// then the child-focus and shape-focus maps. If value is not a SpreadView, it returns an
        /// empty collection, which the caller can append safely.
        /// </summary>
        private object InputMapSerialize(IDesignerSerializationManager manager, object value, CodeExpression spreadRef, CodeExpression spreadRef2)
        {
            CodeStatementCollection cscInputMaps = new CodeStatementCollection();

            SpreadView spreadView = value as SpreadView;
            if (spreadView != null)
            {
                // Variable names come from the owner control's designer name, so maps of different
                // controls on the same form get different variable names.
                string name = manager.GetName(spreadView.Owner);

                foreach (InputMapMode imm in Enum.GetValues(typeof(InputMapMode)))
                {
                    foreach (OperationMode opm in Enum.GetValues(typeof(OperationMode)))
                    {
                        SerializeInputMap(manager, spreadView, name, cscInputMaps, spreadRef, spreadRef2, false, false, imm, opm);
                    }
                }

                // For the two focus-specific maps, WhenFocused and Normal are only placeholders,
                // because SerializeInputMap ignores the modes once a focus flag is set.
                SerializeInputMap(manager, spreadView, name, cscInputMaps, spreadRef, spreadRef2, true, false, InputMapMode.WhenFocused, OperationMode.Normal);
                SerializeInputMap(manager, spreadView, name, cscInputMaps, spreadRef, spreadRef2, false, true, InputMapMode.WhenFocused, OperationMode.Normal);
            }
            return cscInputMaps;
        }

        /// <summary>
        /// Builds a cast of OR-ed field references for every named flag set in value, skipping None
        /// and repeated names. For example, a value with flags A and B becomes
        /// (CalcFeatures)(CalcFeatures.A | CalcFeatures.B). A value of None returns null, and the
        /// caller then emits nothing.
        /// </summary>
        private CodeExpression SerializeEnum(IDesignerSerializationManager manager, CalcFeatures value)
        {
            CodeExpression expression = null;
            var enumType = value.GetType();
            CodeTypeReferenceExpression targetObjectType = new CodeTypeReferenceExpression(value.GetType());
            TypeConverter converter = new EnumConverter(value.GetType());
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (Enum currentValue in System.Enum.GetValues(enumType))
            {
                var currentValueName = currentValue.ToString();
                // HasFlag also matches a named combined member whose bits are all set. Including
                // it does not change the result, because OR-ing the same bits again has no effect.
                if (!currentValue.Equals(CalcFeatures.None) && !dic.ContainsKey(currentValueName) && value.HasFlag(currentValue))
                {
                    dic.Add(currentValueName, currentValueName);
                    // A member with an empty name cannot be written as a field reference, so it is
                    // skipped.
                    CodeExpression currentValueExpression = !string.IsNullOrEmpty(currentValueName) ? new CodeFieldReferenceExpression(targetObjectType, currentValueName) : null;
                    if (currentValueExpression != null)
                    {
                        if (expression == null)
                        {
                            expression = currentValueExpression;
                        }
                        else
                        {
                            // The chain grows to the left, so later flags wrap earlier ones: ((A |
                            // B) | C).
                            expression = new CodeBinaryOperatorExpression(expression, CodeBinaryOperatorType.BitwiseOr, currentValueExpression);
                        }
                    }
                }
            }
            if (expression != null)
            {
                // The cast types the OR expression as the enum, so the assignment compiles in the
                // generated code.
                expression = new CodeCastExpression(value.GetType(), expression);
            }
            return expression;
        }

        /// <summary>
        /// 当键盘事件的值为 Char 时候，修改生成代码中传递的参数只传值为 KeyChar
        /// 当值为 string 时，需要检查是否为 Action 枚举对象值，如是加上类型引用， 如不是使用 SerializeToExpression 转为表达式
        /// </summary>
        private CodeExpression[] GetParams(IDesignerSerializationManager manager, Keystroke key, object value)
        {
            // Returns exactly two arguments for a Put call: a new Keystroke expression and the
            // expression for the mapped value.
            CodeExpression[] paraArray = null;
            Keys keyCode = key.KeyCode;
            Keys modifiers = key.Modifiers;
            char keyChar = key.KeyChar;
            // A zero KeyChar means the keystroke is defined by key code and modifiers, so the
            // two-argument Keystroke constructor is used instead of the character one.
            if (keyChar != '\0')
            {
                paraArray = new CodeExpression[] { new CodePrimitiveExpression(keyChar) };
            }
            else
            {
                CodeExpression expressionKeyCode = base.SerializeToExpression(manager, keyCode);
                CodeExpression expressionModifiers = base.SerializeToExpression(manager, modifiers);

                paraArray = new CodeExpression[] { expressionKeyCode, expressionModifiers };
            }

            var createKeyExpression = new CodeObjectCreateExpression(typeof(Keystroke), paraArray);
            CodeExpression valueExpression;
            if (value is string)
            {
                // The lookup is exact and case-sensitive, because IgnoreCase is not in the flags.
                // A string that matches no public static field of SpreadActions falls through to
                // being written as a string literal expression.
                FieldInfo actionEnumValueInfo = typeof(FarPoint.Win.Spread.SpreadActions).GetField((string)value, BindingFlags.Static | BindingFlags.Public);
                if (actionEnumValueInfo != null)
                {
                    var typeReference = new CodeTypeReferenceExpression(new CodeTypeReference(typeof(FarPoint.Win.Spread.SpreadActions)));
                    // The field's own name from reflection is used, so the generated reference
                    // matches the declared member.
                    valueExpression = new CodeFieldReferenceExpression(typeReference, actionEnumValueInfo.Name);
                }
                else
                {
                    valueExpression = base.SerializeToExpression(manager, value);
                }
            }
            else
            {
                CodeExpression expressionValue = base.SerializeToExpression(manager, value);
                valueExpression = expressionValue;
            }

            paraArray = new CodeExpression[] { createKeyExpression, valueExpression };
            return paraArray;
        }

        /// <summary>
        /// Writes one map level: assigns a new map to inputMapVar, then one Put call for each key,
        /// in the order returned by Keys(). An empty map produces only the assignment.
        /// </summary>
        private void SerializeInputMap(IDesignerSerializationManager manager, CodeStatementCollection codeStatements, InputMap inputMap, CodeExpression inputMapVar, CodeObjectCreateExpression constructor)
        {
            codeStatements.Add(new CodeAssignStatement(inputMapVar, constructor));

            Keystroke[] keys = inputMap.Keys();
            if (keys != null && keys.Length > 0)
            {
                for (int i = 0, count = keys.Length; i < count; i++)
                {
                    Keystroke key = keys[i];
                    // Each value is read from the same map that supplied the key, so only entries
                    // at this level are written; parent entries are written by the caller's parent
                    // loop.
                    CodeMethodInvokeExpression cmie = new CodeMethodInvokeExpression(inputMapVar, "Put", GetParams(manager, key, inputMap.Get(key)));
                    codeStatements.Add(cmie);
                }
            }
        }

        /// <summary>
        /// Checks its arguments, swaps replaceable expressions, then lets
        /// CustomSpreadCodeDomSerializer build the object. If the result is a RalraNo, it clears
        /// CodeDomDeserializing and applies any ActiveSheetIndex assignment found in the
        /// statements.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase")]
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object resultObj = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(codeObject is CodeStatementCollection))
            {
                // Anything other than a statement collection is rejected before any statement is
                // touched.
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }
            CodeStatementCollection csc = (CodeStatementCollection)codeObject;

            Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer codeDomSerializer = new CustomSpreadCodeDomSerializer();
            if (codeDomSerializer != null)
            {
                // The swap happens before deserialization, so the inner serializer only sees the
                // substituted expressions.
                ReplaceCodeStatement(csc);
                resultObj = codeDomSerializer.Deserialize(manager, codeObject);
            }

            // If the result is not a RalraNo, it is returned unchanged and the post-processing
            // below is skipped.
            RalraNo spread = resultObj as RalraNo;

            if (spread != null)
            {
                // The flag is cleared before the loop, so the ActiveSheetIndex set below goes
                // through the control with deserialization already marked as finished.
                spread.CodeDomDeserializing = false;
                // 修复保存页签之后重新加载活动页签丢失的问题
                for (int i = 0, count = csc.Count; i < count; i++)
                {
                    CodeStatement c = csc[i];
                    var assignState = c as CodeAssignStatement;
                    // Only an assignment whose right side is a literal qualifies, such as the one
                    // Serialize emits. The value is unboxed as int, and if several statements
                    // match, the last one wins.
                    if (assignState != null && assignState.Left is CodePropertyReferenceExpression && assignState.Right is CodePrimitiveExpression)
                    {
                        var left = assignState.Left as CodePropertyReferenceExpression;
                        if (left.PropertyName == "ActiveSheetIndex")
                        {
                            spread.ActiveSheetIndex = (int)((CodePrimitiveExpression)assignState.Right).Value;
                        }
                    }
                }
            }
            return resultObj;
        }

        /// <summary>
        /// Returns null when the control has no designer name or no Control serializer is
        /// available. Otherwise it returns the Control serializer's output after rewriting the
        /// assignment that constructs the control from a stream.
        /// </summary>
        private object SerializeResource(IDesignerSerializationManager manager, RalraNo spread)
        {
            string strName = manager.GetName(spread);
            object o = null;
            if (!string.IsNullOrEmpty(strName))
            {
                Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer ctlSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(Control), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
                if (ctlSerializer != null)
                {
                    // 过滤掉 RalraNo 自有的属性，避免读取属性值改变序列化情况
                    ITypeDescriptorFilterService oldService = null;
                    Type filterType = typeof(ITypeDescriptorFilterService);
                    bool bHack = false;
                    // Without a service container, serialization still runs but without the
                    // filter, so RalraNo's own properties are not hidden.
                    IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
                    if (serviceContainer != null)
                    {
                        oldService = serviceContainer.GetService(filterType) as ITypeDescriptorFilterService;
                        // The existing filter is removed before the new one is added, because the
                        // container does not allow two services of the same type. The wrapper
                        // keeps a reference to the old filter and calls it first.
                        serviceContainer.RemoveService(filterType);
                        serviceContainer.AddService(filterType, new SpreadFilterService(oldService));
                        bHack = true;
                    }
                    o = ctlSerializer.Serialize(manager, spread);
                    // The original filter is put back only if it was replaced, so the designer's
                    // later property reads are unaffected.
                    if (bHack)
                    {
                        serviceContainer.RemoveService(filterType);
                        serviceContainer.AddService(filterType, oldService);
                    }

                    CodeStatementCollection csc = null;
                    int cstCount;
                    // Statements are rewritten in place. Because each rewrite removes and then
                    // inserts at the same index, the count and the loop index stay valid.
                    if (!string.IsNullOrEmpty(strName) && o is CodeStatementCollection)
                    {
                        cstCount = ((CodeStatementCollection)o).Count;
                        if (cstCount > 0)
                        {
                            csc = (CodeStatementCollection)o;
                            for (int i = 0; i < cstCount; i++)
                            {
                                CodeStatement c = csc[i];
                                if (c is CodeAssignStatement)
                                {
                                    CodeAssignStatement cas = (CodeAssignStatement)c;

                                    var cfre = cas.Left as CodeFieldReferenceExpression;

                                    // The assignment target may be the field form (this.name) or
                                    // the variable form (name). The two branches below do the same
                                    // rewrite for each form.
                                    if (cfre != null && strName.Equals(cfre.FieldName))
                                    {
                                        var newObjectCreate = cas.Right as CodeObjectCreateExpression;
                                        // At least two constructor arguments are needed, because
                                        // the stream argument is expected in second position.
                                        if (newObjectCreate != null && newObjectCreate.Parameters.Count > 1)
                                        {
                                            var param = newObjectCreate.Parameters[1] as CodeCastExpression;
                                            // The cast's target type is matched by full type name,
                                            // ignoring case, so only a cast to ChunkedMemoryStream
                                            // is stripped.
                                            if (param != null && param.TargetType.BaseType.Equals(typeof(GrapeCity.Core.ChunkedMemoryStream).FullName, StringComparison.OrdinalIgnoreCase))
                                            {
                                                csc.RemoveAt(i);
                                                var count = newObjectCreate.Parameters.Count;
                                                var paraExpressions = new CodeExpression[count];
                                                // Copies every argument except the second one. For
                                                // example, new T(a, (ChunkedMemoryStream)(s), c)
                                                // becomes new T(a, s, c).
                                                for (int j = 0; j < count; j++)
                                                {
                                                    if (j != 1)
                                                        paraExpressions[j] = newObjectCreate.Parameters[j];
                                                }
                                                // The cast is dropped and only its inner expression
                                                // is kept, so the generated code passes that
                                                // expression directly.
                                                paraExpressions[1] = param.Expression;
                                                var assignStatement = new CodeAssignStatement(cas.Left, new CodeObjectCreateExpression(newObjectCreate.CreateType, paraExpressions));
                                                csc.Insert(i, assignStatement);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Same rewrite as above, applied when the target is a
                                        // local variable with the control's name.
                                        var cvre = cas.Left as CodeVariableReferenceExpression;
                                        if (cvre != null && strName.Equals(((CodeVariableReferenceExpression)cas.Left).VariableName))
                                        {
                                            var newObjectCreate = cas.Right as CodeObjectCreateExpression;
                                            if (newObjectCreate != null && newObjectCreate.Parameters.Count > 1)
                                            {
                                                var param = newObjectCreate.Parameters[1] as CodeCastExpression;
                                                if (param != null && param.TargetType.BaseType.Equals(typeof(GrapeCity.Core.ChunkedMemoryStream).FullName, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    csc.RemoveAt(i);
                                                    var count = newObjectCreate.Parameters.Count;
                                                    var paraExpressions = new CodeExpression[count];
                                                    for (int j = 0; j < count; j++)
                                                    {
                                                        if (j != 1)
                                                            paraExpressions[j] = newObjectCreate.Parameters[j];
                                                    }
                                                    paraExpressions[1] = param.Expression;
                                                    var assignStatement = new CodeAssignStatement(cas.Left, new CodeObjectCreateExpression(newObjectCreate.CreateType, paraExpressions));
                                                    csc.Insert(i, assignStatement);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return o;
        }

        /// <summary>
        /// 为序列化 Spread 控件为代码服务，基于原生逻辑进行少量地修改
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection statements = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(value is RalraNo))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_RalraNoExpected, "value");
            }

            object o;
            Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer ctlSerializer;
            SpreadView spreadView;
            CodeExpression spreadExpression;

            RalraNo spread = (RalraNo)value;
            if (spread.ShouldSerializeAsResource())
            {
                o = SerializeResource(manager, spread);
                if (o != null)
                {
                    // In the resource path only calc features are added; input maps, status bar,
                    // table styles and viewports are not emitted.
                    o = SerializeCalFeatures(spread, manager, o);

                    return o;
                }
            }

            string spreadName = manager.GetName(spread);

            spreadExpression = null;
            CodeExpression varExpression = null;
            // A control without a designer name produces no code, and null is returned. From here
            // on, spreadExpression is this.name and varExpression is the bare name.
            if (spreadName != null)
            {
                spreadExpression = new CodeFieldReferenceExpression(
                    new CodeThisReferenceExpression(), spreadName);
                varExpression = new CodeVariableReferenceExpression(spreadName);
            }
            else
            {
                return null;
            }

            o = null;
            ctlSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(typeof(Control), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
            if (ctlSerializer != null)
            {
                o = ctlSerializer.Serialize(manager, value);
            }

            // All additions below require the Control serializer to have returned a non-empty
            // collection.
            if (o is CodeStatementCollection && ((CodeStatementCollection)o).Count > 0)
            {
                statements = (CodeStatementCollection)o;

                // When the shared default menu is in use, it is assigned explicitly in the
                // generated code.
                if (spread.ContextMenuStrip == FarPoint.Win.Spread.Controls.SpreadContextMenuStrip.Default)
                {
                    CodeExpression spreadRef = new CodePropertyReferenceExpression(spreadExpression, "ContextMenuStrip");
                    CodePropertyReferenceExpression cre = new CodePropertyReferenceExpression(new CodeTypeReferenceExpression(new CodeTypeReference(typeof(FarPoint.Win.Spread.Controls.SpreadContextMenuStrip))), "Default");
                    CodeAssignStatement cas = new CodeAssignStatement(spreadRef, cre);
                    statements.Add(cas);
                }

                // Finds the first AddRange call whose first argument is a NamedStyle array and the
                // first assignment to a property named Skin, then moves the AddRange call to the
                // Skin index. Removal happens first, so the result depends on the original order.
                // With styles at 3 and Skin at 7, Skin shifts to 6 and styles end up at 7, after
                // Skin. With styles at 9 and Skin at 4, styles end up at 4, before Skin.
                if (spread.Skin != null)
                {
                    CodeExpressionStatement StyleInfoStatement = null;
                    CodeAssignStatement SkinStatement = null;
                    int SkinIndex = -1;
                    int StyleInfoIndex = -1;
                    int count = statements.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Stops scanning once both statements are found. The short-circuit
                        // conditions keep the found statements from being overwritten.
                        if (SkinIndex != -1 && StyleInfoIndex != -1)
                        {
                            break;
                        }
                        if (StyleInfoIndex == -1 && (StyleInfoStatement = statements[i] as CodeExpressionStatement) != null)
                        {
                            CodeMethodInvokeExpression cmi = StyleInfoStatement.Expression as CodeMethodInvokeExpression;
                            // Any expression statement that is not a non-empty AddRange call is
                            // skipped for the style search.
                            if (cmi == null || !cmi.Method.MethodName.Equals("AddRange") || cmi.Parameters.Count <= 0)
                            {
                                continue;
                            }
                            CodeArrayCreateExpression cace = cmi.Parameters[0] as CodeArrayCreateExpression;
                            if (cace == null || !cace.CreateType.BaseType.Equals("FarPoint.Win.Spread.NamedStyle"))
                            {
                                continue;
                            }
                            StyleInfoIndex = i;
                        }
                        if (SkinIndex == -1 && (SkinStatement = statements[i] as CodeAssignStatement) != null)
                        {
                            CodePropertyReferenceExpression cpre = SkinStatement.Left as CodePropertyReferenceExpression;
                            if (cpre != null && cpre.PropertyName.Equals("Skin"))
                            {
                                SkinIndex = i;
                            }
                        }
                    }

                    if (SkinIndex != -1 && StyleInfoIndex != -1)
                    {
                        statements.Remove(StyleInfoStatement);
                        statements.Insert(SkinIndex, StyleInfoStatement);
                    }
                }

                spreadView = spread.GetRootWorkbook();
                // Input map statements go after the base statements, so the control already exists
                // when they run.
                CodeStatementCollection cscInputMaps = (CodeStatementCollection)InputMapSerialize(manager, spreadView, spreadExpression, varExpression);
                statements.AddRange(cscInputMaps);

                // Adds the calc features assignment to the same collection that statements refers
                // to.
                o = SerializeCalFeatures(spread, manager, o);

                // A zero index is omitted because it is the default. Deserialize reads this
                // assignment back after loading.
                if (spread.ActiveSheetIndex != 0 && spread.Sheets.Count > 0)
                {
                    statements.Add(new CodeAssignStatement(
                        new CodePropertyReferenceExpression(spreadExpression, "ActiveSheetIndex"),
                        new CodePrimitiveExpression(spread.ActiveSheetIndex)));
                }

                FpStatusBar statusBar = spread.StatusBar as FpStatusBar;
                // Each element is serialized with its own serializer. If that produces statements,
                // they are appended first and a reference to the element is requested. The
                // collected expressions are then passed in a single SetStatusBarElements call.
                if (statusBar != null && statusBar.ShouldSerialize())
                {
                    List<CodeExpression> elements = new List<CodeExpression>();
                    foreach (IFpStatusBarElement element in spread.StatusBar.Elements)
                    {
                        Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer elementSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(element.GetType(), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
                        object val = elementSerializer.Serialize(manager, element);
                        if (val is CodeStatementCollection)
                        {
                            CodeStatementCollection statementCollection = (CodeStatementCollection)val;
                            statements.AddRange(statementCollection);
                            // After the element's statements are emitted, SerializeToExpression
                            // supplies a reference to the element for the array.
                            val = base.SerializeToExpression(manager, element);
                        }
                        if (val is CodeExpression)
                        {
                            elements.Add(val as CodeExpression);
                        }
                    }

                    CodePropertyReferenceExpression reference = new CodePropertyReferenceExpression(spreadExpression, "StatusBar");
                    CodeArrayCreateExpression createExpression = new CodeArrayCreateExpression(new CodeTypeReference(typeof(IFpStatusBarElement)), elements.ToArray());
                    statements.Add(new CodeExpressionStatement(new CodeMethodInvokeExpression(reference, "SetStatusBarElements", createExpression)));
                }

                //序列化 TableStyleCollection
                CodePropertyReferenceExpression tableStyleCollectionRef = new CodePropertyReferenceExpression(spreadExpression, "TableStyleCollection");
                CodePropertyReferenceExpression tableStyleCollectionRef2 = new CodePropertyReferenceExpression(varExpression, "TableStyleCollection");
                // Every table style goes through its own serializer. If that yields statements,
                // they come before the Add call that uses the style's reference.
                foreach (TableStyle tableStyle in spread.TableStyleCollection)
                {
                    Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer tableStyleSerializer = (Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer)manager.GetSerializer(tableStyle.GetType(), typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer));
                    object val = tableStyleSerializer.Serialize(manager, tableStyle);
                    if (val is CodeStatementCollection)
                    {
                        CodeStatementCollection statementCollection = (CodeStatementCollection)val;
                        statements.AddRange(statementCollection);
                        val = base.SerializeToExpression(manager, tableStyle);
                    }

                    if (val is CodeExpression)
                    {
                        // Add goes through the variable-based reference, while the field-based
                        // reference is used only for the replaceable DefaultTableStyle assignment.
                        CodeMethodInvokeExpression cmi = new CodeMethodInvokeExpression(tableStyleCollectionRef2, "Add", (CodeExpression)val);
                        statements.Add(new CodeExpressionStatement(cmi));
                    }
                }

                // The default table style is written only when it differs from TableStyleMedium2.
                // The replaceable statement carries a field-based assignment, and its Substitution
                // holds the variable-based one.
                if (spread.TableStyleCollection.DefaultTableStyle != "TableStyleMedium2")
                {
                    ReplaceableCodeAssignStatement replaceableDefaultStyle = new ReplaceableCodeAssignStatement(new CodePropertyReferenceExpression(tableStyleCollectionRef, "DefaultTableStyle"), new CodePrimitiveExpression(spread.TableStyleCollection.DefaultTableStyle));
                    replaceableDefaultStyle.Substitution = new CodeAssignStatement(new CodePropertyReferenceExpression(tableStyleCollectionRef2, "DefaultTableStyle"), new CodePrimitiveExpression(spread.TableStyleCollection.DefaultTableStyle));
                    statements.Add(replaceableDefaultStyle);
                }
            }

            //序列化 ralraNop 初始化分组窗格
            spreadView = spread.GetRootWorkbook();
            // For each sheet that has views, writes its pane layout. This loop runs after the
            // statement section and adds to the same collection, and it does nothing when o is not
            // a statement collection.
            for (int i = 0; i < spread.Sheets.Count; i++)
            {
                SheetView sheetView = spread.Sheets[i];

                if ((o is CodeStatementCollection && sheetView.ContainingViews.Length > 0))
                {
                    statements = (CodeStatementCollection)o;

                    // Because a null name returned earlier, spreadExpression is already set, so
                    // the null check below does not end serialization at this point.
                    string spreadNameInner = manager.GetName(spread);
                    if (spreadNameInner != null)
                    {
                        spreadExpression = new CodeFieldReferenceExpression(
                            new CodeThisReferenceExpression(), spreadNameInner);
                    }
                    if (spreadExpression == null)
                    {
                        return o;
                    }

                    SpreadViewportInfo viewportInfo = spreadView.GetViewportInfo(sheetView);

                    // The index in the owner's sheet collection is baked into the generated calls
                    // as a literal.
                    int sheetIndex = spreadView.Owner.Sheets.IndexOf(sheetView);

                    if (viewportInfo != null)
                    {
                        // Pane 0 needs no AddViewport call. Each extra column pane j gets
                        // AddViewport(sheet, -1, j). For example, three column panes emit two
                        // AddViewport calls (j = 1 and 2), and preferred widths only for j = 0 and
                        // 1.
                        for (int j = 0; j < viewportInfo.ColumnPaneCount; j++)
                        {
                            if (j > 0)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "AddViewport",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(-1),
                                            new CodePrimitiveExpression(j) })));
                            }

                            // A nonzero scroll position is written for any pane, including the
                            // first one.
                            if (viewportInfo.LeftColumn[j] != 0)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "SetViewportLeftColumn",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(j),
                                            new CodePrimitiveExpression(viewportInfo.LeftColumn[j]) })));
                            }

                            // The last pane's width is never written, and a width of -1 is skipped
                            // as unset.
                            if (j < viewportInfo.ColumnPaneCount - 1 && viewportInfo.PreferredWidth[j] != -1)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "SetViewportPreferredWidth",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(j),
                                            new CodePrimitiveExpression(viewportInfo.PreferredWidth[j]) })));
                            }
                        }

                        // Row panes mirror the column panes: AddViewport(sheet, j, -1) for each
                        // extra pane, top rows when nonzero, and preferred heights for all but the
                        // last pane.
                        for (int j = 0; j < viewportInfo.RowPaneCount; j++)
                        {
                            if (j > 0)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "AddViewport",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(j),
                                            new CodePrimitiveExpression(-1)})));
                            }

                            if (viewportInfo.TopRow[j] != 0)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "SetViewportTopRow",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(j),
                                            new CodePrimitiveExpression(viewportInfo.TopRow[j]) })));
                            }

                            if (j < viewportInfo.RowPaneCount - 1 && viewportInfo.PreferredHeight[j] != -1)
                            {
                                statements.Add(new CodeExpressionStatement(
                                    new CodeMethodInvokeExpression(spreadExpression, "SetViewportPreferredHeight",
                                        new CodeExpression[]{
                                            new CodePrimitiveExpression(sheetIndex),
                                            new CodePrimitiveExpression(j),
                                            new CodePrimitiveExpression(viewportInfo.PreferredHeight[j]) })));
                            }
                        }

                        // The active viewport is written only when it is not the top-left pane (0,
                        // 0).
                        if (viewportInfo.ActiveRowPane != 0 || viewportInfo.ActiveColumnPane != 0)
                        {
                            statements.Add(new CodeExpressionStatement(
                                new CodeMethodInvokeExpression(spreadExpression, "SetActiveViewport",
                                    new CodeExpression[]{
                                        new CodePrimitiveExpression(sheetIndex),
                                        new CodePrimitiveExpression(viewportInfo.ActiveRowPane),
                                        new CodePrimitiveExpression(viewportInfo.ActiveColumnPane) })));
                        }
                    }
                }
            }

            return o;
        }

        /// <summary>
        /// Adds this.name.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures = (flags) to o,
        /// but only when the control asks for calc features to be serialized, has a name, and has
        /// at least one flag other than None. In that case o must be a CodeStatementCollection,
        /// because it is cast to one.
        /// </summary>
        private object SerializeCalFeatures(RalraNo spread, IDesignerSerializationManager manager, object o)
        {
            if (spread.ShouldSerializeCalFeatures())
            {
                CodeExpression spreadExpression;
                string name = manager.GetName(spread);
                if (name != null)
                {
                    spreadExpression = new CodeFieldReferenceExpression(
                   new CodeThisReferenceExpression(), name);

                    CodeStatementCollection csc;
                    CodeAssignStatement cas;
                    var cme = new CodeMethodInvokeExpression(spreadExpression, "AsWorkbook");
                    var cpre = new CodePropertyReferenceExpression(cme, "WorkbookSet");
                    var cpre1 = new CodePropertyReferenceExpression(cpre, "CalculationEngine");
                    var cpre2 = new CodePropertyReferenceExpression(cpre1, "CalcFeatures");
                    var calcFeaturesType = typeof(CalcFeatures);
                    // The value is read from the live workbook, while the assignment target is
                    // built as a path from the control field.
                    CalcFeatures calcFeatures = spread.AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures;
                    TypeConverter converter = new EnumConverter(calcFeatures.GetType());
                    CodeTypeReferenceExpression targetObjectType = new CodeTypeReferenceExpression(calcFeatures.GetType());
                    CodeExpression expression = SerializeEnum(manager, calcFeatures);
                    if (expression != null)
                    {
                        cas = new CodeAssignStatement(cpre2, expression);
                        csc = (CodeStatementCollection)o;
                        csc.Add(cas);
                    }
                }
            }

            return o;
        }

        /// <summary>
        /// This wraps the designer's existing filter service. It runs the old filter first, then
        /// hides RalraNo's own properties so that only Control-level properties are serialized by
        /// the base serializer.
        /// </summary>
        private class SpreadFilterService : ITypeDescriptorFilterService
        {
            /// <summary>
            /// Holds the designer's previous filter, which may be null when none was registered. A
            /// null value skips the delegation in each method.
            /// </summary>
            public ITypeDescriptorFilterService oldService;

            public SpreadFilterService(ITypeDescriptorFilterService oldService_)
            {
                this.oldService = oldService_;
            }

            public bool FilterAttributes(IComponent component, System.Collections.IDictionary attributes)
            {
                if (oldService != null)
                    oldService.FilterAttributes(component, attributes);
                // Returning true lets the results be cached. This method and FilterEvents pass
                // through whatever the old filter did without changing anything.
                return true;
            }

            public bool FilterEvents(IComponent component, System.Collections.IDictionary events)
            {
                if (oldService != null)
                    oldService.FilterEvents(component, events);
                return true;
            }

            /// <summary>
            /// Runs the old filter, removes properties declared directly on RalraNo that have no
            /// same-named property on Control, then puts back WorkbookData and Features under the
            /// conditions below. Properties inherited from other types are never removed here.
            /// </summary>
            public bool FilterProperties(IComponent component, System.Collections.IDictionary properties)
            {
                if (oldService != null)
                    oldService.FilterProperties(component, properties);

                RalraNo spread = component as RalraNo;

                // The two descriptors are captured before removal, so they can be added back after
                // the pruning loop.
                PropertyDescriptor workbookDataPd = properties["WorkbookData"] as PropertyDescriptor;
                PropertyDescriptor featuresPd = properties["Features"] as PropertyDescriptor;

                // Keys are collected first and removed afterwards, because a dictionary cannot be
                // changed while it is being enumerated.
                List<object> removeList = new List<object>();
                Type ralraNoType = typeof(RalraNo);
                Type controlType = typeof(Control);
                foreach (DictionaryEntry item in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)item.Value;
                    // A property declared on RalraNo is kept only if Control has a property with
                    // the same name.
                    if (pd.ComponentType == ralraNoType)
                    {
                        // The name lookup uses the public properties of Control. For example, a
                        // BackColor declared on RalraNo is kept, while a property that exists only
                        // on RalraNo is removed.
                        if (controlType.GetProperty(pd.Name) == null)
                        {
                            removeList.Add(item.Key);
                        }
                    }
                }
                if (removeList.Count > 0)
                {
                    foreach (string key in removeList)
                    {
                        properties.Remove(key);
                    }
                }

                // WorkbookData comes back only while the control reports that it is serializing
                // workbook data, so it is included only for that pass.
                if (workbookDataPd != null && spread != null && spread.SerializingWorkbookData)
                {
                    properties.Add("WorkbookData", workbookDataPd);
                }

                // Features is added back whenever it was present and the component is an RalraNo.
                if (featuresPd != null && spread != null)
                {
                    properties.Add("Features", featuresPd);
                }

                // Returning true marks the filtered set as cacheable.
                return true;
            }
        }
    }
}

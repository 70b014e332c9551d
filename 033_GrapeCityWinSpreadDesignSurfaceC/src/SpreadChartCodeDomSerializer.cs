/*
 * Generates and reads designer code for a SpreadChart. The special path applies when the chart's
 * sheet belongs to a RalraNo that reports ShouldSerializeAsResource. There the chart goes through
 * the Component serializer while a temporary type-descriptor filter hides properties declared on
 * SpreadChart itself, except ContextMenuStrip. Any assignment that creates the chart with new is
 * rewritten to fetch it from the workbook by sheet and chart index. In every other case, or when
 * that path yields null, the Component serializer or the base class does the work. Deserialize
 * accepts only a statement collection and delegates to the Component serializer.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DesignTime;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class SpreadChartCodeDomSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // A non-SpreadChart value is rejected before any cast.
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (!(value is SpreadChart))
            {
                throw new ArgumentNullException("value");
            }
            SpreadChart objectToBeSerialized = (SpreadChart)value;
            // A chart with no sheet skips the special path and is written as a plain component.
            SheetView sheetView = objectToBeSerialized.GetSheetView();
            if (sheetView != null)
            {
                RalraNo spread = sheetView.RalraNo;
                // The filtered and rewritten form is produced only when the workbook exists and
                // asks to serialize as a resource.
                if (spread != null && spread.ShouldSerializeAsResource())
                {
                    object obj = SerializeChart(manager, sheetView, objectToBeSerialized);
                    if (obj != null)
                        return obj;
                }
            }

            // call base implementation.
            CodeDomSerializer baseSer = (CodeDomSerializer)manager.GetSerializer(typeof(System.ComponentModel.Component), typeof(CodeDomSerializer));
            if (baseSer != null)
            {
                return baseSer.Serialize(manager, value);
            }

            return base.Serialize(manager, value);
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            object result = null;
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            // Any code object other than a statement collection raises ArgumentException.
            if (!(codeObject is CodeStatementCollection))
            {
                throw new ArgumentException(ExceptionStrings.RalraNo_CodeStatementCollectionExpected, "codeObject");
            }
            // With no Component serializer available, null is returned.
            CodeDomSerializer baseSer = (CodeDomSerializer)manager.GetSerializer(typeof(System.ComponentModel.Component), typeof(CodeDomSerializer));
            if (baseSer != null)
            {
                result = baseSer.Deserialize(manager, codeObject);
            }
            return result;
        }

        /// <summary>
        /// Serializes the chart through the Component serializer with a swapped type-descriptor
        /// filter. It then replaces the statement that creates the chart with one that looks the
        /// chart up on its sheet. It returns whatever the serializer produced, possibly rewritten,
        /// or null when there is no Component serializer.
        /// </summary>
        object SerializeChart(IDesignerSerializationManager manager, SheetView sheetView, SpreadChart chart)
        {
            CodeStatementCollection statements = null;
            CodeDomSerializer baseSerializer = (CodeDomSerializer)manager.GetSerializer(typeof(System.ComponentModel.Component), typeof(CodeDomSerializer));
            object codeObject = null;
            if (baseSerializer != null)
            {
                bool removeFilter = false;
                ITypeDescriptorFilterService oldFilterService = null;
                Type tdFilterType = typeof(ITypeDescriptorFilterService);
                // The filter swap happens only when the manager exposes a service container;
                // otherwise the chart is serialized with the filter already in place.
                IServiceContainer serviceContainer = manager.GetService(typeof(IServiceContainer)) as IServiceContainer;
                if (serviceContainer != null)
                {
                    // Once remove the ITD filter service to let serializer get all properties
                    oldFilterService = serviceContainer.GetService(tdFilterType) as ITypeDescriptorFilterService;
                    // The existing registration is removed first because the standard
                    // ServiceContainer rejects adding a service type that is already present.
                    serviceContainer.RemoveService(tdFilterType);
                    // The new filter wraps the old one, so the old filtering still runs before
                    // SpreadChart's own properties are removed.
                    serviceContainer.AddService(tdFilterType, new ChartFilterService(oldFilterService));
                    removeFilter = true;
                }

                codeObject = baseSerializer.Serialize(manager, chart);

                // Recover the old services. Important!
                if (removeFilter == true)
                {
                    serviceContainer.RemoveService(tdFilterType);
                    serviceContainer.AddService(tdFilterType, oldFilterService);
                }

                // The rewrite needs the chart's component name to find its creation statement; an
                // unnamed chart's statements are returned as produced.
                string chartName = manager.GetName(chart);
                if (!string.IsNullOrEmpty(chartName))
                {
                    if (codeObject is CodeStatementCollection)
                    {

                        // Each rewrite removes and inserts at the same index, so the count and
                        // positions stay fixed and this bound remains valid through the loop.
                        int totalCount = ((CodeStatementCollection)codeObject).Count;
                        if (totalCount > 0)
                        {
                            RalraNo book = sheetView.RalraNo;
                            // The workbook's component name becomes the this.<name> target of the
                            // generated lookups.
                            string ralraNoName = manager.GetName(book);
                            statements = (CodeStatementCollection)codeObject;

                            for (int i = 0; i < totalCount; i++)
                            {
                                CodeStatement statement = statements[i];
                                if (statement is CodeAssignStatement)
                                {
                                    CodeAssignStatement assignStmt = (CodeAssignStatement)statement;
                                    CodeFieldReferenceExpression leftExpr = assignStmt.Left as CodeFieldReferenceExpression;
                                    // Field form: this.chart1 = new SpreadChart(...) becomes
                                    // this.chart1 = this.<book>.GetSheet(s).GetChart(c); a chart
                                    // at index 0 on the second sheet gives
                                    // GetSheet(1).GetChart(0).
                                    if (leftExpr != null && chartName.Equals(leftExpr.FieldName))
                                    {
                                        CodeObjectCreateExpression createObjExpr = assignStmt.Right as CodeObjectCreateExpression;
                                        if (createObjExpr != null)
                                        {
                                            // Replace it with the getter expression of SheetView.Charts property
                                            statements.RemoveAt(i);
                                            CodeExpression bookExpr = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), ralraNoName);
                                            CodeMethodInvokeExpression getSheetCallExpr = new CodeMethodInvokeExpression(bookExpr, "GetSheet",
                                            new CodePrimitiveExpression(sheetView.RalraNo.Sheets.IndexOf(sheetView)));

                                            CodeMethodInvokeExpression getChartCallExpr = new CodeMethodInvokeExpression(getSheetCallExpr, "GetChart",
                                                new CodePrimitiveExpression(sheetView.Charts.IndexOf(chart)));
                                            statements.Insert(i, new CodeAssignStatement(leftExpr, getChartCallExpr));
                                        }
                                    }
                                    else if (assignStmt.Left is CodeVariableReferenceExpression && chartName.Equals(((CodeVariableReferenceExpression)assignStmt.Left).VariableName) && assignStmt.Right is CodeObjectCreateExpression)
                                    {
                                        CodeVariableReferenceExpression leftExpr2 = assignStmt.Left as CodeVariableReferenceExpression;
                                        // Replace it with the getter expression of SheetView.Charts property
                                        statements.RemoveAt(i);
                                        CodeExpression bookExpr = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), ralraNoName);

                                        CodeArrayIndexerExpression getSheetCallExpr = new CodeArrayIndexerExpression(new CodePropertyReferenceExpression(bookExpr, "Sheets"),
                                    new CodePrimitiveExpression(book.Sheets.IndexOf(sheetView))
                                );
                                        CodeArrayIndexerExpression getChartCallExpr = new CodeArrayIndexerExpression(new CodePropertyReferenceExpression(getSheetCallExpr, "Charts"),
                                            new CodePrimitiveExpression(sheetView.Charts.IndexOf(chart))
                                        );

                                        statements.Insert(i, new CodeAssignStatement(leftExpr2, getChartCallExpr));

                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Non-collection results pass through unchanged.
            return codeObject;
        }

        /// <summary>
        /// ITypeDescriptorFilterService Implementation.
        /// </summary>
        class ChartFilterService : ITypeDescriptorFilterService
        {
            /// <summary>
            /// The filter that was registered before the swap; it is null when none was registered,
            /// and then only this filter's own rule applies.
            /// </summary>
            public ITypeDescriptorFilterService oldService;
            public ChartFilterService(ITypeDescriptorFilterService oldService_)
            {
                oldService = oldService_;
            }

            /// <summary>
            /// Attributes and events pass through to the old filter, and true is returned whatever
            /// it reports, which tells TypeDescriptor the result may be cached.
            /// </summary>
            public bool FilterAttributes(IComponent component, IDictionary attributes)
            {
                if (oldService != null)
                {
                    oldService.FilterAttributes(component, attributes);
                }
                return true;
            }

            public bool FilterEvents(IComponent component, IDictionary events)
            {
                if (oldService != null)
                {
                    oldService.FilterEvents(component, events);
                }
                return true;
            }

            /// <summary>
            /// After the old filter runs, every property declared by SpreadChart itself is removed
            /// except ContextMenuStrip. Properties inherited from base types keep their entries.
            /// </summary>
            public bool FilterProperties(IComponent component, IDictionary properties)
            {
                if (oldService != null)
                {
                    oldService.FilterProperties(component, properties);
                }

                // Keys are gathered first and removed afterwards, because changing the dictionary
                // while enumerating it would invalidate the enumerator.
                List<object> listKeys = new List<object>();
                Type typeObj = typeof(SpreadChart);
                foreach (System.Collections.DictionaryEntry de in properties)
                {
                    PropertyDescriptor pd = (PropertyDescriptor)de.Value;
                    // For example, a property whose ComponentType is a base control type stays,
                    // while one whose ComponentType is SpreadChart is removed unless it is
                    // ContextMenuStrip.
                    if (pd.ComponentType == typeObj && !pd.Name.Equals("ContextMenuStrip"))
                    {
                        listKeys.Add(de.Key);
                    }
                }

                if (listKeys.Count > 0)
                {
                    foreach (object key in listKeys)
                    {
                        properties.Remove(key);
                    }
                }

                return true;
            }
        }
    }
}

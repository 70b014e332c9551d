/*
 * Common base for data scopes. It pairs a Content definition with its DataTree scope and builds
 * child scopes for named regions. Evaluate first asks the ContentInfo index whether the expression
 * is a stored field and reads Scope.Values at that position. Otherwise it evaluates the expression
 * through the evaluation context. GetRegion searches DataContent.Regions, looking one level into
 * data sets. CreateDataScope chooses ListData, TablixData, SubreportData or SimpleRegionData by
 * region type and passes this scope as parent.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal abstract class DataScopeBase : IDataScopeInternal
    {
        private readonly ContentInfo _contentInfo;

        public Content DataContent { get; private set; }
        public DataTree<object>.Scope Scope { get; private set; }

        public int Id => Scope.Id;

        protected DataScopeBase(Content content, DataTree<object>.Scope scope, IEvaluationContext evaluationContext, IDataScope[] parents, ContentInfo contentInfo = null)
        {
            if (content == null) throw new ArgumentNullException(nameof(content));
            if (scope == null) throw new ArgumentNullException(nameof(scope));
            if (evaluationContext == null) throw new ArgumentNullException(nameof(evaluationContext));

            // A caller can pass in a shared ContentInfo, so sibling scopes over the same content
            // reuse one index instead of each building their own.
            _contentInfo = contentInfo ?? new ContentInfo(content);
            DataContent = content;
            Scope = scope;
            // A null parents array becomes empty, so the array itself is never null.
            Parents = parents ?? new IDataScope[] { };
            EvaluationContext = evaluationContext;
        }

        public virtual string Name => String.Empty;

        public IDataScope[] Parents { get; private set; }


        public object GetFieldValue(int index)
        {
            return Scope.Values[index];
        }

        public IEvaluationContext EvaluationContext { get; private set; }

        public object Evaluate(ExpressionInfo expression)
        {
            if(expression == (ExpressionInfo)null)
                return null;

            int index = 0;

            // Constants are always evaluated directly, even if they are also listed as fields. The
            // index is assigned inside the condition, so the lookup runs only for non-constants.
            if (!expression.IsConstant && (index = _contentInfo.GetFieldIndex(expression)) >= 0)
            {
                return Scope.Values[index];
            }

            return expression.Evaluate(EvaluationContext);
        }

        public bool IsValid(ExpressionInfo expression)
        {
            return true;
        }

        internal IDataScopeInternal GetRegion(string name, string dataSetName) //dataSetName is nullable!
        {
            for (var i = 0; i < DataContent.Regions.Length; i++)
            {
                var region = DataContent.Regions[i];
                if (region is DataSet dataSet)
                {
                    // A null or empty dataSetName matches every data set, so the first data set
                    // that contains a region with this name wins.
                    if(dataSet.Name == dataSetName || string.IsNullOrEmpty(dataSetName))
                    {
                        int index = Array.FindIndex(dataSet.Content.Regions, r => r.Name == name);
                        if (index < 0)
                            continue;
                        // The nested region is built against the child scope at position i, not
                        // against this scope.
                        return CreateDataScope(dataSet.Content, Scope.Regions[i].Scope, index);
                    }
                }

                // Reached for plain regions and for data sets whose name does not match
                // dataSetName, so a data set itself can also be returned by name.
                if (region.Name == name)
                {
                    return CreateDataScope(DataContent, Scope, i);
                }
            }
            return null;
        }

        public IDataScopeInternal GetRegion(string name)
        {
            return GetRegion(name, (string)null);
        }

        private IDataScopeInternal CreateDataScope(Content content, DataTree<object>.Scope scope, int index)
        {
            Region region = content.Regions[index];
            if (region is List list)
            {
                // A null or empty scope gets the shared empty list, so the caller still receives a
                // scope object with no groups.
                var regionData = scope.IsNull || scope.IsEmpty
                    ? DataTree<object>.List.Empty
                    : (DataTree<object>.List)scope.Regions[index];
                return new ListData(list, regionData, EvaluationContext, this);
            }
            if (region is Tablix tablix)
            {
                var regionData = scope.IsNull || scope.IsEmpty
                    ? DataTree<object>.Tablix.Empty
                    : (DataTree<object>.Tablix)scope.Regions[index];
                return new TablixData(tablix, regionData, EvaluationContext, this);
            }
            var regionData2 = scope.IsNull || scope.IsEmpty
                    ? DataTree<object>.List.Empty
                    : (DataTree<object>.List)scope.Regions[index];
            if (region is Subreport subreport)
            {
                // A subreport whose report name starts with "$" and that has data is unwrapped. It
                // becomes the scope of the report content's first region, built from the first
                // group's first region scope, instead of a SubreportData.
                if (subreport.Report.Name.StartsWith("$") && regionData2 != DataTree<object>.List.Empty)
                {
                    return CreateDataScope(subreport.Report.Content.Regions[0].Content, regionData2.Groups[0].Regions[0].Scope, 0);
                }
                IDataScopeInternal data = new SubreportData(subreport,
                    regionData2,
                    EvaluationContext,
                    this);
                return data;
            }

            return new SimpleRegionData(regionData2.Name,
                region.Content,
                regionData2.Scope,
                EvaluationContext,
                this);
        }

        #region Equals

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(obj, this)) return true;

            if (obj is DataScopeBase other)
            {
                // Two scopes are equal when their DataTree scopes are equal, whatever their
                // subclass.
                return Equals(Scope, other.Scope);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Scope.GetHashCode();
        }

        #endregion
    }
}

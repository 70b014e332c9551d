/*
 * Data scope for a list region. The base scope holds the list's own content, and each group in the
 * DataTree list becomes a SimpleRegionData member. All members share one ContentInfo built over
 * Definition.GroupContent. GetHierarchyMembers rebuilds a recursive hierarchy from the flat,
 * ordered group sequence. It uses each group's Level() value and a stack of open ancestors.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal sealed class ListData : DataScopeBase, IDataRegionScope
    {
        /// <summary>
        /// Indexes the group content rather than the list content that the base class indexes, so
        /// member scopes resolve group fields.
        /// </summary>
        private readonly ContentInfo _contentInfo;

        static readonly ExpressionInfo LevelExpr = (ExpressionInfo)"=Level()";

        public List Definition { get; private set; }

        public DataTree<object>.List Region { get; private set; }

        public ListData(List def, DataTree<object>.List region, IEvaluationContext evaluationContext, IDataScope parent = null)
            : base(def.Content, region.Scope, evaluationContext, new[] { parent })
        {
            if (def == null) throw new ArgumentNullException(nameof(def));
            if (region == null) throw new ArgumentNullException(nameof(region));

            Definition = def;
            Region = region;
            _contentInfo = new ContentInfo(Definition.GroupContent);
        }

        public override string Name => Definition.Name;

        public int MemberCount => Region.Groups.Count;

        public IEnumerable<SimpleRegionData> GetMembers()
        {
            return
                Region.Groups.Select(member => CreateMember(member));
        }

        public SimpleRegionData CreateMember(DataTree<object>.Scope scope, IDataScopeInternal parentLevel = null)
        {
            return new SimpleRegionData(
                Definition.Group?.Name ?? string.Empty, 
                Definition.GroupContent,
                scope, EvaluationContext, this, parentLevel, _contentInfo);
        }

        public bool NoRows => !Region.Groups.Any();

        public IEnumerable<SimpleRegionData> GetHierarchyMembers()
        {
            // Level() is found as a group field, and its stored value gives each member's depth.
            int levelField = _contentInfo.GetFieldIndex(LevelExpr);

            var levels = new Stack<IDataScopeInternal>();

            // Each member is pushed after it is yielded, so it can become the parent of deeper
            // members that follow.
            foreach (var member in Region.Groups)
            {
                var level = Convert.ToInt32(member.Values[levelField], CultureInfo.InvariantCulture);
                var parentLevel = GetParentLevel(levels, level, levelField);
                var current = CreateMember(member, parentLevel);

                yield return current;
                levels.Push(current);
            }
        }

        private static IDataScopeInternal GetParentLevel(Stack<IDataScopeInternal> levels, int level, int levelField)
        {
            // Pops entries at the same or a deeper level until a shallower one is on top. For
            // levels 0, 1, 2, 1 in order, the parents are null, the first member, the second
            // member and the first member again.
            while (levels.Count > 0)
            {
                var x = levels.Peek();
                if (GetInt32(x, levelField) >= level)
                {
                    levels.Pop();
                    continue;
                }
                return x;
            }
            return null;
        }

        private static int GetInt32(IDataScopeInternal scope, int i)
        {
            return Convert.ToInt32(scope.Scope.Values[i], CultureInfo.InvariantCulture);
        }
    }
}

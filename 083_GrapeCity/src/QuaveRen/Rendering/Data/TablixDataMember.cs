/*
 * Wraps one tablix member as a data scope that pairs its definition with its data-tree node. Child
 * members come from a caller-supplied factory and are exposed as a lazy collection. An optional
 * header cell scope is built with this member as its only parent, so members and headers form a
 * tree of scopes.
 */
using System;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Def;

namespace GrapeCity.QuaveRen.Rendering.Data
{
    internal sealed class TablixDataMember : DataScopeBase
    {
        /// <summary>
        /// If the member has no header in its definition or data, the base scope falls back to
        /// Content.Empty and Scope.Null, so it always gets a content and a scope.
        /// </summary>
        public TablixDataMember(TablixMember def, DataTree<object>.TablixMember data,
            int defIndex, IDataScope parent, IEvaluationContext evalContext,
            Func<TablixDataMember, IEnumerable<TablixDataMember>> createChildren)
            : base(def.Header ?? Content.Empty, data.Header ?? DataTree<object>.Scope.Null, evalContext, new IDataScope[] { parent })
        {
            Definition = def;
            Data = data;
            DefIndex = defIndex;

            // This runs after Definition, Data and DefIndex are set, because the factory receives
            // this partly built instance.
            Members = createChildren(this).ToLazyItemCollection();

            // A header cell is created only when both the definition and the data carry a header;
            // otherwise Header is null.
            Header = Definition.Header != null && Data.Header != null
                ? new TablixDataCell(Definition.Header, Data.Header, evalContext, new IDataScope[] { this })
                : null;
        }

        public override string Name
        {
            get
            {
                // A grouped member that is not the collection node takes its group's name; any
                // other member uses the base scope name.
                if (Definition.Group != null && !IsCollection)
                {
                    return Definition.Group.Name;
                }
                return base.Name;
            }
        }

        public int DefIndex
        {
            get; private set;
        }

        public TablixMember Definition
        {
            get; private set;
        }

        public DataTree<object>.TablixMember Data
        {
            get; private set;
        }

        public int Index
        {
            get { return Data.Id; }
        }

        public bool IsCollection
        {
            get { return Data.IsCollection; }
        }

        public IDataScopeInternal Header
        {
            get; private set;
        }

        public IItemCollection<TablixDataMember> Members
        {
            get; private set;
        }
    }
}

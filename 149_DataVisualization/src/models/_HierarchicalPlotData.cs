/*
 * Builds the tree of points for a hierarchical plot. The encodings are analysed into value,
 * detail, color and content definitions, the items are grouped by each detail field in turn, and
 * every group becomes a child point under a root that holds all items. _createPointFromGroup walks
 * the nested groups recursively and assigns colors as it goes. It takes new palette colors from
 * the plot area view and advances its palette offset, so building the tree changes that shared
 * offset. A shared tColorContext tracks how deep the recursion is inside the color fields, and the
 * points property flattens the finished tree.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.options;
using DataVisualization.plugins;
using System.Collections.Generic;
using System.Linq;
namespace DataVisualization.models
{
    internal class _HierarchicalPlotData : _PlotData, IHierarchicalPlotModel
    {
        _AggregateValueDefinition __valueDefinition;
        _HierarchicalFieldsDetailDefinition __detailDefinition;
        /// <summary>
        /// Set only when the analysed color definition is a _HierarchicalLegendDefinition. Its
        /// field definitions drive the color levels.
        /// </summary>
        _HierarchicalLegendDefinition _colorDefinition;
        List<_ContentDefinition> _textDefinitions = new List<_ContentDefinition>();
        List<_ContentDefinition> __tooltipDefinitions = new List<_ContentDefinition>();
        private _HierarchicalRootPointData _root;

        /// <summary>
        /// All definitions must be stored before _createHierarchicalPoints runs, because building
        /// the tree reads the value, detail and color definitions. Only the first value and detail
        /// definitions are used, and only when they have the expected types; otherwise the fields
        /// stay null.
        /// </summary>
        public _HierarchicalPlotData(_PlotView plotView,_DataSource dataSource, IPlotOption option):
            base(plotView,dataSource,option)
        {
            var analyser = new _HierarchicalEncodingsAnalyser(dataSource._fields());
           var result= analyser._analyse(option.encodings, _plotView()._plotAreaView()._option().legends);
            if (result.valueDefinitions != null && result.valueDefinitions.Count > 0)
            {
                var valueDefinition = result.valueDefinitions[0] as _AggregateValueDefinition;
                if (valueDefinition != null)
                {
                    this.__valueDefinition = valueDefinition;
                }
            }
            if (result.detailDefinitions != null && result.detailDefinitions.Count > 0)
            {
                var detailDefinitions = result.detailDefinitions[0] as _HierarchicalFieldsDetailDefinition;
                if (detailDefinitions != null)
                {
                    this.__detailDefinition = detailDefinitions;
                }
            }
           
             var colorDefinition = result.colorDefinition as _HierarchicalLegendDefinition;
            if (colorDefinition != null)
            {
                this._colorDefinition = colorDefinition;
            }

            this._textDefinitions = result.textDefinitions;
            this.__tooltipDefinitions = result.tooltipDefinitions;
            this._root = this._createHierarchicalPoints();

        }
        /// <summary>
        /// Pre-order flattening of the tree: the root first, then each child's subtree in order.
        /// Each access builds a new list.
        /// </summary>
        public override List<IPointModel> points  {
            get
            {
                if (this.root is _HierarchicalBasePointData && this.root as _HierarchicalBasePointData != null)
                {
                    var _root = this.root as _HierarchicalBasePointData;
                    return  this._points(_root).Select(p => p as IPointModel).ToList();
                }
                return null;
            }
        }
        public IHierarchicalPointModel root
        {
            get
            {
                return this._root;
            }
        }
        IModel IModel.parent
        {
            get
            {
                return this.parent;
            }
        }
        public _AggregateValueDefinition _valueDefinition()
        {
             
            return this.__valueDefinition;
        }

        public _HierarchicalFieldsDetailDefinition _detailDefinition()
        {
            return this.__detailDefinition;
        }
        public _HierarchicalLegendDefinition _colorDefinitions()
        {
            return this._colorDefinition;
        }
        public List<_ContentDefinition> _tooltipDefinitions()
        {
            return this.__tooltipDefinitions;
        }
        protected _HierarchicalPointData _createPoint(_HierarchicalBasePointData parent, string name, _AggregateValueDefinition valueDefinition, List<object> items)
        {
            return new _HierarchicalPointData(parent, name, valueDefinition, items);
        }
        protected _HierarchicalRootPointData _createRootPoint(_HierarchicalPlotData parent, string name, _AggregateValueDefinition valueDefinition, List<object> items)
        {
            return new _HierarchicalRootPointData(parent, name, valueDefinition, items);
        }
        private _HierarchicalRootPointData _createHierarchicalPoints()
        {
            // The root always covers every item. With no detail definition it has no children.
            var root = this._createRootPoint(this, "", this.__valueDefinition,this._items());
            if (this._detailDefinition() != null)
            {
                //如果有detail的FieldDefinitions则对数据进行group
                var hierarchicalFieldsDetailDefinition = this._detailDefinition();
                
                //根据definition中的类型将数据分组         
                var groupingView = new CollectionView(this._items(),null);
                // One group description per detail field nests the groups. For example, region
                // then city gives region groups whose subgroups are cities.
                foreach (var definition in hierarchicalFieldsDetailDefinition._fieldDefinitions)
                {
                    var groupDescrip = new _FieldDefinitionGroupDescription(definition);
                    groupingView.groupDescriptions.Add(groupDescrip);
                }
                //生成子节点
                var colorContext = new tColorContext() { fields = null, currentColorFieldIndex = double.NaN };
              List<_FieldDefinition> colorFields = null;
                double colorCurrentIndex = double.NaN;
                // When a color definition exists, the color field index is reset to 0 before each
                // top-level group, so every branch starts counting color levels afresh. Without
                // one, the context keeps null fields and a NaN index, and no group counts as a
                // color field.
                for (int i = 0; i < groupingView.groups.Count; i++)
                {
                    if (this._colorDefinition != null)
                    {
                        colorFields = this._colorDefinition._fieldDefinitions();                      
                        colorContext.fields = colorFields;
                        colorCurrentIndex = 0;
                        colorContext.currentColorFieldIndex = colorCurrentIndex;
                    }
                    var point = this._createPointFromGroup(root, groupingView.groups[i], colorContext);
                    root.children.Add(point);
                }
            }
            return root;
        }

        /// <summary>
        /// Builds one point for a group and its subgroups. color and tint come from the parent
        /// call. colorContext is shared by the whole walk: it is incremented on entering a group of
        /// the first color field and decremented before returning, so siblings see the same index.
        /// </summary>
        private _HierarchicalPointData _createPointFromGroup(_HierarchicalBasePointData parent, CollectionViewGroup group, tColorContext colorContext, string color = null, tTint tint = null)
        {
            string name = null;
            // Names are formatted with the group field's format only when the Default string
            // formatting plugin is available and the group comes from a field definition.
            // Otherwise the raw group name is used.
            var stringFormatting = _Plugins._stringFormatting("Default");
            if (stringFormatting != null)
            {
                if (group._gd is _FieldDefinitionGroupDescription && group._gd as _FieldDefinitionGroupDescription != null)
                {
                     var gd = (_FieldDefinitionGroupDescription)group._gd;
                    var  format = gd._definition._format();                
                    name = stringFormatting.format(format, group.name);
                }
                else
                {
                    name = group.name.ToString();
                }
            }
            else
            {
                name = group.name.ToString();
            }
           
            var point = this._createPoint(parent, name, this._valueDefinition(), group._items);
            //继承父节点颜色 Inheritance
            if (tint != null)
            {
                // A tint passed from the parent lightens the inherited color by cur/len; for
                // example, with three children len is 4, so the second child gets 2/4. The tint is
                // then cleared so it is not handed on unchanged.
                color = _Color.tint(_Color.fromCss(color), tint.cur / tint.len).toCss();
                tint = null;
            }
            // The cast holds because every group description in this tree is a
            // _FieldDefinitionGroupDescription.
            var isColorField = colorContext.fields != null && ((_FieldDefinitionGroupDescription)group._gd)._definition._equals(colorContext.fields[0]);
            if (isColorField)
            {
                colorContext.currentColorFieldIndex++;
            }
            // A group of the first color field always gets a fresh palette color, since its index
            // is at least 1 after the increment; so does any group with no inherited color.
            // Without a color definition, this means each top-level group gets its own palette
            // color and all its descendants share it.
            if ((isColorField && colorContext.currentColorFieldIndex > 0) || color == null)
            {
                //颜色类型与color的第一个类型相同 断链
                var paletteOffset = this._plotView()._plotAreaView()._paletteOffset();
                color = this._plotView()._plotAreaView()._dvView()._colorProvider().getColor(paletteOffset);
                this._plotView()._plotAreaView()._paletteOffset(paletteOffset + 1);
            }
            // When the subgroups are grouped by the next color field, the children get a graded
            // tint of this color. len is one more than the child count, so cur/len stays below 1
            // for every child.
            if (colorContext.fields != null && group.groups.Count > 0 && colorContext.currentColorFieldIndex > 0 && colorContext.fields.Count> (int)colorContext.currentColorFieldIndex && ((_FieldDefinitionGroupDescription)group.groups[0]._gd)._definition._equals(colorContext.fields[(int)colorContext.currentColorFieldIndex]))
            {              
                //当颜色类型为双层时父节点颜色先保持不变，子节点颜色开始变化
                //cur保持，len末尾让子颜色渐进
                tint = new tTint() { cur = double.NaN, len = group.groups.Count + 1 };
            }

            //继承颜色
            point.color = color;
            if (group.groups!=null&&group.groups.Count > 0)
            {
                for (int i = 0; i < group.groups.Count; i++)
                {
                    var child = group.groups[i];
                    // Each child gets cur = i + 1 by position, which counts children skipped below
                    // for having no name.
                    if (tint != null)
                    {
                        //递进颜色
                        tint = new tTint() { cur = i + 1, len = tint.len };
                    }
                    //添加子节点 name不为null时才添加
                    if (child.name !=null && !child.name.IsNull())
                    {
                        // Children whose group name is null are left out of the tree.
                        point.children.Add(this._createPointFromGroup(point, child, colorContext, color, tint));
                    }
                }
            }
            // Undoes the increment above so the shared index reflects only the groups on the
            // current path.
            if (isColorField)
            {
                colorContext.currentColorFieldIndex--;
            }
            return point;
        }

        /// <summary>
        /// Recursive pre-order collection. Null children and children of other types are skipped.
        /// </summary>
        private List<_HierarchicalBasePointData> _points(_HierarchicalBasePointData root)
        {
            var result = new List<_HierarchicalBasePointData> { root };
            foreach (var item in root.children)
            {
                if(item!=null)
                {
                    if (item is _HierarchicalBasePointData && item as _HierarchicalBasePointData !=null) {
                        result.AddRange(this._points(item as _HierarchicalBasePointData));
                    }
                }
            }
            return result;
        }      
    }
}

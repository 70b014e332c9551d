/*
 * Resolves a color for a specific data value from palette items that are bound to data or have a
 * type other than none. Items inherited from a parent provider are merged in after the provider's
 * own items.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;
    using GrapeCity.DataVisualization.TypeScript;
    using System.Collections.Generic;

    #region ## 类 _ValueColorProvider
    public class _ValueColorProvider : IValueColorProvider
    {
        #region ## 构造函数 _ValueColorProvider(parentValueColorProvider: IValueColorProvider, a2: IPaletteItemOption[])
        /// <summary>
        /// The parent's list is read only here. The merged result is a new list built once, so
        /// later lookups never consult the parent.
        /// </summary>
        public _ValueColorProvider(IValueColorProvider parentValueColorProvider, List<IPaletteItemOption> paletteItemOptions)
        {
            _colorWithValueOptions = this.buildColorWithValueOptions(parentValueColorProvider, paletteItemOptions);
        }
        #endregion

        #region ## 函数 getColorWithValueOptionByValue(a: DataValueType, b: IPaletteItemOption[]): IPaletteItemOption
        /// <summary>
        /// Returns the first item whose data matches in list order. Because own items come before
        /// inherited ones, an own item wins over a parent item that matches the same value.
        /// </summary>
        private IPaletteItemOption getColorWithValueOptionByValue(DataValueType a, List<IPaletteItemOption> b)
        {
            foreach (IPaletteItemOption dj in b) 
            {

                if (_OptionUtility._isDataEqualsConfigData(a, dj.data))
                {
                    return dj;
                }
            }

            return null;
        }

        #endregion

        #region ## 块 变换原始色板项配置为对象数组(a2: IPaletteItemOption[]): IPaletteItemOption[]
        /// <summary>
        /// Own items are kept if they have data or a non-none type. A parent item of that kind is
        /// appended only when no item with the same type and the same data, compared with ==, is
        /// already present. For example, if the own items hold data A and the parent holds A and B,
        /// only B is appended.
        /// </summary>
        private List<IPaletteItemOption> buildColorWithValueOptions(IValueColorProvider a, List<IPaletteItemOption> b)
        {
            List<IPaletteItemOption> c = new List<IPaletteItemOption>();

            foreach (IPaletteItemOption k in b) 
            {

                if (k.data != null || k.type != global::GrapeCity.DataVisualization.Options.PaletteItemType.none)
                {
                    c.push(k);
                }
            }
            
            if (a != null)
            {

                foreach (IPaletteItemOption l in a._colorWithValueOptions) 
                {
                    if (!(l.data != null || l.type != global::GrapeCity.DataVisualization.Options.PaletteItemType.none)) continue;
                    
                    if (c.find(m => m.type == l.type && m.data == l.data) == null) 
                    {
                        c.push(l);
                    }
                }
            }

            return c;
        }

        #endregion

        #region ## 属性 colorWithValueOptions: readonly IPaletteItemOption[]
        public List<IPaletteItemOption> _colorWithValueOptions { get; private set; }
        #endregion

        /// <summary>
        /// A null result means no palette item matched the value, or the matching item's color
        /// option produced no color.
        /// </summary>
        public IColor _colorWithValue(DataValueType data)
        {
            IPaletteItemOption paletteItemOption = this.getColorWithValueOptionByValue(data, _colorWithValueOptions);

            if (paletteItemOption != null)
            {
                return _OptionUtility._colorFromOption(paletteItemOption.color);
            }

            return null;
        }
    }
    #endregion
}

/*
 * Describes a category encoding that names two data fields, a source field and a target field, on
 * top of the base category encoding's plot, null exclusion and sort settings. The constructor
 * stores both fields through private setters, so they cannot be reassigned from outside after
 * construction. equalsWith treats two definitions as equal only when the base comparison passes
 * and the other definition also carries from and to fields that compare equal pairwise.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using Object = System.Object;
using N16C=GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
public class _SankeyCategoryEncodingDefinition : _CategoryEncodingDefinition, ISankeyCategoryEncodingDefinition
{
    public _SankeyCategoryEncodingDefinition(IPlotDefinition plotDefinition, IDataFieldDefinition fromFieldDefinition, IDataFieldDefinition toFieldDefinition, bool excludeNulls, ISortDefinition sortDefinition = default, ISortDefinition dataSliceSortDefinition = default) : base(plotDefinition, excludeNulls, sortDefinition, dataSliceSortDefinition)
    {
        _fromFieldDefinition = fromFieldDefinition;
        _toFieldDefinition = toFieldDefinition;
    }
    private IDataFieldDefinition _fromField;
    public IDataFieldDefinition _fromFieldDefinition
    {
        get
        {
            return this._fromField;
        }
        private set
        {
            this._fromField = value;
        }
    }
    private IDataFieldDefinition _toField;
    public IDataFieldDefinition _toFieldDefinition
    {
        get
        {
            return this._toField;
        }
        private set
        {
            this._toField = value;
        }
    }
    public override bool equalsWith(IEncodingDefinition definition)
    {
        if (!base.equalsWith(definition))
        {
            return false;
        }

        if (definition is ISankeyCategoryEncodingDefinition)
        {
            ISankeyCategoryEncodingDefinition castDef = definition as ISankeyCategoryEncodingDefinition;
            // Compares from with from and to with to, so a definition whose two fields are swapped
            // is not equal.
            if (castDef._fromFieldDefinition.equalsWith(this._fromFieldDefinition))
            {
                return castDef._toFieldDefinition.equalsWith(this._toFieldDefinition);
            }
            return false;
        }
        return false;
    }
}
}

using GrapeCity.Core;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;

#if INTERNAL_COMPILER
namespace GrapeCity.Spreadsheet.Compiler
#else
namespace GrapeCity.Spreadsheet
#endif
{
    class CopyDISeries:SeriesDIBase
    {
        private List<object> listInternal;
        public CopyDISeries(Worksheet sheetview, List<object> list, List<CellReference> listLocation, bool dataOnly, TypeAndFormatFillInfo typeAndFormat):base(sheetview,listLocation,dataOnly,typeAndFormat)
        {
            listInternal = new List<object>(list);
           

        }
        public override object GetFillItemAtIndex(int index)
        {
            object o = listInternal[index % listInternal.Count];
            if (o is FormattedCellValue || o is IRichValue) return o;

            return o == null ? string.Empty : o.ToString();
        }

        public override int BaseCount
        {
            get
            {
                return listInternal.Count;
            }
        }

        public override void SetFillItem(int row, int column, int seriesIndex, ManipulationOptions copyType)
        {
            int index = seriesIndex % listInternal.Count;
            CellReference cellReference = GetBaseLocation(index);

            if (dataOnly) copyType = ManipulationOptions.Contents;
            sheetview.CopyInternal(cellReference.Row, cellReference.Column, row, column, 1, 1, copyType, sheetview);
        }
    }
}

/*
 * Lists the default-active-field choices for a GcTimeSpanCellType by mapping each
 * TimeSpanInputFieldInfo in its Fields to the name "index:TypeName"; other items are skipped.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System.Collections.Generic;
  using System.ComponentModel;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  internal class GcTimeSpanDefaultActiveFieldInfoTypeConverter : DefaultActiveFieldInfoTypeConverter {
    protected override void UpdateDefaultActiveFieldInfoNames(ITypeDescriptorContext context, IDictionary<FieldInfo, string> defaultActiveFieldInfoNames) {
      // A null context returns before Clear, so earlier entries remain.
      if (context == null) {
        return;
      }
      defaultActiveFieldInfoNames.Clear();
      GcTimeSpanCellType cellType = context.Instance as GcTimeSpanCellType;
      if (cellType != null) {
        for (int i = 0; i < cellType.Fields.Count; i++) {
          TimeSpanInputFieldInfo item = cellType.Fields[i] as TimeSpanInputFieldInfo;
          if (item != null) {
            // The item at index 0 of type X is named "0:X".
            defaultActiveFieldInfoNames.Add(item, string.Format("{0}:{1}", i, item.GetType().Name));
          }
        }
      }
    }
  }
}

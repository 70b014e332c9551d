/*
 * Lists the default-active-field choices for a GcDateTimeCellType by mapping each
 * DateInputFieldInfo in its Fields to the name "index:TypeName"; other items are skipped.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System.Collections.Generic;
  using System.ComponentModel;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  internal class GcDateTimeDefaultActiveFieldInfoTypeConverter : DefaultActiveFieldInfoTypeConverter {
    protected override void UpdateDefaultActiveFieldInfoNames(ITypeDescriptorContext context, IDictionary<FieldInfo, string> defaultActiveFieldInfoNames) {
      // A null context returns before Clear, so earlier entries remain.
      if (context == null) {
        return;
      }
      defaultActiveFieldInfoNames.Clear();
      GcDateTimeCellType cellType = context.Instance as GcDateTimeCellType;
      if (cellType != null) {
        for (int i = 0; i < cellType.Fields.Count; i++) {
          DateInputFieldInfo item = cellType.Fields[i] as DateInputFieldInfo;
          if (item != null) {
            // The item at index 2 of type X is named "2:X".
            defaultActiveFieldInfoNames.Add(item, string.Format("{0}:{1}", i, item.GetType().Name));
          }
        }
      }
    }  
  }
}

/*
 * Lists the default-active-field choices for a GcMaskCellType by mapping each field to the name
 * "index:TypeName", skipping null entries and MaskLiteralFieldInfo.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System.Collections.Generic;
  using System.ComponentModel;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  internal class GcMaskDefaultActiveFieldInfoTypeConverter : DefaultActiveFieldInfoTypeConverter {
    protected override void UpdateDefaultActiveFieldInfoNames(ITypeDescriptorContext context, IDictionary<FieldInfo, string> defaultActiveFieldInfoNames) {
      // A null context returns before Clear, so earlier entries remain.
      if (context == null) {
        return;
      }
      defaultActiveFieldInfoNames.Clear();
      GcMaskCellType cellType = context.Instance as GcMaskCellType;
      if (cellType != null) {
        for (int i = 0; i < cellType.Fields.Count; i++) {
          MaskFieldInfo item = cellType.Fields[i];
          if (item != null && !(item is MaskLiteralFieldInfo)) {
            // The item at index 1 of type X is named "1:X".
            defaultActiveFieldInfoNames.Add(item, string.Format("{0}:{1}", i, item.GetType().Name));
          }
        }
      }
    }
  }
}

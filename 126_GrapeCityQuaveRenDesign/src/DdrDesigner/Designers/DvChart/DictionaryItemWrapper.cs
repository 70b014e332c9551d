using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
  /// <summary>
  /// Pairs a key with a field item for lists; Caption is copied once at construction and does not
  /// follow later changes to Value.
  /// </summary>
  internal class DictionaryItemWrapper
  {
    public string Key { get; set; } = string.Empty;
    public FieldItem Value { get; set; }
    public string Caption { get; set; }

    public DictionaryItemWrapper(string key, FieldItem value)
    {
      Key = key;
      Value = value;
      // The value must not be null, or reading its caption throws.
      Caption = Value.Caption;
    }
  }
}

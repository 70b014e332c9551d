namespace GrapeCity.Win.Spread.InputMan.CellType {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using GrapeCity.Win.Spread.InputMan.CellType.Fields;

  /// <summary>
  /// Base converter that lists a cell type's input fields for selection in a property grid, shown
  /// by generated names. Subclasses fill the name map from the edited cell type.
  /// </summary>
  internal abstract class DefaultActiveFieldInfoTypeConverter : TypeConverter {
    /// <summary>
    /// Maps each field to its display name; it is refilled from the context on ConvertTo and
    /// GetStandardValues, and ConvertFrom reads whatever was stored last.
    /// </summary>
    private Dictionary<FieldInfo, string> _defaultActiveFieldInfoNames = new Dictionary<FieldInfo, string>();

    protected DefaultActiveFieldInfoTypeConverter() {
    }

    protected abstract void UpdateDefaultActiveFieldInfoNames(ITypeDescriptorContext context, IDictionary<FieldInfo, string> defaultActiveFieldInfoNames);

    /// <summary>
    /// この型コンバータで指定した型のオブジェクトに変換できるかどうかを示す値を返します。
    /// </summary>
    /// <param name="context">書式指定コンテキスト情報を指定します。</param>
    /// <param name="sourceType">変換元の型を指定します。</param>
    /// <returns><see cref="TypeConverter"/> クラスが変換操作を実行できない場合は false、あるいは sourceType 変換できる場合は、 true。</returns>
    public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
      return sourceType == typeof(String);
    }

    /// <summary>
    /// この型コンバータが指定した型に変換できるかを示す値を返します。
    /// </summary>
    /// <param name="context">書式指定コンテキスト情報を指定します。</param>
    /// <param name="destinationType">変換先の型を指定します。</param>
    /// <returns>変換できる場合は、 true。それ以外の場合は false。</returns>
    public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
      return destinationType == typeof(String);
    }

    /// <summary>
    /// 指定した値オブジェクトを、この型コンバータの型に変換します。
    /// </summary>
    /// <param name="context">書式指定コンテキスト情報を指定します。</param>
    /// <param name="culture"> <see cref="CultureInfo"/> 指定します。</param>
    /// <param name="value">変換する <see cref="Object"/>指定します。</param>
    /// <param name="destinationType">変換する型を指定します。</param>
    /// <returns>変換された <see cref="Object"/>。null の場合もあります。</returns>
    /// <exception cref="System.ArgumentNullException">destinationType の値が null です。</exception>
    /// <exception cref="System.Exception">変換は成功しませんでした。ノートこの型コンバータを使用して形式を変換する場合は、一般的のコードでキャッチする例外に理由を見つけることができる可能性があるため、テスト中により多くの例外を発生させて確認できると便利です。<see cref="System.NotSupportedException" /> は各種化される際によく見られる例外の一つです。</exception>
    public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType) {
      if (destinationType == null) {
        throw new ArgumentNullException("destinationType");
      }
      // Refreshed on each call so names follow the current field order, since the index is part of
      // the name.
      this.UpdateDefaultActiveFieldInfoNames(context, this._defaultActiveFieldInfoNames);

      if (destinationType == typeof(String)) {
        String name;
        FieldInfo fieldInfo = value as FieldInfo;
        if (fieldInfo != null && this._defaultActiveFieldInfoNames.TryGetValue(fieldInfo, out name)) {
          return name;
        }
        // A field not in the map, or null, is shown as the shared null string that ConvertFrom
        // turns back into null.
        return SR.GetString("Common.NullString");
      }
      return null;
    }

    /// <summary>
    /// 指定した値を、この型コンバータの型に変換します。
    /// </summary>
    /// <param name="context">書式指定コンテキスト情報を指定します。</param>
    /// <param name="culture"> <see cref="CultureInfo"/> 指定します。</param>
    /// <param name="value">変換する<see cref="Object"/>指定します。</param>
    /// <returns>変換された <see cref="Object"/>。null の場合もあります。</returns>
    /// <exception cref="System.ArgumentException">value に無効な値が含まれています。</exception>
    /// <exception cref="System.ArgumentNullException">value の値が null です。</exception>
    /// <exception cref="System.Exception">変換は成功しませんでした。ノートこの型コンバータを使用して形式を変換する場合は、一般的のコードでキャッチする例外に理由を見つけることができる可能性があるため、テスト中により多くの例外を発生させて確認できると便利です。<see cref="System.NotSupportedException" /> は各種化される際によく見られる例外の一つです。</exception>
    public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) {
      String name = value as String;
      // The null string and an empty string both mean no field is selected.
      if (String.IsNullOrEmpty(name) || (name == SR.GetString("Common.NullString"))) {
        return null;
      }

      // Searches the map left by the latest refresh; a name not found gives null rather than an
      // exception.
      foreach (KeyValuePair<FieldInfo, string> item in this._defaultActiveFieldInfoNames) {
        if (item.Value == name) {
          return item.Key;
        }
      }
      return null;
    }

    /// <summary>
    /// サブクラスで <see cref="TypeConverter.GetStandardValues(ITypeDescriptorContext)"/> メソッドをオーバーライドした場合は、現在のコンテキストで指定された位置のオブジェクトの標準値リストを返します。
    /// </summary>
    /// <param name="context"> ITypeDescriptorContext が指定されています。</param>
    /// <returns>
    ///  サブクラスで
    ///  <see cref="TypeConverter.GetStandardValues(ITypeDescriptorContext)"/> メソッドをオーバーライドした場合は、 <see cref="TypeConverter.StandardValuesCollection"/> が現在のコンテキストを使って指定された位置の、指定したオブジェクトの標準値リストを返します。
    ///  <see cref="TypeConverter"/> から派生するクラスが標準値をサポートしていない場合このメソッドは null 参照を返します。
    ///  また、サブクラスがこのメソッドを提供して、TRUE 値を
    ///  <see cref="TypeConverter.GetStandardValuesSupported(ITypeDescriptorContext)"/> メソッドから返した場合は、呼び出し元は、すべての入力を満たした便利な値のリストを検証または提供しできます。
    ///  ただし、標準値リストは、標準値ではないエントリ項目を含むテキストフィールドを備えたコンボボックスのようなユーザーインターフェイスを使用して提供されました。
    /// </returns>
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      // Returns null when the cell type has no selectable fields, so no list is offered.
      this.UpdateDefaultActiveFieldInfoNames(context, this._defaultActiveFieldInfoNames);
      if (this._defaultActiveFieldInfoNames.Count > 0) {
        return new StandardValuesCollection(this._defaultActiveFieldInfoNames.Keys);
      }
      return null;
    }

    /// <summary>
    /// サブクラスで <see cref="TypeConverter.GetStandardValuesSupported(ITypeDescriptorContext)"/> をオーバーライドした場合は、現在のコンテキストで指定されている標準値を返します。
    /// </summary>
    /// <param name="context">書式指定コンテキスト情報を指定します。</param>
    /// <returns>サブクラスで <see cref="TypeConverter.GetStandardValuesSupported(ITypeDescriptorContext)"/> をオーバーライドした場合は、 true ; それ以外の場合は false。</returns>
    public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }
  }
}

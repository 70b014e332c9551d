using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// ITypesBuilder の定義を提供します。
    /// </summary>
    internal interface ITypesBuilder
    {
        /// <summary>
        /// サービスのサポートの種類を取得します。
        /// </summary>
        CollecitonAbility Ability { get; }

        /// <summary>
        /// 指定したコレクションのサポートできるか調べます。
        /// </summary>
        /// <param name="collectionSupport">調べるコレクションのサポートの種類を指定します。</param>
        /// <returns>指定したコレクションがサポートできる場合 true を返します。</returns>
        bool Support(CollecitonAbility collectionSupport);

        /// <summary>
        /// コレクションを生成します。
        /// </summary>
        /// <typeparam name="T">生成のジェネリック型を指定します。</typeparam>
        /// <returns>生成したコレクションを返します。</returns>
        List<FieldTypeItem<T>> BuildItems<T>()
            where T : class;

        /// <summary>
        /// テンプレートを生成します。
        /// </summary>
        /// <typeparam name="T">生成のジェネリック型を指定します。</typeparam>
        /// <returns>生成したコレクションを返します。</returns>
        List<TemplateItem<T>> BuildTemplates<T>();

        /// <summary>
        /// フォーマット文字列から 定義済みのタイプ配列を生成します。
        /// </summary>
        /// <typeparam name="T">生成のジェネリック型を指定します。</typeparam>
        /// <returns>生成した配列を返します。</returns>
        T[] BuildTemplatesFrom<T>(string format);

        /// <summary>
        /// Creates the form used to edit a custom format pattern.
        /// </summary>
        FormatEditorForm CreateCustomPatternForm();

        /// <summary>
        /// Object the builder works on; typed as object, so any value can be assigned.
        /// </summary>
        object Target { get; set; }

        /// <summary>
        /// List of types, exposed as a get-only property.
        /// </summary>
        List<Type> CloneableTypes { get; }

        /// <summary>
        /// Overload that also takes a number object besides the format fields; the result is an
        /// array of T, like BuildTemplatesFrom.
        /// </summary>
        T[] BuildTemplatesFromResult<T>(List<string> formatFields, Object number);
        /// <summary>
        /// Overload taking only the format fields, without a number.
        /// </summary>
        T[] BuildTemplatesFromResult<T>(List<string> formatFields);
        /// <summary>
        /// Disposes the Add/Insert menu items the collection editor built from this builder's items.
        /// </summary>
        void DestroyCollectionMenus(List<System.Windows.Forms.ToolStripItem> items);
    }
}

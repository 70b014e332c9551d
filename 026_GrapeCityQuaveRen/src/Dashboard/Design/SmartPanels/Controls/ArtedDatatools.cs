namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Controls
{
    /// <summary>
    /// ダイアログ上での編集箇所を提供するコントロールのView
    /// </summary>
    internal interface IEditControlView
    {
        /// <summary>
        /// ターゲット値のオブジェクト
        /// </summary>
        object DisplayedUIValue { get; set; }
        /// <summary>
        /// ターゲット値のType
        /// </summary>
        System.Type DisplayedUIValueType { get; }
        /// <summary>
        /// 表示するコントロールオブジェクトを返す
        /// </summary>
        System.Windows.Forms.Control Control { get; }
        /// <summary>
        /// コントロールの高さ
        /// </summary>
        int DesiredHeight { get; }
        /// <summary>
        /// Control info for this edit view.
        /// </summary>
        GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ControlInfo ControlInfo { get; }
        /// <summary>
        /// コントロールのエラー状態を表示する
        /// </summary>
        /// <param name="errorOccured">[True/False]</param>
        void SetErrorState(bool errorOccured);
    }
    /// <summary>
    /// プロパティの編集、取得、変換の実装クラス
    /// </summary>
    internal interface IPresenter
    {
        /// <summary>
        /// コントロールからの値を設定する。
        /// </summary>
        /// <param name="sender">値を設定するコントロール</param>
        /// <param name="newValue">設定する値</param>
        /// <param name="errorOccured">エラー時出力引数</param>
        bool SetValueFromUI(IEditControlView sender, ref object newValue, out bool errorOccured);
        /// <summary>
        /// 値を期待する型の値に変換する
        /// </summary>
        /// <param name="value">変換前の値</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        object ConvertFromSafely(object value, out string errorMessage);
        /// <summary>
        /// 期待する型に変換する。
        /// </summary>
        /// <param name="value">変換前の値</param>
        /// <param name="destinationType">期待する型</param>
        object ConvertToSafely(object value, System.Type destinationType);
        /// <summary>
        /// プロパティの名称を取得する
        /// </summary>
        string GetUILabel();
        /// <summary>
        /// エラーメッセージを表示する
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        void SetErrorMessage(string message);
        /// <summary>
        /// serviceProviderインスタンスを取得する
        /// </summary>
        System.IServiceProvider GetServiceProvider();
        /// <summary>
        /// UITypeEditorを利用して値を取得する
        /// </summary>
        object UITypeEditorEditValue(System.IServiceProvider serviceProvider, object value);
        /// <summary>
        /// StandardValuesCollectionを取得し、コンボボックスの選択肢として設定する
        /// </summary>
        System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues();
        /// <summary>
        /// StandardValuesExclusiveを取得し、コントロールのReadOnlyか編集可能かを判断する
        /// </summary>
        bool GetStandardValuesExclusive();
        /// <summary>
        /// StandardValuesSupportedを取得し、コンボボックスのStyleが選べないように設定する。
        /// </summary>
        bool GetStandardValuesSupported();
    }
}

using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// テーブル、マトリックス、リスト、チャートモデルの基本構造を表します
    /// </summary>
    internal abstract class DataRegion : ReportItem, IDataRegion
    {
        /// <summary>
        /// DataRegion クラスのインスタンスを初期化します
        /// </summary>
        /// <param name="program"></param>
        /// <param name="dataScope"></param>
        [SuppressMessage("Correctness", "CA1062: null チェックをご確認ください", Justification = "Programでnull時はエラー", MessageId = "2"), SuppressMessage("Correctness", "CA1062:null チェックをご確認ください", Justification = "ReportItemでnull時はエラー", MessageId = "3")]
        protected DataRegion(IReportItemProgram<PageReportModel.ReportItem> program, IDataScopeInternal dataScope)
            : base(program, dataScope)
        {
        }

        /// <summary>
        /// Hard cast: the program handed to the constructor must implement IDataRegionProgram, or
        /// every property that reads it throws InvalidCastException.
        /// </summary>
        private IDataRegionProgram<PageReportModel.DataRegion> MyProgram => (IDataRegionProgram<PageReportModel.DataRegion>)Program;

        /// <summary>
        /// Hard cast: the item definition must be a PageReportModel.DataRegion; DataSetName, the
        /// page-break flags and the sizes all read through this.
        /// </summary>
        private PageReportModel.DataRegion Definition => (PageReportModel.DataRegion)ReportItemDefinition;

        /// <summary>
        /// この <see cref="DataRegion" /> に関連付けられているデータベース データセットの名前
        /// </summary>
        public string DataSetName => Definition.DataSetName;

        /// <summary>
        /// データセット内にレコードがない場合に表示するメッセージを取得します。
        /// </summary>
        public string NoRowsMessage => MyProgram.NoRows(DataScope);

        /// <summary>
        /// DataSet 内のデータがない場合に true 。それ以外の場合は false。
        /// </summary>
        public virtual bool NoRows
        {
            get
            {
                // A scope that is not an IDataRegionScope is treated as having rows, so the
                // no-data message is never shown for it.
                var scope = DataScope as IDataRegionScope;
                return scope != null && scope.NoRows;
            }
        }

        /// <summary>
        /// DataSet 内にデータがない場合に表示される TextBox を取得します
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:IDisposable フィールドには破棄可能です", Justification = "作成済の IDisposable は返却するため、呼出側で処理が必要")]
        public ITextBox NoRowsTextBox => ((IReportItemInternal)this).CreateCoveringTextBox(Name + "_NoRowsMessage", Definition.NoRows, DataScope);

        /// <summary>
        /// データが複数のページにまたがる場合に現在の DataRegion の続きの DataRegion
        /// </summary>
        public string OverflowName => Definition.OverflowName;

        /// <summary>
        /// ページ区切りがこの <see cref="DataRegion" /> の前にあるかどうかを示す値
        /// </summary>
        public bool PageBreakAtStart => Definition.PageBreakAtStart;

        /// <summary>
        /// ページ区切りがこの <see cref="DataRegion" /> の後にあるかどうかを示す値
        /// </summary>
        public bool PageBreakAtEnd => Definition.PageBreakAtEnd;

        /// <summary>
        /// Newキーワードによって、テーブルにページ区切りを追加させます
        /// </summary>
        public EndSection EndSection => Definition.NewPage.ToEndSection();

        /// <summary>
        /// ページ区切りがこの <see cref="DataRegion" /> の後にあるかどうかを示す値
        /// </summary>
        public virtual bool NewSection => Definition.NewSection;

        /// <summary>
        /// DataRegion ページの名前
        /// </summary>
        public string PageName => MyProgram.PageName(DataScope);

        /// <summary>
        /// レポートのレイアウトで定義するレポートコンポーネントの幅を返します。
        /// </summary>
        public Length FixedWidth => Definition.FixedWidth;

        /// <summary>
        /// レポートのレイアウトで定義するレポートコンポーネントの高さを返します。
        /// </summary>
        public Length FixedHeight => Definition.FixedHeight;
    }
}

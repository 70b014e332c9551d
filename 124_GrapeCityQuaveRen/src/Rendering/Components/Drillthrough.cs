using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// パラメータ付きでドリルスルー レポートを呼び出すための情報です
    /// </summary>
    internal sealed class Drillthrough : IDrillthrough
    {
        /// <summary>
        /// Both arguments are stored as given, without checks; either may be null.
        /// </summary>
        internal Drillthrough(string reportName, DrillthroughParameter[] parameters)
        {
            ReportName = reportName;
            Parameters = parameters;
        }

        /// <summary>
        /// ドリルスルー式で指定されたパラメータを含む<see cref="DrillthroughParameter">DrillthroughParameter</see>の配列を取得します。
        /// Parameter構成
        /// <list type="bullet">
        /// <item>
        /// <term>Name</term>
        /// <description>パラメーターの名前</description>
        /// </item>
        /// <item>
        /// <term>Value</term>
        /// <description>パラメーターの値</description>
        /// </item>
        /// </list>
        /// </summary>
        public DrillthroughParameter[] Parameters { get; }

        /// <summary>
        /// DrillthroughParameterの数
        /// </summary>
        public int NumberOfParameters => Parameters?.Length ?? 0;

        /// <summary>
        /// 連携レポートの参照等
        /// </summary>
        public string ReportName { get; private set; }

        /// <summary>
        /// This target holds only the report name and parameters, so it builds no page document:
        /// null tells the viewer to load the named report itself.
        /// </summary>
        public System.IDisposable CreatePageDocument() => null;
    }
}

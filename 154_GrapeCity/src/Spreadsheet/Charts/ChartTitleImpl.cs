/*
 * Exposes the chart object's title as a chart element: its text, formulas, format, layout
 * participation and position. Nearly every member reads or writes _chartObject.Title directly and
 * then calls NotifyUI to repaint. Position toggles between automatic placement, stored as a null
 * Layout, and a manual layout captured from where the title is currently drawn. The
 * IChartFormatOwner members let a shared format object read and replace the title's shape
 * properties.
 */
namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// チャートのタイトルを表します。
	/// </summary>
	internal sealed class ChartTitleImpl : ChartElementImpl, IChartTitle, IChartFormatOwner
	{
		/// <summary>
		/// インスタンス初期化
		/// </summary>
		/// <param name="chartObject"></param>
		public ChartTitleImpl(ChartObject chartObject)
			: base(chartObject)
		{
		}

		#region IChartFormatOwner

		/// <summary>
		/// The title has no parent format owner, and GetAutoFormat passes this null as its parent.
		/// </summary>
		public IChartFormatOwner Parent { get { return null; } }

		public GrapeCity.Spreadsheet.Drawing.ShapeProperties GetAutoFormat(GrapeCity.Core.Theme theme, ChartObject chartObject)
		{
			// Uses the stored _chartObject instead of the chartObject argument.
			return GetAutoFormat(theme, _chartObject, this.Parent, ChartElement.Title, null);
		}

		GrapeCity.Core.SchemeColor IChartFormatOwner.GetAutoColor(ChartObject chartObject)
		{
			return GrapeCity.Core.SchemeColor.Default;
		}

		GrapeCity.Spreadsheet.Drawing.ShapeProperties IChartFormatOwner.ShapeProperties
		{
			get { return _chartObject.Title.ShapeProperties; }
			set
			{
				_chartObject.Title.ShapeProperties = value;
				NotifyUI();
			}
		}
		#endregion

		/// <summary>
		/// 書式。
		/// </summary>
		public IChartFormat Format { get { return new ChartFormatImpl(this, _chartObject); } }

		/// <summary>
		/// The title element cannot be resized through the base element logic.
		/// </summary>
		private protected override bool IsSupportResize { get { return false; } }

		private protected override ManualLayout Layout { get { return _chartObject.Title.Layout; } set { _chartObject.Title.Layout = value; } }

		/// <summary>
		/// A1 形式の数式を取得または設定する。
		/// </summary>
		public string Formula { get { return _chartObject.Title.GetFormula(true); } set { _chartObject.Title.SetFormula(true, value, _chartObject); NotifyUI(); } }

		/// <summary>
		/// R1C1 形式の数式を取得または設定する。
		/// </summary>
		public string FormulaR1C1 { get { return _chartObject.Title.GetFormula(false); } set { _chartObject.Title.SetFormula(false, value, _chartObject); NotifyUI(); } }

		private protected override GrapeCity.Drawing.Rectangle GetElementRect()
		{
			// Measures the chart to find where the title is drawn; returns an empty rectangle when
			// no title shape exists.
			var titleShape = _chartObject.PaintMeasuringChart(false).TitleShape;
			if (titleShape == null)
				return GrapeCity.Drawing.Rectangle.Empty;
			return titleShape.GetAbsoluteRect();
		}

		/// <summary>
		/// タイトルを図表の一部として含めるかどうかを取得または設定する。
		/// </summary>
		public bool IncludeInLayout { get { return !_chartObject.Title.Overlay; } set { _chartObject.Title.Overlay = !value; NotifyUI(); } }

		/// <summary>
		/// タイトルの位置を取得または設定する。
		/// </summary>
		public ChartElementPosition Position
		{
			get
			{
				// A null Layout means automatic placement; any layout at all counts as Custom.
				return _chartObject.Title.Layout == null ? ChartElementPosition.Automatic : ChartElementPosition.Custom;
			}
			set
			{
				if (value == ChartElementPosition.Custom)
				{
					// Freezes the current position as fractions of the chart size. For example,
					// left 50 in a 500-wide chart gives _x 0.1. If no title shape exists, no
					// layout is set but the repaint still runs.
					if (this.Layout == null)
					{
						GrapeCity.Spreadsheet.Charts.Drawing.ChartElementShape titleShape = _chartObject.PaintMeasuringChart(false).TitleShape;
						if (titleShape != null)
						{
							GrapeCity.Drawing.Rectangle rect = titleShape.GetAbsoluteRect();
							_chartObject.Title.Layout = new ManualLayout
							{
								_x = rect.Left / _chartObject.Size.Width,
								_y = rect.Top / _chartObject.Size.Height,
								_w = rect.Width / _chartObject.Size.Width,
								_h = rect.Height / _chartObject.Size.Height,
								_xMode = LayoutMode.Edge,
								_yMode = LayoutMode.Edge,
								_wMode = LayoutMode.Factor,
								_hMode = LayoutMode.Factor,
							};
						}
					}
					else
					{
						// no change
						return;
					}
				}
				else
				{
					// Switching back to automatic discards the manual layout; nothing happens if
					// none exists.
					if (_chartObject.Title.Layout == null)
					{
						// no change
						return;
					}
					_chartObject.Title.Layout = null;
				}

				NotifyUI();
			}
		}

		/// <summary>
		/// タイトルの表示テキストを取得または設定する。
		/// </summary>
		public string Text { get { return _chartObject.Title.GetDisplayText(_chartObject.Worksheet.Workbook, _chartObject); } set { _chartObject.Title.SetText(value, _chartObject); NotifyUI(); } }

		/// <summary>
		/// タイトルのテキスト ドキュメントを取得または設定する。
		/// </summary>
		public GrapeCity.Drawing.TextDocument TextDocument { get { return _chartObject.Title.TextDocument; } set { _chartObject.Title.TextDocument = value; } }

		/// <summary>
		/// The title's shape cannot be changed, and ChangeShapeType does nothing.
		/// </summary>
		public bool CanChangeShapeType => false;

		void IChartFormatOwner.ChangeShapeType(GrapeCity.Spreadsheet.Drawing.AutoShapeType type)
		{
			
		}

		/// <summary>
		/// テキストを設定する。
		/// </summary>
		/// <param name="text"></param>
		/// <param name="chartObject"></param>
		public void SetText(string text, ChartObject chartObject)
		{
			// Writes straight into the text document, ignoring chartObject and without repainting,
			// unlike the Text setter.
			this.TextDocument.Text = text;
		}

		/// <summary>
		/// タイトルを削除する。
		/// </summary>
		public void Delete()
		{
			// Removal goes through the chart object, followed by a repaint.
			_chartObject.DeleteTitle();
			NotifyUI();
		}

		/// <summary>
		/// タイトルの自動生成テキストを取得する。
		/// </summary>
		/// <param name="chartObject">対象図表</param>
		/// <returns>自動生成テキスト</returns>
		public GrapeCity.Drawing.TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			// Delegates to the given chart object's title rather than to _chartObject.
			return chartObject.Title.GetAutoTextDocument(chartObject);
		}

		/// <summary>
		/// データ変更によるTextDocumentの更新イベント通知先
		/// </summary>
		public void OnUpdatedText()
		{
		}
	}
}

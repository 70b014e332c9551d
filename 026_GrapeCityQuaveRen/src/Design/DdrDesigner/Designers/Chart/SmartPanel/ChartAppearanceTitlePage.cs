/*
 * Edits the chart title's caption and font. The caption editor works through a private wrapper
 * that exposes the title's Caption as a property of an IComponent. The wrapper writes changes to
 * the real title and reports them through the owning chart's component change service. The font
 * editor works on the title style.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using StyleFontEditor = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.StyleFontEditor;
	internal class ChartAppearanceTitlePage : ChartPageBase
	{
		private TypedValueEditor _typedValueChartTitle;
		private StyleFontEditor _styleFontEditor;
		private ChildPanelHeadingLabel _headingLabel;

		public ChartAppearanceTitlePage(ChartDesigner chartDesigner):base(chartDesigner, "Title_Panel")
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			var styleDesigner = new StyleDesigner(this.Chart.Title.Style, this.Chart) { Site = this.Chart.Site };
			this._typedValueChartTitle = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, ChartHomeSmartPanel.ChartTitleLabel,
				new TitleWrapper(this.Chart, this.Chart.Title), "Caption");
			this._styleFontEditor = new StyleFontEditor(ServiceProvider, styleDesigner, this.Chart);
			this._headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();
				this._headingLabel.Text = ChartAppearanceSmartPanel.AppearanceTitleTitle;
				this.Controls.Add(this._headingLabel);
				this.Controls.Add(this._typedValueChartTitle);
				this.Controls.Add(this._styleFontEditor);
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ChartAppearanceSPTitleContext;
			}
		}

		/// <summary>
		/// Acts as the component that TypedValueEditor edits under the property name "Caption"; its
		/// site is the owner's site.
		/// </summary>
		private sealed class TitleWrapper : IComponent
		{

			private readonly Title _realTitle;

			private readonly ReportItem _owner;

			public TitleWrapper(ReportItem owner, Title title)
			{
				_owner = owner;
				_realTitle = title;
			}

			[TypeConverter(typeof(StringExpressionInfoConverter))]
			[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Caption
			{
				get
				{
					return this._realTitle.Caption;
				}
				set
				{
					// Equal values are skipped, so setting the same caption raises no change
					// notification.
					if (this._realTitle.Caption != value)
					{
						this._realTitle.Caption = value;
						this.RaiseComponentChanged();
					}
				}
			}

			private void RaiseComponentChanged()
			{
				if (_owner != null && _owner.Site != null)
				{
					var componentChangeService = _owner.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService))
						as System.ComponentModel.Design.IComponentChangeService;
					if (componentChangeService == null)
					{
						return;
					}

					// The owner, not the title, is reported as changed, with no member and no old
					// or new values. Without a site or a change service the notification is
					// silently dropped.
					componentChangeService.OnComponentChanged(_owner, null, null, null);
				}
			}

			#region IComponent Members

			public ISite Site
			{
				get
				{
					return this._owner.Site;
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			#endregion

			private void OnDisposed()
			{
				if (this.Disposed != null)
				{
					this.Disposed(this, EventArgs.Empty);
				}
			}


			#region IDisposable Members

			public event EventHandler Disposed;

			/// <summary>
			/// Disposing only raises Disposed; the title and the owner are left as they are.
			/// </summary>
			public void Dispose()
			{
				this.OnDisposed();
			}

			#endregion
		}
	}
}

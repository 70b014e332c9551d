using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class IconSetPanel : DataVisualizerBasePanel
	{
		private TypedValueEditor _iconSet;
		private TypedValueEditor _iconSetValue1;
		private TypedValueEditor _iconSetValue2;
		private TypedValueEditor _iconSetValue3;
		private TypedValueEditor _iconSetValue4;
		private TypedValueEditor _iconSetValue5;
		private PictureBox _pbIcon2;
		private PictureBox _pbIcon3;
		private PictureBox _pbIcon4;
		private PictureBox _pbIcon5;
		private PictureBox _pbIcon1;

		public IconSetPanel(IServiceProvider provider, IExpressionEvaluatorService expressionEvaluator) : base(provider, expressionEvaluator)
		{
			InitializeComponent();
			UpdateIconSetImages();
		}

		public override string GetExpression()
		{
			var iconSet = _iconSet.ValueAsExpression.Expression;
			if (string.IsNullOrEmpty(iconSet))
			{
				return string.Empty;
			}
			return string.Format(CultureInfo.InvariantCulture, "=IconSet({0},{1},{2},{3},{4},{5})",
				ConvertToExpression(iconSet),
				ConvertToExpression((string) _iconSetValue1.ValueAsExpression),
				ConvertToExpression((string) _iconSetValue2.ValueAsExpression),
				ConvertToExpression((string) _iconSetValue3.ValueAsExpression),
				ConvertToExpression((string) _iconSetValue4.ValueAsExpression),
				ConvertToExpression((string) _iconSetValue5.ValueAsExpression)
			);
		}

		public override void SetExpression(ExpressionInfo[] arguments, string functionName)
		{
			_iconSet.Value = _iconSet.ConvertFromSafely(arguments[0].IsConstant ? arguments[0].EvalConst() : arguments[0], out _);
			_iconSetValue1.Value = _iconSetValue1.ConvertFromSafely(arguments[1], out _);
			_iconSetValue2.Value = _iconSetValue2.ConvertFromSafely(arguments[2], out _);
			_iconSetValue3.Value = _iconSetValue3.ConvertFromSafely(arguments[3], out _);
			_iconSetValue4.Value = _iconSetValue4.ConvertFromSafely(arguments[4], out _);
			_iconSetValue5.Value = _iconSetValue5.ConvertFromSafely(arguments[5], out _);
			UpdateIconSetImages();
		}

		private void cbIconSet_SelectionChangeCommitted(object sender, EventArgs e)
		{
			UpdateIconSetImages();
		}

		private void UpdateIconSetImages()
		{
			_pbIcon1.Image = GetImage(0);
			_pbIcon2.Image = GetImage(1);
			_pbIcon3.Image = GetImage(2);
			_pbIcon4.Image = GetImage(3);
			_pbIcon5.Image = GetImage(4);
		}

		private Image GetImage(int index)
		{
			var expressionInfo = string.Format(CultureInfo.InvariantCulture, "=IconSet(\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\")",
				_iconSet.ValueAsExpression, index == 0, index == 1, index == 2, index == 3, index == 4);
			var result = _expressionEvaluator.Evaluate(ExpressionInfo.FromString(expressionInfo));
			if (result == null)
			{
				return null;
			}
			if (result is byte[])
			{
				return Image.FromStream(new MemoryStream((byte[])result));
			}
			if (result is Stream)
			{
				return Image.FromStream(result as Stream);
			}
			if (result is DataVisualizerInfo)
			{
				return Image.FromStream(DataVisualizerInfoExtensions.GetImage((DataVisualizerInfo)result,
					_pbIcon1.Width, _pbIcon1.Height, 96f, 96f).Stream);
			}
			return null;
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DataVisualizerForm));
			_pbIcon2 = new PictureBox();
			_pbIcon3 = new PictureBox();
			_pbIcon4 = new PictureBox();
			_pbIcon5 = new PictureBox();
			_pbIcon1 = new PictureBox();
			var iconSetWrapper = new IconSetWrapper();
			_iconSet = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetLabel, iconSetWrapper, "IconSet");
			_iconSetValue1 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetValue1Label, iconSetWrapper, "Value1");
			_iconSetValue2 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetValue2Label, iconSetWrapper, "Value2");
			_iconSetValue3 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetValue3Label, iconSetWrapper, "Value3");
			_iconSetValue4 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetValue4Label, iconSetWrapper, "Value4");
			_iconSetValue5 = new TypedValueEditor(_serviceProvider, LayoutStyle.LabelAbove, CommonResources.DataVisualizerFormIconSetValue5Label, iconSetWrapper, "Value5");
			SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_pbIcon2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon1)).BeginInit();
			// 
			// tlpIconSet
			// 
			resources.ApplyResources(this, "tlpIconSet");
			Name = "tlpIconSet";
			// 
			// panel controls
			// 
			Controls.Add(_iconSet, 0, 0);
			Controls.Add(_pbIcon1, 0, 1);
			Controls.Add(_iconSetValue1, 1, 1);
			Controls.Add(_pbIcon2, 0, 2);
			Controls.Add(_iconSetValue2, 1, 2);
			Controls.Add(_pbIcon3, 0, 3);
			Controls.Add(_iconSetValue3, 1, 3);
			Controls.Add(_pbIcon4, 0, 4);
			Controls.Add(_iconSetValue4, 1, 4);
			Controls.Add(_pbIcon5, 0, 5);
			Controls.Add(_iconSetValue5, 1, 5);
			SetColumnSpan(_iconSet, 2);
			// 
			// _pbIcon2
			// 
			_pbIcon2.BackColor = Color.Transparent;
			resources.ApplyResources(_pbIcon2, "pbIcon2");
			_pbIcon2.Name = "_pbIcon2";
			_pbIcon2.TabStop = false;
			// 
			// _pbIcon3
			// 
			_pbIcon3.BackColor = Color.Transparent;
			resources.ApplyResources(_pbIcon3, "pbIcon3");
			_pbIcon3.Name = "_pbIcon3";
			_pbIcon3.TabStop = false;
			// 
			// _pbIcon4
			// 
			_pbIcon4.BackColor = Color.Transparent;
			resources.ApplyResources(_pbIcon4, "pbIcon4");
			_pbIcon4.Name = "_pbIcon4";
			_pbIcon4.TabStop = false;
			// 
			// _pbIcon5
			// 
			_pbIcon5.BackColor = Color.Transparent;
			resources.ApplyResources(_pbIcon5, "pbIcon5");
			_pbIcon5.Name = "_pbIcon5";
			_pbIcon5.TabStop = false;
			// 
			// _pbIcon1
			// 
			_pbIcon1.BackColor = Color.Transparent;
			resources.ApplyResources(_pbIcon1, "pbIcon1");
			_pbIcon1.Name = "_pbIcon1";
			_pbIcon1.TabStop = false;
			//
			// _iconSet
			//
			_iconSet.Indentions = 0;
			resources.ApplyResources(_iconSet, "_iconSet");
			_iconSet.Name = "_iconSet";
			_iconSet.ValueChanged += cbIconSet_SelectionChangeCommitted;
			//
			// _iconSetValue1
			// 
			_iconSetValue1.Indentions = 0;
			resources.ApplyResources(_iconSetValue1, "_iconSetValue1");
			_iconSetValue1.Name = "_iconSetValue1";
			//
			// _iconSetValue2
			// 
			_iconSetValue2.Indentions = 0;
			resources.ApplyResources(_iconSetValue2, "_iconSetValue2");
			_iconSetValue2.Name = "_iconSetValue2";
			//
			// _iconSetValue3
			// 
			_iconSetValue3.Indentions = 0;
			resources.ApplyResources(_iconSetValue3, "_iconSetValue3");
			_iconSetValue3.Name = "_iconSetValue3";
			//
			// _iconSetValue4
			// 
			_iconSetValue4.Indentions = 0;
			resources.ApplyResources(_iconSetValue4, "_iconSetValue4");
			_iconSetValue4.Name = "_iconSetValue4";
			//
			// _iconSetValue5
			// 
			_iconSetValue5.Indentions = 0;
			resources.ApplyResources(_iconSetValue5, "_iconSetValue5");
			_iconSetValue5.Name = "_iconSetValue5";
			ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_pbIcon2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_pbIcon1)).EndInit();
		}
	}
}

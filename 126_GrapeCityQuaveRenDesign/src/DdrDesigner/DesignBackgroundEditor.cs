/*
 * Provides a panel with a heading label and one boolean editor for `DesignTimeBackground`, which
 * stores its value as a custom property on the report being designed. `DoLayout` places the label,
 * then the editor below it, and caches the resulting size. `OnLayout` clears that cache so the
 * next pass recomputes it, and `GetDesiredSize` reuses the same method.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Controls;
using Res = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
	internal sealed class DesignBackgroundEditor : ReportPageBase, ILayoutElement
	{
		static DesignBackgroundEditor()
		{
			// Runs once before any instance, so `Res` strings read in `InitializeComponent` come
			// from the injected embedded resources.
			Tools.EmbeddedResourceManager.InjectTo(typeof(Res));
		}

		private ControlGroupHeadingLabel _editorLabel;
		private TypedValueEditor _displaySettingsEditor;
		private bool _isInitialized;

		private Size _cachedLayoutSize = Size.Empty;

		public DesignBackgroundEditor(ReportDesigner reportDesigner ) : base( reportDesigner, true )
		{
			InitializeComponent();
		}

		/// <summary>
		/// `_isInitialized` stays false while controls are added, so any layout pass triggered
		/// meanwhile leaves the cache empty.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			_editorLabel = new ControlGroupHeadingLabel( ServiceProvider );
			_displaySettingsEditor = new TypedValueEditor( ServiceProvider, LayoutStyle.NoLabel, Res.DesignTimeBackgroundRendering, this, nameof( DesignTimeBackground ) );
			using ( SuspendLayoutTransaction.Create( this ) )
			{
				_editorLabel.Text = Res.BackgroundDesignSection;
				_displaySettingsEditor.Indentions = 1;
				Controls.Add( _editorLabel );
				Controls.Add( _displaySettingsEditor );
			}
			_isInitialized = true;
		}

		protected override void OnLayout( LayoutEventArgs levent )
		{
			// Clearing the cache first makes the `DoLayout` call below recompute, and later
			// `GetDesiredSize` calls reuse that result.
			_cachedLayoutSize = Size.Empty;
			base.OnLayout( levent );
			DoLayout();
		}

		private Size DoLayout()
		{
			// Returns `Size.Empty` before initialization; otherwise bounds are only recomputed
			// when the cache is empty.
			if( _cachedLayoutSize.IsEmpty && _isInitialized )
			{
				using ( new SuspendLayoutTransaction( this, true ) )
				{
					var indention = LayoutUtils.GetIndention( ControlRendering, _editorLabel );
					var clientSize = ClientSize;
					var w = clientSize.Width - indention;
					var t = 0;
					// Height is left out of `BoundsSpecified`, so the label keeps its own height
					// and `Bottom` reflects it.
					_editorLabel.SetBounds( indention, t, w, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
					var gap = LayoutUtils.GetGap( ControlRendering, _editorLabel, _displaySettingsEditor );
					t = _editorLabel.Bottom + gap;
					indention = LayoutUtils.GetIndention( ControlRendering, _displaySettingsEditor );
					_displaySettingsEditor.SetBounds( indention, t, Width - indention, _displaySettingsEditor.Height, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
					// The desired height ends at the editor's bottom edge, for example label
					// bottom 20, gap 4 and editor height 24 give 48.
					_cachedLayoutSize = new Size( Width, _displaySettingsEditor.Bottom );
				}
			}
			return _cachedLayoutSize;
		}

		[Browsable( false )]
		public bool DesignTimeBackground
		{
			get
			{
				if( ReportDesigner.Component is Report report )
				{
					var pd = report.CustomProperties[ "report:DesignTimeBackgroundRendering" ];
					if( pd == null )
						return false;
					// A missing or unparseable value reads as false.
					if( bool.TryParse( pd.Value.ToString(), out var value ) )
						return value;
				}
				return false;
			}
			set
			{
				if( ReportDesigner.Component is Report report )
				{
					var pd = report.CustomProperties[ "report:DesignTimeBackgroundRendering" ];
					// False is stored by removing the custom property rather than saving the text
					// "False".
					if( value != false )
					{
						if (pd == null)
						{
							pd = new CustomPropertyDefinition("report:DesignTimeBackgroundRendering", GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(value.ToString()));
							report.CustomProperties.Add(pd);
						}
						else
						{
							pd.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString(value.ToString());
						}
					}
					else
					{
						if( pd != null )
							report.CustomProperties.Remove( pd );
					}
					// When the designer has a shadow property for `CustomProperties`, the updated
					// collection is also assigned through it.
					var shadow = ReportDesigner.ShadowProperties[nameof(Report.CustomProperties)];
					if( shadow != null )
					{
						shadow.SetValue( report, report.CustomProperties );
					}
				}
			}
		}

		Size ILayoutElement.GetDesiredSize( Size availableSize )
		{
			return DoLayout();
		}
	}

}

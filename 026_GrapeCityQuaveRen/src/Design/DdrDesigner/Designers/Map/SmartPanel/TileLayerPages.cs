/*
 * Builds the general smart-panel page for a map tile layer, with editors for layer name, source
 * and provider. Editors for secure connection and tile type appear only when the designer's
 * GetProperties currently exposes those properties. When the provider value changes, both optional
 * editors are removed by control name and added again if their property is still exposed. This way
 * the page re-checks the designer's property set after every provider change.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
	static class TileLayerPages
	{
		public class GeneralPage : ItemBasePage<TileLayerDesigner>
		{
			/// <summary>
			/// Needed by the visibility checks and the provider-change handler, which run outside
			/// InitializeControls.
			/// </summary>
			private TileLayerDesigner _designer;
			/// <summary>
			/// These names are given to the optional editors so RemoveByKey can find them; an
			/// editor added without its name would never be removed.
			/// </summary>
			private const string TileSoureEditorKey = "TileSoureEditorKey";
			private const string UseSecureConnectionEditorKey = "UseSecureConnectionEditorKey";

			public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel") { }

			protected override void InitializeControls(Control.ControlCollection controls, TileLayerDesigner designer)
			{
				_designer = designer;

				AddEditor(Resources.TileLayerGeneralLayerNameLabel, designer, designer.LayerNameProperty.Name);
				AddEditor(Resources.TileLayerGeneralSourceLabel, designer, designer.SourceProperty.Name);
				// The optional editors are added after the provider editor and re-added at the end
				// of the page after each provider change.
				AddProviderEditor();
				AddUseSecureConnectionEditorIfNecessary();
				AddTileSoureEditorIfNecessary();
			}

			public void AddUseSecureConnectionEditorIfNecessary()
			{
				if (IsUseSecureConnectionEditorVisible)
				{
					TypedValueEditor UseSecureConnectionEditor = CreateEditor(Resources.TileLayerGeneralUseSecureConnectionLabel, _designer, _designer.UseSecureConnectionProperty.Name);
					UseSecureConnectionEditor.Name = UseSecureConnectionEditorKey;
					Controls.Add(UseSecureConnectionEditor);
				}
			}

			public bool IsUseSecureConnectionEditorVisible
			{
				get
				{
					// Presence is decided by the designer's current property descriptors, matched
					// by name, not by whether the property object itself exists on the designer.
					return (from PropertyDescriptor p in _designer.GetProperties()
							where p.Name == _designer.UseSecureConnectionProperty.Name
							select p)
							.Any();
				}
			}

			public void AddTileSoureEditorIfNecessary()
			{
				if (IsTileSoureEditorVisible)
				{
					TypedValueEditor TileSourceEditor = CreateEditor(Resources.TileLayerGeneralTypeLabel, _designer, _designer.TypeProperty.Name);
					TileSourceEditor.Name = TileSoureEditorKey;
					Controls.Add(TileSourceEditor);
				}
			}

			public bool IsTileSoureEditorVisible
			{
				get
				{
					return (from PropertyDescriptor p in _designer.GetProperties()
							where p.Name == _designer.TypeProperty.Name
							select p)
							.Any();
				}
			}

			public void AddProviderEditor()
			{
				var providerEditor = CreateEditor(Resources.TileLayerGeneralProviderLabel, _designer, _designer.ProviderProperty.Name);
				providerEditor.ValueChanged += new EventHandler(editor_ValueChanged);
				Controls.Add(providerEditor);
			}

			private void editor_ValueChanged(object sender, EventArgs e)
			{
				// Each removal is followed by a conditional re-add, so there is never more than
				// one of each editor. RemoveByKey does nothing when no control has that name.
				Controls.RemoveByKey(UseSecureConnectionEditorKey);
				AddUseSecureConnectionEditorIfNecessary();
				Controls.RemoveByKey(TileSoureEditorKey);
				AddTileSoureEditorIfNecessary();
			}
		}
	}
}

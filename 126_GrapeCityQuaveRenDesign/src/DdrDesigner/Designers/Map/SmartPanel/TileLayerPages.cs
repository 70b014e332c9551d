/*
 * Builds the General page of a tile layer's smart panel. It shows editors for layer name, source
 * and provider, and shows the secure-connection and tile-source editors only when the designer's
 * current property set includes those properties. InitializeControls must run first, because it
 * stores the designer that every later step reads. When the provider changes, the two optional
 * editors are removed by name and re-added if the designer still exposes them, so they follow the
 * provider choice.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using R = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
    internal static class TileLayerPages
    {
        public class GeneralPage : ItemBasePage<TileLayerDesigner>
        {
            private TileLayerDesigner _designer;
            private const string TileSoureEditorKey = "TileSoureEditorKey";
            private const string UseSecureConnectionEditorKey = "UseSecureConnectionEditorKey";

            public GeneralPage(IServiceProvider serviceProvider)
                : base(serviceProvider, "General_Panel")
            {
            }

            protected override void InitializeControls(ControlCollection controls, TileLayerDesigner designer)
            {
                // Stored before the calls below, because those helpers read _designer rather than
                // the parameter.
                _designer = designer;

                AddEditor(R.TileLayerGeneralLayerNameLabel, designer, designer.LayerNameProperty.Name);
                AddEditor(R.TileLayerGeneralSourceLabel, designer, designer.SourceProperty.Name);
                AddProviderEditor();
                AddUseSecureConnectionEditorIfNecessary();
                AddTileSoureEditorIfNecessary();
            }

            public void AddUseSecureConnectionEditorIfNecessary()
            {
                if (IsUseSecureConnectionEditorVisible)
                {
                    var useSecureConnectionEditor = CreateEditor(R.TileLayerGeneralUseSecureConnectionLabel, _designer, _designer.UseSecureConnectionProperty.Name);
                    // This name is the key that editor_ValueChanged removes by; without it, a
                    // stale editor would stay after the provider changes.
                    useSecureConnectionEditor.Name = UseSecureConnectionEditorKey;
                    Controls.Add(useSecureConnectionEditor);
                }
            }

            /// <summary>
            /// True only when the designer's property collection has a descriptor with this
            /// property's name. It is read again on each call, so it reflects the current provider.
            /// </summary>
            public bool IsUseSecureConnectionEditorVisible => _designer.GetProperties().Cast<PropertyDescriptor>().Any(p => p.Name == _designer.UseSecureConnectionProperty.Name);

            public void AddTileSoureEditorIfNecessary()
            {
                if (IsTileSoureEditorVisible)
                {
                    var tileSoureEditor = CreateEditor(R.TileLayerGeneralTypeLabel, _designer, _designer.TypeProperty.Name);
                    tileSoureEditor.Name = TileSoureEditorKey;
                    Controls.Add(tileSoureEditor);
                }
            }

            public bool IsTileSoureEditorVisible => _designer.GetProperties().Cast<PropertyDescriptor>().Any(p => p.Name == _designer.TypeProperty.Name);

            public void AddProviderEditor()
            {
                var providerEditor = CreateEditor(R.TileLayerGeneralProviderLabel, _designer, _designer.ProviderProperty.Name);
                // Only the provider editor is hooked, because the visibility of the two optional
                // editors depends on it.
                providerEditor.ValueChanged += editor_ValueChanged;
                Controls.Add(providerEditor);
            }

            private void editor_ValueChanged(object sender, EventArgs e)
            {
                // RemoveByKey does nothing when no control has the key, so this works whether or
                // not the editor was shown. The editors are re-added at the end in the same order
                // as at initialization.
                Controls.RemoveByKey(UseSecureConnectionEditorKey);
                AddUseSecureConnectionEditorIfNecessary();

                Controls.RemoveByKey(TileSoureEditorKey);
                AddTileSoureEditorIfNecessary();
            }
        }
    }
}

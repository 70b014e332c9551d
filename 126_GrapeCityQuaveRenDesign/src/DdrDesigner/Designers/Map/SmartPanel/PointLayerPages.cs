/*
 * Builds the smart-panel pages for a map point layer: a general page for the marker template, a
 * general page for a marker rule, and a private editor for a rule's list of markers. The template
 * page and the collection editor both show marker image editors only when the current marker has
 * an Image, and they update that set when the marker style changes. The template page keeps its
 * designer in a field and listens to IComponentChangeService, subscribing in InitializeControls
 * and unsubscribing in Dispose. Until an item is selected, the collection editor binds its editors
 * to stub designers over new, empty model objects.
 */
using System;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using Actions = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

                  
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	static class PointLayerPages
	{
		#region GeneralPage

		public class GeneralPage : ItemBasePage<MarkerTemplateDesigner>
		{
			#region Fields

			/// <summary>
			/// Kept so that OnComponentChanged, which receives only the event arguments, can reach
			/// the marker and rebuild the editors.
			/// </summary>
			private MarkerTemplateDesigner _designer;
			/// <summary>
			/// Controls added for the marker image, recorded so that a later refresh can take them
			/// off the page again.
			/// </summary>
			private readonly List<Control> _editors = new List<Control>();

			#endregion

			public GeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			#region Implementation ItemBasePage

			protected override void InitializeControls(Control.ControlCollection controls, MarkerTemplateDesigner designer)
			{
				_designer = designer;
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
				// AddEditor and AddTable place their control on the page and return it, which is
				// why their results can later be removed from Controls.
				var locationEditor = AddEditor(Actions.PointLayerGeneralLabelText, designer, designer.LabelProperty.Name);
				var labelPlacementEditor = AddEditor(Actions.PointLayerGeneralLabelPlacement, designer, designer.LabelPlacementProperty.Name);
				AddTable(new[,]
				{
					{
						CreateEditor(Actions.PointLayerGeneralOffsetX, designer, designer.OffsetXProperty.Name),
						CreateEditor(Actions.PointLayerGeneralOffsetY, designer, designer.OffsetYProperty.Name)
					}
				});
				AddEditor(Actions.PointLayerGeneralSize, designer, designer.SizeProperty.Name);
				// Bound to the Marker object rather than the template designer; a change to this
				// MarkerStyle value is the event OnComponentChanged reacts to.
				AddEditor(Actions.LayerMarkerTypeLabel, designer.Marker, designer.Marker.MarkerStyleProperty.Name);
				// Run once here so that the image editors match the marker's current state before
				// any change event arrives.
				UpdateLiveEditors(designer);
				// If the service is not available, no handler is attached and the image editors
				// stay as they were first built.
				if (ServiceProvider.GetService(typeof(IComponentChangeService)) is IComponentChangeService service)
				{
					service.ComponentChanged += OnComponentChanged;
				}
#pragma warning restore SecurityIntelliSenseCS
			}

			#endregion //Implementation ItemBasePage

			/// <summary>
			/// Detaches the handler from the same service before base disposal, so the service no
			/// longer calls into a disposed page.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (ServiceProvider.GetService(typeof(IComponentChangeService)) is IComponentChangeService service)
				{
					service.ComponentChanged -= OnComponentChanged;
				}
				base.Dispose(disposing);
			}

			private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
			{
				var component = e.Component;
				var marker = _designer.Marker;
				// Only a change to the MarkerStyle member of this template's marker triggers a
				// refresh; changes to other members or other components are ignored.
				if (component == marker && e.Member.Equals(_designer.Marker.MarkerStyleProperty))
				{
					UpdateLiveEditors(_designer);
				}
			}

			private void UpdateLiveEditors(MarkerTemplateDesigner designer)
			{

				// The earlier image editors leave the page before any new ones are added, so a
				// marker without an image ends up with no image editors shown.
				foreach (Control editor in _editors)
				{
					Controls.Remove(editor);
				}

				var markerImage = designer.Marker.Image;
				// Example: the style is switched to one where Marker.Image is null, so the old
				// editors are removed and nothing is added.
				if (markerImage != null)
				{
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
					_editors.Add(AddEditor(Actions.PointLayerGeneralImageSource, markerImage, markerImage.SourceProperty.Name));
					_editors.Add(AddEditor(Actions.PointLayerGeneralImageValue, markerImage, markerImage.ValueProperty.Name));
					_editors.Add(AddEditor(Actions.PointLayerGeneralMimeType, markerImage, markerImage.MimeTypeProperty.Name));
					// Transparent colour and resize mode share one two-column row beneath the
					// source, value and MIME type editors.
					_editors.Add(AddTable(new[,]
					{
						{
							CreateEditor(Actions.PointLayerGeneralTransparent, markerImage, markerImage.TransparentColorProperty.Name),
							CreateEditor(Actions.PointLayerGeneralAutofit, markerImage, markerImage.ResizeModeProperty.Name)
						}
					}));
#pragma warning restore SecurityIntelliSenseCS
				}
			}
		}
		#endregion

		#region Markers Template General Page

		public class MarkerRuleGeneralPage : ItemBasePage<MarkerRuleDesigner>
		{
			#region Ctor

			public MarkerRuleGeneralPage(IServiceProvider serviceProvider)
				: base(serviceProvider, "General_Panel")
			{
			}

			#endregion //Ctor
			/// <summary>
			/// Adds the data field editor, then a blank label 8 pixels high as a spacer, then the
			/// editor for the rule's marker collection.
			/// </summary>
			protected override void InitializeControls(Control.ControlCollection controls, MarkerRuleDesigner designer)
			{
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
				var markerDataEditor = AddEditor(Actions.MarkerRuleDataFieldLabel, designer, designer.DataValueProperty.Name);
				Controls.Add(new LabelEx(ServiceProvider){Height = 8,Text = ""});

				controls.Add(new MarkersCollectionEditor(ServiceProvider, designer.Markers));
#pragma warning restore SecurityIntelliSenseCS
			}

		}
		#endregion

		#region MarkersTemplatesCollectionEditor

		/// <summary>
		/// Lists a rule's markers by style name and edits the selected one through a marker type
		/// editor and a block of image editors.
		/// </summary>
		private class MarkersCollectionEditor : CollectionEditor<MapMarker, MarkerDesigner>
		{
			#region Fields

			/// <summary>
			/// Designer over a blank MapMarker; the type editor is bound to it whenever nothing is
			/// selected.
			/// </summary>
			private MarkerDesigner _stubDesigner;
			private TypedValueEditor _markerTypeEditor;
			/// <summary>
			/// The image value editor and the grid of the other four image editors, shown only when
			/// the selected marker has an image.
			/// </summary>
			private readonly List<Control> _imageEditors = new List<Control>();


			#endregion

			#region Ctor

			public MarkersCollectionEditor(IServiceProvider serviceProvider, DesignCollection<MapMarker, MarkerDesigner> collection)
				: base(serviceProvider, collection)
			{
				Initialize();
			}

			#endregion

			#region Overrides

			protected override IEnumerable<Control> CreateItemEditors()
			{
				// The editors start out bound to throwaway designers over new MapMarker and
				// MapMarkerImage objects, so each has a property to show before any item is
				// selected.
				_stubDesigner = new MarkerDesigner(new MapMarker());
#pragma warning disable SecurityIntelliSenseCS // MS Security rules violation
				_markerTypeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.LayerMarkerTypeLabel,
					_stubDesigner, _stubDesigner.MarkerStyleProperty.Name);
				// A change of marker type reruns the image check against the currently selected
				// item.
				_markerTypeEditor.ValueChanged += (sender, args) => UpdateLiveEditors(SelectedItem);
				// Because this is an iterator, the fields are set only as the caller enumerates
				// the sequence.
				yield return _markerTypeEditor;

				var imageDesigner = new MapMarkerImageDesigner(new MapMarkerImage());
				var imageValueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.PointLayerGeneralImageValue,
					imageDesigner, imageDesigner.ValueProperty.Name)
					;
				var imageSourceEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.PointLayerGeneralImageSource,
						imageDesigner, imageDesigner.SourceProperty.Name)
					;
				var imageMimeTypeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.PointLayerGeneralMimeType,
						imageDesigner, imageDesigner.MimeTypeProperty.Name)
					;
				var imageTransparentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.PointLayerGeneralTransparent,
						imageDesigner, imageDesigner.TransparentColorProperty.Name)
					;
				var imageAutofitEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Actions.PointLayerGeneralAutofit,
						imageDesigner, imageDesigner.ResizeModeProperty.Name)
					;

				_imageEditors.Add(imageValueEditor);
				_imageEditors.Add(TableLayoutContainer.Create(ServiceProvider, new[,]
				{
					{
						imageSourceEditor, imageMimeTypeEditor
					},
					{
						imageTransparentEditor, imageAutofitEditor
					}
				}));
				foreach (var imageEditor in _imageEditors)
				{
					yield return imageEditor;
				}
#pragma warning restore SecurityIntelliSenseCS
			}
			protected override void OnUpdateItemEditors(MarkerDesigner selectedItem)
			{

				// With no selection, the type editor is rebound to the stub designer and every
				// image editor is hidden; the base update is not called on this path.
				if (selectedItem == null)
				{
					_markerTypeEditor.ComponentProperty =
						ComponentProperty.Create(_stubDesigner, _markerTypeEditor.ComponentProperty.Property.Name);
					foreach (var imageEditor in _imageEditors)
					{
						imageEditor.Visible = false;
					}

					return;
				}

				UpdateLiveEditors(selectedItem);

			}

			/// <summary>
			/// Visibility is set on every image editor first, then the base update runs with
			/// SelectedItem rather than with the designer argument.
			/// </summary>
			private void UpdateLiveEditors(MarkerDesigner designer)
			{
				var hasImage = designer.Image != null;

				foreach (var imageEditor in _imageEditors)
				{
					imageEditor.Visible = hasImage;
				}
				base.OnUpdateItemEditors(SelectedItem);
			}

			protected override ListViewItem ToNestedViewItem(MarkerDesigner itemDesigner)
			{
				// Each list row is labelled with the marker's MapMarkerStyle value converted by
				// ToString.
				return new ListViewItem(itemDesigner.Component.MapMarkerStyle.ToString());
			}

			#endregion
		}
		#endregion

	}
}

/*
 * Builds the smart-panel pages for a map point layer: a general page for a marker template, a page
 * for marker rules, and a collection editor for a rule's markers. The template page edits the
 * label, offsets, size and marker style. Both the general page and the collection editor show the
 * image editors only while the edited marker has an image designer. The general page rebuilds them
 * when the component-change service reports a MarkerStyle change on its marker. The collection
 * editor re-checks them when its marker-type editor raises ValueChanged or the selection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using ListViewItem = System.Windows.Forms.ListViewItem;
using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel
{
	using Resources = GrapeCity.QuaveRen.Design.Resources.MapSmartPanel;
	static class PointLayerPages
	{
		public class GeneralPage : ItemBasePage<MarkerTemplateDesigner>
		{
			/// <summary>
			/// Kept so the component-change handler, which runs long after InitializeControls, can
			/// compare against this template's marker.
			/// </summary>
			private MarkerTemplateDesigner _designer;
			/// <summary>
			/// Controls added for the marker image, tracked so each refresh can take them off the
			/// page before adding a new set.
			/// </summary>
			private readonly List<Control> _editors = new List<Control>();

			public GeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel") { }

			protected override void InitializeControls(Control.ControlCollection controls, MarkerTemplateDesigner designer)
			{
				_designer = designer;

				AddEditor(Resources.PointLayerGeneralLabelText, designer, designer.LabelProperty.Name);
				AddEditor(Resources.PointLayerGeneralLabelPlacement, designer, designer.LabelPlacementProperty.Name);

				// Offset X and Y share a single table row.
				AddTable(new[,]
				{
					{
						CreateEditor(Resources.PointLayerGeneralOffsetX, designer, designer.OffsetXProperty.Name),
						CreateEditor(Resources.PointLayerGeneralOffsetY, designer, designer.OffsetYProperty.Name)
					}
				});

				AddEditor(Resources.PointLayerGeneralSize, designer, designer.SizeProperty.Name);
				AddEditor(Resources.LayerMarkerTypeLabel, designer.Marker, designer.Marker.MarkerStyleProperty.Name);

				// Runs before the subscription below, so the first set of image editors reflects
				// the marker as it is now rather than waiting for a change event.
				UpdateLiveEditors(designer);

				// Subscribing lets the page react to marker-style changes made through any editor
				// that goes through the change service, not only the one on this page.
				var componentChangeService = ServiceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

				if (componentChangeService != null)
				{
					componentChangeService.ComponentChanged += OnComponentChanged;
				}
			}

			protected override void Dispose(bool disposing)
			{
				// The handler is detached before base disposal; otherwise the service would keep a
				// reference to the page and keep calling it after disposal.
				var componentChangeService = ServiceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

				if (componentChangeService != null)
				{
					componentChangeService.ComponentChanged -= OnComponentChanged;
				}

				base.Dispose(disposing);
			}

			private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
			{
				// A rebuild happens only for a change to this template's own marker object,
				// compared by reference, and to its MarkerStyle member; any other component or
				// member is ignored.
				if (ReferenceEquals(e.Component, _designer.Marker) && e.Member.Equals(_designer.Marker.MarkerStyleProperty))
				{
					UpdateLiveEditors(_designer);
				}
			}

			private void UpdateLiveEditors(MarkerTemplateDesigner designer)
			{
				// Old image editors come off the page first so that repeated refreshes don't stack
				// extra sets of image editors.
				foreach (var editor in _editors)
				{
					Controls.Remove(editor);
				}

				var imageDesigner = designer.Marker.Image;

				// When the marker has no image designer, the page ends up with no image editors at
				// all.
				if (imageDesigner != null)
				{
					_editors.Add(AddEditor(Resources.PointLayerGeneralImageSource, imageDesigner, imageDesigner.SourceProperty.Name));
					_editors.Add(AddEditor(Resources.PointLayerGeneralImageValue, imageDesigner, imageDesigner.ValueProperty.Name));
					_editors.Add(AddEditor(Resources.PointLayerGeneralMimeType, imageDesigner, imageDesigner.MimeTypeProperty.Name));

					// Transparent color and resize mode share one row; the table control itself is
					// tracked for removal.
					_editors.Add(AddTable(new[,]
					{
						{
							CreateEditor(Resources.PointLayerGeneralTransparent, imageDesigner, imageDesigner.TransparentColorProperty.Name),
							CreateEditor(Resources.PointLayerGeneralAutofit, imageDesigner, imageDesigner.ResizeModeProperty.Name)
						}
					}));
				}
			}
		}

		/// <summary>
		/// Shows the rule's data-field editor, a blank spacer, then the editor for the rule's list
		/// of markers.
		/// </summary>
		public class MarkerRuleGeneralPage : ItemBasePage<MarkerRuleDesigner>
		{
			public MarkerRuleGeneralPage(IServiceProvider serviceProvider) : base(serviceProvider, "General_Panel") { }

			protected override void InitializeControls(Control.ControlCollection controls, MarkerRuleDesigner designer)
			{
				AddEditor(Resources.MarkerRuleDataFieldLabel, designer, designer.DataValueProperty.Name);
				// An empty label 8 high separates the data-field editor from the markers list.
				Controls.Add(new LabelEx(ServiceProvider, null) { Height = 8, Text = "" });
				controls.Add(new MarkersCollectionEditor(ServiceProvider, designer.Markers));
			}
		}

		/// <summary>
		/// One set of item editors is created once and reused for whichever marker is selected in
		/// the list, with the image editors shown or hidden per marker.
		/// </summary>
		class MarkersCollectionEditor : CollectionEditor<PageReportModel.MapMarker, MarkerDesigner>
		{
			/// <summary>
			/// Designer over a fresh MapMarker that the marker-type editor is bound to when no item
			/// is selected.
			/// </summary>
			private MarkerDesigner _stubDesigner;
			private TypedValueEditor _markerTypeEditor;

			/// <summary>
			/// The image value editor plus the table holding source, MIME type, transparent color
			/// and resize mode; their visibility is always switched together.
			/// </summary>
			private readonly List<Control> _imageEditors = new List<Control>();

			public MarkersCollectionEditor(IServiceProvider serviceProvider, DesignCollection<PageReportModel.MapMarker, MarkerDesigner> collection) : base(serviceProvider, collection)
			{
				Initialize();
			}

			/// <summary>
			/// This is an iterator, so the fields below are assigned only as the base class
			/// enumerates the editors.
			/// </summary>
			protected override IEnumerable<Control> CreateItemEditors()
			{
				_stubDesigner = new MarkerDesigner(new PageReportModel.MapMarker());

				_markerTypeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.LayerMarkerTypeLabel, _stubDesigner, _stubDesigner.MarkerStyleProperty.Name);
				// Changing the marker type re-checks whether the selected marker now has an image
				// designer.
				_markerTypeEditor.ValueChanged += (sender, args) => UpdateLiveEditors(SelectedItem);
				yield return _markerTypeEditor;

				// The image editors are created bound to a designer over a new MapMarkerImage.
				var dummyImageDesigner = new MapMarkerImageDesigner(new PageReportModel.MapMarkerImage());

				var valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.PointLayerGeneralImageValue, dummyImageDesigner, dummyImageDesigner.ValueProperty.Name);
				var sourceEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.PointLayerGeneralImageSource, dummyImageDesigner, dummyImageDesigner.SourceProperty.Name);
				var mimeTypeEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.PointLayerGeneralMimeType, dummyImageDesigner, dummyImageDesigner.MimeTypeProperty.Name);
				var transparentEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.PointLayerGeneralTransparent, dummyImageDesigner, dummyImageDesigner.TransparentColorProperty.Name);
				var autofitEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, Resources.PointLayerGeneralAutofit, dummyImageDesigner, dummyImageDesigner.ResizeModeProperty.Name);

				// Two-by-two table: source beside MIME type, transparent color beside resize mode.
				var imageSourceContainer = TableLayoutContainer.Create(ServiceProvider, new[,]
				{
					{ sourceEditor, mimeTypeEditor },
					{ transparentEditor, autofitEditor },
				});

				_imageEditors.Add(valueEditor);
				_imageEditors.Add(imageSourceContainer);

				foreach (var editor in _imageEditors)
				{
					yield return editor;
				}
			}

			protected override void OnUpdateItemEditors(MarkerDesigner selectedItem)
			{
				// With no selection the marker-type editor is rebound to the designer kept in
				// _stubDesigner and the image editors are hidden; the base update is not called on
				// this path.
				if (selectedItem == null)
				{
					// In case if nothing is selected the label might be empty.
					// It's easier to update it via recreation of the property descriptor.
					_markerTypeEditor.ComponentProperty = ComponentProperty
						.Create(_stubDesigner, _markerTypeEditor.ComponentProperty.Property.Name);

					foreach (var editor in _imageEditors)
					{
						editor.Visible = false;
					}
				}
				else
				{
					UpdateLiveEditors(selectedItem);
				}
			}

			private void UpdateLiveEditors(MarkerDesigner designer)
			{
				// For example, a marker whose Image is null hides both the value editor and the
				// two-by-two table.
				var hasImage = designer.Image != null;

				foreach (var editor in _imageEditors)
				{
					editor.Visible = hasImage;
				}

				// The base update runs after visibility is set and receives SelectedItem, not the
				// designer argument.
				base.OnUpdateItemEditors(SelectedItem);
			}

			protected override ListViewItem ToNestedViewItem(MarkerDesigner itemDesigner)
			{
				// Each list entry is labelled with the marker style's ToString text.
				return new ListViewItem(itemDesigner.Component.MapMarkerStyle.ToString());
			}
		}
	}
}

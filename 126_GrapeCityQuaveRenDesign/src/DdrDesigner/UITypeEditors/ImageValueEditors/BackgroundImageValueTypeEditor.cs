/*
 * Edits the background image of a style. The chosen image source, value, MIME type and repeat mode
 * are packed into a new BackgroundImageDesigner. That designer is either returned as the edited
 * value or written into the style of the owning report item's designer. Helper methods decide
 * whether the image data visualizer is shown, based on the property's ImageVisualizerAttribute.
 * They also decide whether the source is External, reading it through the source property's
 * converter when it has one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.StyleDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Design;
using GrapeCity.Enterprise.Data.Expressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors
{
	internal sealed class BackgroundImageValueTypeEditor : ImageValueTypeEditorBase
	{		
		protected override bool IsDefaultValue(object value)
		{
			// A value counts as default when the expression is the inherited value.
			return (value as ExpressionInfo).IsInheritedValue();
		}

		protected override object SetImageValues(ITypeDescriptorContext context, IServiceProvider provider, ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
		{
			var designerHost = context.GetService<IDesignerHost>();
			var backgroundImage = new BackgroundImageDesigner(source, value, mimeType, backgroundRepeat);
			// Whether the provider offers a GridItem service decides whether the new designer is
			// returned as the value or written into the item's designer.
			var isSelectionTrackerEditor = provider.GetService(typeof(GridItem)) != null;

			if (context.Instance is BackgroundImageDesigner)
			{
				if (isSelectionTrackerEditor)
				{
					return backgroundImage;
				}

				var item = context.FindReportItem();
				// Only text items, shapes and containers get the background set through their
				// ReportItemDesigner. In every other case null is returned.
				if (item is TextItem || item is Shape || item is Container)
				{
					var designer = designerHost != null ? designerHost.GetDesigner(item) as ReportItemDesigner : null;
					if (designer != null)
					{
						designer.StyleDesigner.BackgroundImage = backgroundImage;
					}
					return null;
				}
			}
			return null;
		}

		protected override bool NeedImageDataVisualizer(ITypeDescriptorContext context, IServiceProvider serviceProvider)
		{
			var attribute = context.PropertyDescriptor.Attributes[typeof(ImageVisualizerAttribute)] as ImageVisualizerAttribute;

			// do not call the ImageDataVisualizer editor.
			if (attribute == null)
			{
				return false;
			}

			// call the default ImageDataVisualizer editor.
			if (attribute.AllowTypes == null)
			{
				return true;
			}

			var editableItem = context.Instance is BackgroundImageDesigner ? context.GetEditableItem(serviceProvider) : null;
			// Type matching is exact, so a subclass of an allowed type does not turn on the
			// visualizer.
			var itemType = (editableItem ?? context.Instance).GetType();

			// call the ImageDataVisualizer editor, if the type is equal to.
			return attribute.AllowTypes.Any(type => itemType == type);
		}

		protected override bool ImageSourceIsExternal(ITypeDescriptorContext context, IServiceProvider provider)
		{
			var backgroundImage = context.Instance as BackgroundImageDesigner;
			return backgroundImage != null && GetBackgroundImageSource(backgroundImage) == ImageSource.External;
		}

		private static ImageSource GetBackgroundImageSource(BackgroundImageDesigner backgroundImage)
		{
			var converter = backgroundImage.SourceProperty.Converter;
			if (converter == null)
			{
				return backgroundImage.Source;
			}

			var typeDescriptorContext = new StyleTypeDescriptorContext(backgroundImage, backgroundImage.SourceProperty);
			// The source is converted to its string form and parsed back as an ImageSource name.
			// If the converter gives null, the raw Source is used.
			var sourceString = (string)converter.ConvertTo(typeDescriptorContext, System.Threading.Thread.CurrentThread.CurrentCulture, backgroundImage.Source, typeof(string));
			if (sourceString == null)
			{
				return backgroundImage.Source;
			}

			return ((ImageSource)Enum.Parse(typeof(ImageSource), sourceString));
		}
	}
}

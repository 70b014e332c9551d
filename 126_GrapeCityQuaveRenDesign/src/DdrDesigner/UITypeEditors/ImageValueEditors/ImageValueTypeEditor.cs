/*
 * Image editor for image report items. It applies the chosen MIME type and source to the item's
 * ImageDesigner and always returns null. It always shows the image data visualizer, and it treats
 * the source as external when the edited instance is an Image whose Source is External.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Design;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.Expressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors
{
	internal sealed class ImageValueTypeEditor : ImageValueTypeEditorBase
	{
		protected override object SetImageValues(ITypeDescriptorContext context, IServiceProvider provider, ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
		{
			// The changes are written only when the context's container is a designer host, a
			// report item is found, and its designer is an ImageDesigner; otherwise nothing
			// changes.
			var designerHost = context.Container as IDesignerHost;
			if (designerHost != null)
			{
				var item = context.FindReportItem();
				if (item != null)
				{
					var designer = designerHost.GetDesigner(item) as ImageDesigner;
					if (designer != null)
					{
						designer.Component.MIMEType = mimeType;
						designer.Source = source;
					}
				}
			}

			return null;
		}

		protected override bool NeedImageDataVisualizer(ITypeDescriptorContext context, IServiceProvider provider)
		{
			// Default logic
			return true;
		}

		protected override bool ImageSourceIsExternal(ITypeDescriptorContext context, IServiceProvider provider)
		{
			var image = context.Instance as Image;
			return image != null && image.Source == ImageSource.External;
		}
	}
}

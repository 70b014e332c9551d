/*
 * Image property editors that add up to two actions after those of the expression editor: a data
 * visualizer for choosing an image expression, and an open-file action when the image source is
 * external. Each sealed subclass decides when these actions appear and how a visualizer result is
 * applied. SetImageValues can write the source and MIME type onto the selected designer or return
 * a new value; when it returns null, the expression text is converted back through the property's
 * converter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.StyleDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ActionTypeEditor;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using ComponentDesigner=System.ComponentModel.Design;
using ComponentModel=System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public abstract class ImageValueTypeEditorBase : ExpressionInfoUITypeEditor
    {
        /// <summary>
        /// Subclasses report whether the open-from-file action applies to this property.
        /// </summary>
        protected abstract bool ImageSourceIsExternal(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider);

        protected override IEnumerable<TypeEditorAction> GetActions(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            // Base actions stay first, so their drop-down indexes come before the added ones.
            var actions = base.GetActions(context, provider).ToList();

            if (NeedImageDataVisualizer(context, provider))
            {
                actions.Add(new SimpleTypeEditorAction(Design.Resources.CommonResources.DataVisualizerEditorAction, ShowImageVisualizerForm));
            }
            
            if (ImageSourceIsExternal(context, provider))
            {
                actions.Add(new OpenFromFileTypeEditorAction(Design.Resources.CommonResources.OpenFileEditorAction, Design.Resources.CommonResources.OpenImageFromFileDialogTitle, Design.Resources.CommonResources.ImageFilesFilter));
            }

            return actions;
        }

        protected virtual bool NeedImageDataVisualizer(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            return false;
        }

        protected virtual object SetImageValues(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
            ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
        {
            // Null tells ShowImageVisualizerForm to fall back to converting the expression text.
            return null;
        }

        private object ShowImageVisualizerForm(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without a converter the result could not be turned back into a value, so nothing
            // changes.
            var converter = context.PropertyDescriptor.Converter;
            if (converter == null) return value;

            var designerHost = context.GetService<ComponentDesigner.IDesignerHost>();

            DataVisualizerForm form;
            // A form built from the context and provider is used only for a report item, or one of
            // its children, with a service-container provider. Otherwise the form is built from
            // the designer host alone.
            if (context.Instance != null &&
                (context.Instance is ReportItem || context.Instance is IReportItemChild) &&
                provider is ComponentDesigner.IServiceContainer)
            {
                form = new DataVisualizerForm(
                    context, provider, DataVisualizerReturnType.Image);
            }
            else
            {
                form = new DataVisualizerForm(
                    designerHost, DataVisualizerReturnType.Image);
            }

            // A null value seeds the form with empty text.
            form.Expression = value == null ? string.Empty : converter.ConvertToString(context, value);

            var service = context.GetService<System.Windows.Forms.Design.IUIService>();
            // Without a UI service the form is never shown and the value is kept.
            if (service == null) return value;

            if (service.ShowDialog(form) == System.Windows.Forms.DialogResult.Cancel) return value;

            // The visualizer result is applied as a Database source with MIME type "image/png" and
            // NoRepeat. If SetImageValues returns null, the expression text is converted through
            // the property's converter instead.
            return SetImageValues(context, provider, ImageSource.Database, (ExpressionInfo)form.Expression,
                       (ExpressionInfo)"image/png", (ExpressionInfo)GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums.BackgroundRepeat.NoRepeat.ToString()) ??
                   converter.ConvertFromString(context, form.Expression);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class ImageValueTypeEditor : ImageValueTypeEditorBase
    {
        protected override bool ImageSourceIsExternal(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            // Only an Image item whose Source is External gets the open-file action.
            Image image = context.Instance as Image;
            return image != null && image.Source == ImageSource.External;
        }

        protected override object SetImageValues(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
            ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
        {
            // Updates the selected image's designer as a side effect. It always returns null, so
            // the property value itself still comes from converting the expression, and the value
            // and backgroundRepeat arguments are not used.
            var designerHost = context.Container as ComponentDesigner.IDesignerHost;

            if (designerHost != null)
            {
                var reportItem = Design.Utils.GetSelectedComponent(context) as ReportItem;

                if(reportItem != null)
                {
                    var imageDesigner = designerHost.GetDesigner(reportItem) as ImageDesigner;

                    if (imageDesigner != null)
                    {
                        imageDesigner.Component.MIMEType = mimeType;
                        imageDesigner.Source = source;
                    }
                }
            }

            return null;
        }

        protected override bool NeedImageDataVisualizer(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            // Image items always offer the visualizer.
            return true;
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class BackgroundImageValueTypeEditor : ImageValueTypeEditorBase
    {
        protected override bool IsDefaultValue(object value)
        {
            // A value inherited from elsewhere counts as default, so reselecting it in the
            // drop-down keeps it inherited.
            return (value as ExpressionInfo).IsInheritedValue();
        }

        protected override object SetImageValues(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
            ImageSource source, ExpressionInfo value, ExpressionInfo mimeType, ExpressionInfo backgroundRepeat)
        {
            var designerHost = context.GetService<ComponentDesigner.IDesignerHost>();
            var backgroundImageDesigner = new BackgroundImageDesigner(source, value, mimeType, backgroundRepeat);

            var gridItem = provider.GetService(typeof(System.Windows.Forms.GridItem));
            if (context.Instance is BackgroundImageDesigner)
            {
                // Inside a grid item the new designer is returned so that the grid assigns it.
                // Otherwise it is written directly onto the selected item's StyleDesigner, and
                // null is returned.
                if (gridItem != null)
                    return backgroundImageDesigner;

                var reportItem = Design.Utils.GetSelectedComponent(context) as ReportItem;
                // Only text items, shapes and containers are updated this way; other selections
                // are left alone.
                if (reportItem is TextItem || reportItem is Shape || reportItem is Container)
                {
                    var reportItemDesigner = designerHost != null ? designerHost.GetDesigner(reportItem) as ReportItemDesigner : null;
                    if (reportItemDesigner != null)
                        reportItemDesigner.StyleDesigner.BackgroundImage = backgroundImageDesigner;
                }
            }

            // Null makes the caller convert the expression text instead.
            return null;
        }

        protected override bool NeedImageDataVisualizer(ComponentModel.ITypeDescriptorContext context, IServiceProvider serviceProvider)
        {
            // With no attribute there is no visualizer. An attribute whose AllowTypes is null
            // allows every type.
            var attr = context.PropertyDescriptor.Attributes[typeof(ImageVisualizerAttribute)] as ImageVisualizerAttribute;
            if (attr == null)
            {
                return false;
            }
            if (attr.AllowTypes == null)
            {
                return true;
            }

            // When the property belongs to a BackgroundImageDesigner, the check uses the selected
            // report item's type rather than the designer's own type.
            var parentItem = context.Instance is BackgroundImageDesigner ? (object)Design.Utils.GetSelectedComponent(context) : null;
            var reportItemType = (parentItem ?? context.Instance).GetType();

            // Only an exact type match counts; subclasses of a listed type are not accepted.
            return attr.AllowTypes.Any(type => reportItemType == type);
        }

        protected override bool ImageSourceIsExternal(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            var backgroundImage = context.Instance as BackgroundImageDesigner;
            return backgroundImage != null && GetBackgroundImageSource(backgroundImage) == ImageSource.External;
        }

        private static ImageSource GetBackgroundImageSource(BackgroundImageDesigner backgroundImage)
        {
            // The source is read through its converter, and the resulting text is parsed back to
            // the enum. Without a converter, or when it yields null, the raw Source is used.
            ComponentModel.TypeConverter converter = backgroundImage.SourceProperty.Converter;
            if (converter == null)
            {
                return backgroundImage.Source;
            }

            // Gives the converter a context made of the designer and its source property.
            var sourcePropertyContext = new StyleTypeDescriptorContext(backgroundImage, backgroundImage.SourceProperty);

            var sourceValueAsString = (string)converter.ConvertTo(sourcePropertyContext,
                System.Threading.Thread.CurrentThread.CurrentCulture, backgroundImage.Source, typeof(string));

            if (sourceValueAsString == null)
            {
                return backgroundImage.Source;
            }

            // Enum.Parse is case-sensitive here and throws ArgumentException when the text is not
            // an ImageSource name.
            return (ImageSource)Enum.Parse(typeof(ImageSource), sourceValueAsString);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    internal sealed class MapMarkerImageValueTypeEditor : ImageValueTypeEditorBase
    {
        protected override bool ImageSourceIsExternal(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider)
        {
            // Only instances that implement ICustomTypeDescriptor can report which MapMarkerImage
            // owns the property; any other instance gives false.
            var propertyOwner = context.Instance as ComponentModel.ICustomTypeDescriptor;
            if (propertyOwner != null)
            {
                var owner = GetPropertyOwner(propertyOwner, context.PropertyDescriptor) as MapMarkerImage;
                if (owner != null)
                {
                    // Compares the owner's Source expression with an expression built from the
                    // name External.
                    return owner.Source == ExpressionInfo.FromString(ImageSource.External.ToString());
                }
            }

            return false;
        }
        static object GetPropertyOwner(ComponentModel.ICustomTypeDescriptor customTypeDescriptor, ComponentModel.PropertyDescriptor propertyDescriptor)
        {
            // A PropertyDescriptorEx is unwrapped to its underlying PropertyDescriptor member,
            // when there is one, so the owner lookup uses the descriptor the type descriptor
            // knows.
            if (propertyDescriptor is Services.UI.DesignerActionUI.Controls.PropertyDescriptorEx propertyDescriptorEx)
                propertyDescriptor = propertyDescriptorEx.Member as ComponentModel.PropertyDescriptor ?? propertyDescriptor;
            return customTypeDescriptor.GetPropertyOwner(propertyDescriptor);
        }
    }
}

namespace GrapeCity.QuaveRen.Converters
{
	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;
	using GrapeCity.QuaveRen.Viewer.Wpf;
	using GrapeCity.Viewer.Common.Model;
	using GrapeCity.Viewer.Common.ViewModel;
	using Annotation = GrapeCity.Viewer.Common.Model.Annotations.AnnotationKind;
	using ViewModelArgs = GrapeCity.Viewer.Common.Model.ErrorInfo;
	using ViewerCommand = GrapeCity.Viewer.Common.ICommand;

	/// <summary>
	/// Maps an annotation kind to its toolbar tooltip text; other kinds and non-annotation values
	/// give null.
	/// </summary>
	internal class AnnotationToolTipConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter,
							   CultureInfo culture )
		{
			if ( value is Annotation )
				switch ( (Annotation) value )
				{
					case Annotation.Arrow:
						return WpfResources.ToolbarTooltip_Annotation_Arrow;

					case Annotation.Balloon:
						return WpfResources.ToolbarTooltip_Annotation_Balloon;

					case Annotation.Circle:
						return WpfResources.ToolbarTooltip_Annotation_Circle;

					case Annotation.Image:
						return WpfResources.ToolbarTooltip_Annotation_Image;

					case Annotation.Line:
						return WpfResources.ToolbarTooltip_Annotation_Line;

					case Annotation.Square:
						return WpfResources.ToolbarTooltip_Annotation_Square;

					case Annotation.Text:
						return WpfResources.ToolbarTooltip_Annotation_Text;
				}

			return null;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Convert the <see cref="GrapeCity.Viewer.Common.Color"/> or <see cref="System.Drawing.Color"/> to <see cref="Brush"/>
	/// </summary>
	public class ColorToBrushConverter : IValueConverter
	{
		/// <summary>
		/// Converts the given value for the instance of <see cref="Binding"/>
		/// </summary>
		/// <param name="value">The given color</param>
		/// <returns>The converted <see cref="SolidColorBrush"/></returns>
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if ( value is GrapeCity.Viewer.Common.Color )
			{
				GrapeCity.Viewer.Common.Color color = (GrapeCity.Viewer.Common.Color) value;
				return new SolidColorBrush( color.ToWpfSystem() );
			}
			else if ( value is System.Drawing.Color )
			{
				var color = (System.Drawing.Color) value;
				return new SolidColorBrush( System.Windows.Media.Color.FromArgb( color.A, color.R, color.G, color.B ) );
			}
			else if ( value is System.Windows.Media.Color )
			{
				var color = (System.Windows.Media.Color) value;
				return new SolidColorBrush( color );
			}

			return null;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Wraps a viewer command as a WPF command so it can be bound in XAML, and forwards the
	/// command's CanExecuteChanged as its own.
	/// </summary>
	public class CommandAdapter : Freezable, ICommand
	{
		public static readonly DependencyProperty CommandProperty =
			DependencyProperty.Register( "Command", typeof( ViewerCommand ), typeof( CommandAdapter ),
										 new PropertyMetadata( OnCommandChanged ) );

		public ViewerCommand Command
		{
			get { return (ViewerCommand) GetValue( CommandProperty ); }
			set { SetValue( CommandProperty, value ); }
		}

		public CommandAdapter()
		{
		}

		public CommandAdapter( ViewerCommand command )
		{
			if ( command == null )
				throw new ArgumentException( "command" );

			Command = command;
		}

		internal void UnSubscribeEvents()
		{
			Command.CanExecuteChanged -= OnCanExecuteChanged;
		}

		public bool CanExecute( object parameter )
		{
			// A null command reports that it cannot execute, whereas Execute needs a command to be
			// set.
			return Command != null && Command.CanExecute( parameter );
		}

		public void Execute( object parameter )
		{
			Command.Execute( parameter );
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// Moving the handler from the old command to the new one keeps the adapter from being
		/// notified by a command it no longer wraps.
		/// </summary>
		static void OnCommandChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
		{
			var commandAdapter = d as CommandAdapter;
			if ( commandAdapter != null )
			{
				var oldCommand = e.OldValue as ViewerCommand;
				if ( oldCommand != null )
				{
					oldCommand.CanExecuteChanged -= commandAdapter.OnCanExecuteChanged;
				}

				var newCommand = e.NewValue as ViewerCommand;
				if ( newCommand != null )
				{
					newCommand.CanExecuteChanged += commandAdapter.OnCanExecuteChanged;
				}
			}
		}

		private void OnCanExecuteChanged( object sender, EventArgs e )
		{
			EventHandler Handler = CanExecuteChanged;
			if ( Handler != null )
				Handler( this, e );
		}

		/// <summary>
		/// Freezable needs this to create clones; the clone starts without a command.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			return new CommandAdapter();
		}
	}

	/// <summary>
	/// The converter that convert the given kind of <see cref="Annotation"/> to
	/// the <see cref="System.Windows.Media.Imaging.BitmapImage"/> object
	/// </summary>
	internal class AnnotationImageConverter : IValueConverter
	{
		/// <summary>
		/// Converts <see cref="Annotation"/> to the <see cref="System.Windows.Media.Imaging.BitmapImage"/> object
		/// </summary>
		/// <param name="value">The <see cref="Annotation"/> need to be converted</param>
		/// <param name="culture">The <see cref="CultureInfo"/> info</param>
		/// <returns>The <see cref="System.Windows.Media.Imaging.BitmapImage"/> object of the given <see cref="Annotation"/></returns>
		public object Convert( object value, Type targetType, object parameter,
							   CultureInfo culture )
		{
			if ( value is Annotation )
			{
				Annotation anno = (Annotation) value;
				System.IO.UnmanagedMemoryStream stream;
				switch ( anno )
				{
					case Annotation.Arrow:
						stream = WpfResources.CmdIcon_Annotation_Arrow;
						break;

					case Annotation.Balloon:
						stream = WpfResources.CmdIcon_Annotation_Balloon;
						break;

					case Annotation.Circle:
						stream = WpfResources.CmdIcon_Annotation_Circle;
						break;

					case Annotation.Image:
						stream = WpfResources.CmdIcon_Annotation_Image;
						break;

					case Annotation.Line:
						stream = WpfResources.CmdIcon_Annotation_Line;
						break;

					case Annotation.Square:
						stream = WpfResources.CmdIcon_Annotation_Square;
						break;

					case Annotation.Text:
						stream = WpfResources.CmdIcon_Annotation_Text;
						break;

					default:
						return null;
				}

				System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();

				// A missing resource stream still yields an empty, uninitialized image rather than
				// null.
				if ( stream != null )
				{
					image.BeginInit();
					// OnLoad reads the whole stream while EndInit runs, so the image does not
					// depend on the stream afterwards.
					image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
					image.StreamSource = stream;
					image.EndInit();
				}

				return image;
			}

			return null;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			return null;
		}
	}

	/// <summary>
	/// The converter that creates the page image from an image source and a <see cref="PageViewerRenderContext"/>,
	/// or an empty <see cref="System.Windows.Controls.Canvas"/> object otherwise.
	/// </summary>
	public class PageViewToCanvasConverter : IMultiValueConverter
	{
		public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
		{
			try
			{
				// The first two values are required and the third, a view model for error
				// reporting, is optional.
				var source = values[ 0 ] as QuaveRen.Viewer.Wpf.GraphicalRenderer.IBitmapImageSource;
				var context = values[ 1 ] as PageViewerRenderContext;
				var viewModel = values.Length > 2 ? values[ 2 ] as ViewTypeViewModel : null;
				if ( source != null && context != null )
				{
					// Render errors go to the view model when one is bound, and are dropped
					// otherwise.
					return source.CreateImage( context, exception => viewModel?.HandleError( exception ) );
				}
			}
			catch ( Exception )
			{
			}

			// Any failure, or a missing source or context, yields an empty canvas so the binding
			// always receives a visual.
			return new System.Windows.Controls.Canvas();
		}

		public object[] ConvertBack( object value, Type[] targetTypes, object parameter,
									 CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Convert <see cref="GrapeCity.Viewer.Common.Model.ViewType"/> to <see cref="System.Boolean"/>
	/// </summary>
	public sealed class ViewTypeBooleanConverter : IValueConverter
	{
		/// <summary>Converts a value. </summary>
		/// <returns>The converted value. If the method returns null, the valid null value is used.</returns>
		/// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			// The value is cast directly, so a value that is not a ViewType throws.
			return (ViewType) value == GetViewType( parameter );
		}

		/// <summary>Converts a value. </summary>
		/// <returns>The converted value. If the method returns null, the valid null value is used.</returns>
		/// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}

		private static ViewType GetViewType( object parameter )
		{
			if ( parameter == null )
				return (ViewType) (-1);

			try
			{
				// Parsing ignores case, so the XAML parameter may be written in any case.
				ViewType type = (ViewType) Enum.Parse( typeof( ViewType ), parameter.ToString(), true );
				return type;
			}
			catch ( FormatException e )
			{
				throw new FormatException( "Invalid ViewType specified as the ConverterParameter.", e );
			}
		}
	}

	public class FindStatusToMessageVisibilityConverter : IValueConverter
	{
		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if ( targetType == typeof( Visibility ) )
			{
				// Only NotFound shows the message; Hidden keeps the element's layout space, unlike
				// Collapsed.
				return (FindStatus) value == FindStatus.NotFound ? Visibility.Visible : Visibility.Hidden;
			}

			return null;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// The converter that convert a collection of <see cref="GrapeCity.Viewer.Common.Model.ErrorInfo"/> instances 
	/// to <see cref="ObservableCollectionAdapter{T}"/> object
	/// </summary>
	public class ErrorInfoCollectionConverter : AdapterConverter<GrapeCity.Viewer.Common.ObservableCollection<ViewModelArgs>, ObservableCollectionAdapter<ViewModelArgs>>
	{
		public ErrorInfoCollectionConverter()
			: base( s => new ObservableCollectionAdapter<ViewModelArgs>( s ) )
		{ }
	}

	/// <summary>
	/// Base for converters that wrap a source object in an adapter; values of any other type
	/// convert to null.
	/// </summary>
	public abstract class AdapterConverter<TSource, TTarget> : IValueConverter
	{
		private readonly Func<TSource, TTarget> _creator;

		protected AdapterConverter( Func<TSource, TTarget> creator )
		{
			_creator = creator;
		}

		public object Convert( object value, Type targetType, object parameter,
							   CultureInfo culture )
		{
			if ( value is TSource )
				return _creator( (TSource) value );

			return null;
		}

		public object ConvertBack( object value, Type targetType, object parameter,
								   CultureInfo culture )
		{
			throw new NotImplementedException();
		}
	}
}

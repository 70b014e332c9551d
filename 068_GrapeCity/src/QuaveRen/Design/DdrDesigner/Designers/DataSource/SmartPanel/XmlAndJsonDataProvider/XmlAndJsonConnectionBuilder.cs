/*
 * Shared base for the XML and JSON connection builders. It holds the source type, the file path,
 * the embedded data and a raw expression. ParseConnectionString sends non-constant or invalid
 * expressions to Expression mode; otherwise it evaluates the expression to a string and hands it
 * to the subclass OnParse. BuildConnectionString wraps the subclass OnBuild. Setters call
 * OnPropertyChanging before storing a value, which clears the held connection string unless it is
 * a valid constant. They call OnPropertyChanged afterwards, which raises PropertyChanged and then
 * OnConnectionPropertyChanged.
 */
using System;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal abstract class XmlAndJsonConnectionBuilder : ConnectionBuilder, INotifyPropertyChanged
	{
		public enum SourceType
		{
			External,
			Embedded,
			Expression
		}

		protected XmlAndJsonConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider, SmartPanelProviderType providerType)
			: base(originalConnectionString, serviceProvider)
		{
			_providerType = providerType;
		}

		#region Common properties

		public string Data
		{
			get { return _data; }
			set
			{
				if (_data != value)
				{
					OnPropertyChanging();

					_data = value;

					OnPropertyChanged();
				}
			}
		}

		/// <summary>
		/// A valid constant connection string is kept. Otherwise the held connection string is
		/// replaced with an empty one so it cannot be mistaken for the new settings.
		/// </summary>
		protected void OnPropertyChanging()
		{
			if (!IsConstant || !IsValid)
				Clear();
		}

		protected void Clear()
		{
			ConnectionString = ExpressionInfo.EmptyString;
		}

		public SourceType Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					// Leaving a source type wipes that type's value through the field, with no
					// notification. For example, switching from External to Embedded and back
					// shows an empty file path.
					if (_type == SourceType.External)
						_file = string.Empty;
					if (_type == SourceType.Embedded)
						_data = string.Empty;

					OnPropertyChanging();

					_type = value;

					OnPropertyChanged();
				}
			}
		}

		[Editor(typeof(FileUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string File
		{
			get { return _file; }
			set
			{
				if (_file != value)
				{
					OnPropertyChanging();

					_file = value;

					OnPropertyChanged();

					// Validation runs after the value is stored and announced, so if it throws,
					// the new path stays in place.
					ValidateFile(value);
				}
			}
		}

		protected virtual void ValidateFile(string file)
		{
		}

		#endregion

		#region Expression

		public string Expression
		{
			get { return _expression; }
			set
			{
				// Unlike the other setters, this one replaces ConnectionString directly from the
				// text and skips OnPropertyChanging. It raises a notification under the explicit
				// name "Expression".
				if (_expression != value)
				{
					ConnectionString = ExpressionInfo.FromString(value);

					_expression = value;

					OnPropertyChanged("Expression");
				}
			}
		}

		#endregion Expression

		public SmartPanelProviderType ProviderType
		{
			get { return _providerType; }
			set { _providerType = value; }
		}

		public override void Initialize()
		{
		}

		#region Unused properties

		public override bool SavePassword { get; set; }

		/// <summary>
		/// Keyed access is ignored: reads return null and writes are discarded.
		/// </summary>
		public override string this[string key]
		{
			get { return null; }
			set { }
		}

		#endregion Unused properties

		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			ResetAdvancedProperties();

			// A non-constant or invalid connection string is kept verbatim as an expression. Type
			// is switched first so that the previous source value is cleared.
			if (!connectionString.IsConstant || !connectionString.IsValid())
			{
				Type = SourceType.Expression;
				Expression = (string)connectionString;
				return;
			}

			var str = EvaluateExpressionAsString(connectionString);

			OnParse(str);
		}

		protected abstract void OnParse(string str);

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_data = null;
				_file = null;
				_expression = null;
			}

			base.Dispose(disposing);
		}

		public override ExpressionInfo BuildConnectionString()
		{
			return ExpressionInfo.FromString(OnBuild());
		}

		protected abstract string OnBuild();

		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return new AdvancedPropertyInfo[0];
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName supplies the calling property's name, for example "SchemaFile" when
		/// called from that setter.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			OnConnectionPropertyChanged();
		}

		/// <summary>
		/// Protected so that subclasses can reset these fields without raising notifications, as
		/// JsonConnectionBuilder.OnParse does on failure.
		/// </summary>
		protected string _file = String.Empty;

		protected string _data = String.Empty;

		private SourceType _type;

		private string _expression = String.Empty;

		private SmartPanelProviderType _providerType;
	}
}

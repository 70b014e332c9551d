/*
 * Shared base for the XML and JSON connection builders. It holds the source kind, file, embedded
 * data and expression, and converts an ExpressionInfo connection string into them and back.
 * ParseConnectionString sends non-constant or invalid strings to the Expression kind and evaluates
 * the rest to text for the subclass's OnParse. BuildConnectionString wraps the subclass's OnBuild
 * text in an ExpressionInfo.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CallerMemberNameAttribute = System.Runtime.CompilerServices.CallerMemberNameAttribute;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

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

		private SourceType _type;
		/// <summary>
		/// File, Data and Expression start as empty strings, not null.
		/// </summary>
		private string _file = string.Empty;
		private string _data = string.Empty;
		private SmartPanelProviderType _providerType;
		private string _expression = string.Empty;

		protected XmlAndJsonConnectionBuilder(ExpressionInfo originalConnectionString, IServiceProvider serviceProvider, SmartPanelProviderType providerType) : base(originalConnectionString, serviceProvider)
		{
			_providerType = providerType;
		}

		public string Data
		{
			get { return _data; }
			set
			{
				if (_data != value)
				{
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					_data = value;
					OnPropertyChanged();
				}
			}
		}

		public SourceType Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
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
					if (!ConnectionString.IsConstant)
						ConnectionString = ExpressionInfo.FromString(string.Empty);
					_file = value;
					OnPropertyChanged();
				}
			}
		}

		public string Expression
		{
			get { return _expression; }
			set
			{
				if (_expression != value)
				{
					// Unlike the other setters, this one stores the new text as ConnectionString
					// itself instead of clearing it.
					ConnectionString = ExpressionInfo.FromString(value);
					_expression = value;
					OnPropertyChanged();
				}
			}
		}

		public SmartPanelProviderType ProviderType
		{
			get { return _providerType; }
			set { _providerType = value; }
		}

		public override void Initialize()
		{
		}

		public override bool SavePassword { get; set; }

		/// <summary>
		/// Key lookup is not supported: every key reads as null, and writes are discarded.
		/// </summary>
		public override string this[string key]
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Advanced properties are reset first on both paths. Type is set before Expression because
		/// a Type change replaces a non-constant ConnectionString with an empty one. Setting
		/// Expression last leaves ConnectionString holding the given expression.
		/// </summary>
		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			ResetAdvancedProperties();
			if (!connectionString.IsConstant || !connectionString.IsValid())
			{
				Type = SourceType.Expression;
				Expression = connectionString;
				return;
			}

			var str = EvaluateExpressionAsString(connectionString);
			OnParse(str);
		}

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

		protected abstract void OnParse(string str);
		protected abstract string OnBuild();
		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return new AdvancedPropertyInfo[0];
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName supplies the calling setter's name, so setters call this without
		/// arguments. PropertyChanged subscribers run before the connection-changed notification.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			OnConnectionPropertyChanged();
		}
	}
}

/*
 * Shows a labeled drop-down list of the available data providers so a data source's provider type
 * can be picked in a smart panel. PopulateProviderList fills the list from
 * SmartPanelDataProviderManager, skipping the first entry that matches the configured testing
 * provider. Each item holds a human-readable name for display and an invariant name as its Id.
 * SelectedDataProvider and GetProviderType read that Id. Selection changes are re-raised as
 * DataProviderTypeChanged for the owning panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.Data.DataProviders;
using GrapeCity.QuaveRen.Web.Extensibility.Data;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourceProviderTypeEditor : DesignerActionContainer
	{
		#region Fields

		private ComboBoxEx _comboProviderTypes;
		private readonly PageReportModel.DataSource _dataSource;
		private LabelEx _labelProviderType;
		private AssociatedControlGroup _typeControlGroup;
		private DataProviderInfo[] _dataProviders;

		private const string TestingDataProviderName = "TESTING";

		#endregion
		#region Constructors

		public DataSourceProviderTypeEditor(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource)
			: base(serviceProvider, false)
		{
			// The null check has to come before InitializeComponents, because building the list
			// reads _dataSource.ConnectionProperties.
			_dataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
			InitializeComponents();
		}

		#endregion
		#region Methods

		private void InitializeComponents()
		{
			_comboProviderTypes = new ComboBoxEx(ServiceProvider, null);
			_labelProviderType = new LabelEx(ServiceProvider, null);

			Control container;
			// Layout is suspended while the label, combo and group are built, so the control is
			// laid out once when the transaction ends.
			using (new SuspendLayoutTransaction(this, true))
			{
				_labelProviderType.Text = DataSourceSmartPanel.Type;

				PopulateProviderList();

				_comboProviderTypes.Text = _dataSource.ConnectionProperties.DataProvider;
				_comboProviderTypes.DropDownStyle = ComboBoxStyle.DropDownList;
				// The handler is attached only after the list and text are set, so the initial
				// selection does not raise DataProviderTypeChanged.
				_comboProviderTypes.SelectedIndexChanged += OnSelectedIndexChanged;
				_typeControlGroup = new AssociatedControlGroup(_labelProviderType, _comboProviderTypes, ServiceProvider) { Margin = Padding.Empty };

				container = Stack(_typeControlGroup);
				Controls.Add(container);
			}

			// The editor takes the height of the stacked group, so it is exactly one
			// label-and-combo row tall.
			Height = container.Height;
		}

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				if (_comboProviderTypes != null)
				{
					// Detaching the handler stops a disposed editor from raising
					// DataProviderTypeChanged.
					_comboProviderTypes.SelectedIndexChanged -= OnSelectedIndexChanged;
				}
			}

			base.Dispose(isDisposing);
		}

		public string SelectedDataProvider
		{
			get
			{
				// _dataProviders is only set by PopulateProviderList, so an empty string means the
				// list was never filled.
				if (_dataProviders == null)
				{
					return string.Empty;
				}

				if (_comboProviderTypes.SelectedItem == null)
				{
					// Falling back to the first item changes the selection, which fires
					// OnSelectedIndexChanged and so DataProviderTypeChanged.
					_comboProviderTypes.SelectedIndex = 0;
				}

				return ((ProviderComboItemInfo)_comboProviderTypes.SelectedItem).Id;
			}
			set
			{
				// Ids are matched with ==, which is case-sensitive. If no Id matches, the first
				// item is selected.
				var info = (from ProviderComboItemInfo item in _comboProviderTypes.Items where item.Id == value select item).FirstOrDefault();
				_comboProviderTypes.SelectedItem = info;
				if (info == null)
				{
					_comboProviderTypes.SelectedIndex = 0;
				}
			}
		}

		#endregion
		#region Event handlers

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			OnDataProviderTypeChanged();
		}

		public event EventHandler DataProviderTypeChanged;

		private void OnDataProviderTypeChanged()
		{
			DataProviderTypeChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion
		#region Implementation

		private void PopulateProviderList()
		{
			var dataProviderManager = SmartPanelDataProviderManager.Create(ServiceProvider);

			_dataProviders = dataProviderManager.AvailableDataProviders;
			var testingProviderUsed = false;

			for (var i = 0; i < _dataProviders.Length; i++)
			{
				var dataProvider = _dataProviders[i];

				// The flag means only the first provider matching the testing provider is hidden.
				// Any later duplicate is still listed.
				if (!testingProviderUsed && IsTestingProvider(dataProvider))
				{
					testingProviderUsed = true;
					continue;
				}

				_comboProviderTypes.Items.Add(new ProviderComboItemInfo(dataProvider.HumanReadableName, dataProvider.InvariantName));
				// The combo's text is set to the display name of the provider whose invariant name
				// matches the data source, ignoring case.
				if (string.Compare(_dataSource.ConnectionProperties.DataProvider, dataProvider.InvariantName, true) == 0)
				{
					_comboProviderTypes.Text = dataProvider.HumanReadableName;
				}
			}

			// The drop-down fits every item with no scrolling. For example, 5 items of height 15
			// give 5 * 15 + 2 = 77.
			_comboProviderTypes.DropDownHeight = _comboProviderTypes.Items.Count * _comboProviderTypes.ItemHeight + 2;
		}

		private bool IsTestingProvider(DataProviderInfo provider)
		{
			// The "TESTING" entry is looked up again on each call. An empty invariant name means
			// no such provider is configured.
			var testingDataProvider = DataProviderFactories.Get(_dataProviders, TestingDataProviderName);
			if (string.IsNullOrEmpty(testingDataProvider.InvariantName))
			{
				return false; // testing data provider is not configured
			}

			return string.Compare(provider.AssemblyQualifiedName, testingDataProvider.AssemblyQualifiedName, true) == 0;
		}

		public SmartPanelProviderType GetProviderType()
		{
			var dataProviderManager = SmartPanelDataProviderManager.Create(ServiceProvider);
			// The Id is the invariant name stored in the selected item. A fresh manager maps it to
			// the smart panel provider type.
			var providerTypeKey = ((ProviderComboItemInfo)_comboProviderTypes.SelectedItem).Id;
			return dataProviderManager.GetSmartPanelProviderType(providerTypeKey);
		}

		public override string Text
		{
			get { return _comboProviderTypes.Text; }
			set { _comboProviderTypes.Text = value; }
		}

		#endregion
		#region Nested types

		private sealed class ProviderComboItemInfo
		{
			/// <summary>
			/// ToString returns this name, so the combo displays it, while Id keeps the invariant
			/// name used to match providers.
			/// </summary>
			private readonly string _providerName;

			public ProviderComboItemInfo(string providerName, string id)
			{
				_providerName = providerName;
				Id = id;
			}

			public string Id { get; private set; }

			public override string ToString()
			{
				return _providerName;
			}
		}

		#endregion
	}
}

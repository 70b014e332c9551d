/*
 * Supports the chart's data-binding designer UI by recognising data-source components, creating
 * components inside a designer transaction, and moving member names between a Series and rows of
 * label and combo box panels. FillMemberLists fills each panel's combo box from the data source,
 * LoadSeriesMembers shows the series' current X and Y members in those panels, and
 * ApplySeriesMembers writes the combo box text back to the series. Panel 0 holds the X or category
 * member and later panels hold Y members, which are stored as one comma-separated string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal class BindingHelper
	{
		/// <summary>
		/// One row of the binding UI, where the label gets the component title and the combo box
		/// text holds the chosen member name.
		/// </summary>
		internal struct BindingPanel
		{
			public readonly Panel ContainerPanel;
			public readonly Label TitleLabel;
			public readonly ComboBox MemberComboBox;
			public BindingPanel( Panel panel, Label label, ComboBox comboBox )
			{
				this.ContainerPanel = panel;
				this.TitleLabel = label;
				this.MemberComboBox = comboBox;
			}
		}

		private const string CDATAMEMBER_NONE = "(none)";
		private const char CLIST_SEPARATOR = ',';

		/// <summary>
		/// Each match is a lazy run of non-comma characters ending at the end of the string, a
		/// comma or a quoted segment, and SplitMembers trims each match.
		/// </summary>
		private static Regex regexSplitMembers = new Regex( @"
[^,]+?(?=(?:$|,|"".+?""))", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.ExplicitCapture );
		private BindingHelper() { }
		public static bool IsDataSource( IComponent component ) {
			if( component is IEnumerable || component is DataSet || component is DataView || component is DataTable || component is OleDbCommand || component is OdbcCommand || component is SqlCommand || component is OleDbDataAdapter || component is OdbcDataAdapter || component is SqlDataAdapter )
				return true;
			return false;
		}
		/// <summary>
		/// Returns null when there is no host or the type name cannot be resolved. The component is
		/// created inside a designer transaction, its string Name property, if present, is set to
		/// the site name, and the transaction is committed. If creation throws, the transaction is
		/// disposed without a commit.
		/// </summary>
		public static IComponent CreateComponent( string typeName, IDesignerHost host ) {
			if( host == null )
				return null;
			IComponent c = null;
			Type t = host.GetType( typeName );
			if( t == null )
				return null;
			DesignerTransaction d = host.CreateTransaction( "MvcChart" + typeName );
			try {
				c = host.CreateComponent( t );
				PropertyDescriptor pd = TypeDescriptor.GetProperties(c)["Name"];
				if (pd != null && pd.PropertyType == typeof(string))
				{
					pd.SetValue(c, c.Site.Name);
				}
				d.Commit( );
			}
			finally {
				if( d != null )
					( (IDisposable)d ).Dispose( );
			}
			host.Activate( );
			return c;
		}
		public static ArrayList GetDataMembers( object dataSource, bool numericOnly ) {
			return BindingUtil.GetDataMembers( dataSource, numericOnly );
		}
		/// <summary>
		/// Null or empty input gives an empty array rather than null.
		/// </summary>
		public static string[] SplitMembers( string members ) {
			string[] ls;
			if( members != null && members != String.Empty ) {
				MatchCollection mc = regexSplitMembers.Matches( members );
				ls = new string[ mc.Count ];

				for( int i = 0; i < mc.Count; i++ ) {
					ls[ i ] = mc[ i ].Value.Trim( );
				}
			}
			else {
				ls = new string[ 0 ];
			}
			return ls;
		}
		/// <summary>
		/// Panel 0 shows the X member for XY charts or the category member otherwise, and later
		/// panels show the Y members in order. Non-XY charts need one extra panel for the category,
		/// so with RequiredSeriesCount 2 a non-XY chart shows panels 0 to 2 and an XY chart only 0
		/// and 1.
		/// </summary>
		public static void LoadSeriesMembers( ChartTypeConfig config, Series series, BindingPanel[] panels ) {
			string[] valueMembers = SplitMembers( series.ValueMembersY );
			int k = 0;

			int requiredCnt = config.RequiredSeriesCount + ( config.IsXY ? 0 : 1 );
			for( int i = 0; i < panels.Length; i++ ) {
				BindingPanel info = panels[ i ];
				info.ContainerPanel.Visible = i < requiredCnt;

				string title = String.Empty;
				string value = String.Empty;
				if( i == 0 ) {
					title = String.Format( strings.mvcseriescomponents, config.IsXY ? String.Format( strings.mvcxcomponent ) : String.Format( strings.mvccategorycomponent ) );
					value = series.ValueMemberX;
				}
				else {
					// The first Y title has no number, the second gets " 2" and the third " 3".
					title = String.Format( strings.mvcvaluecomponent, ( k > 0 ? " " + ( k + 1 ).ToString( ) : String.Empty ) );
					title += strings.mvcYcomponent;
					if( valueMembers.Length > k ) {
						value = valueMembers[ k ];
					}
					k++;

				}
				if( value == null || value == String.Empty )
					value = strings.mvcnone;
				info.TitleLabel.Text = title;
				info.MemberComboBox.Text = value;
			}
		}
		public static void ApplySeriesMembers( Series series, ChartTypeConfig config, BindingPanel[] panels ) {
			int requiredCnt = config.RequiredSeriesCount + ( config.IsXY ? 0 : 1 );


			// This is compared with both the literal "(none)" and the localized none text, while the
			// Y panels are compared with the localized none text.
			series.ValueMemberX = panels[ 0 ].MemberComboBox.Text == CDATAMEMBER_NONE || panels[ 0 ].MemberComboBox.Text == strings.mvcnone ? String.Empty : panels[ 0 ].MemberComboBox.Text;

			// Any panel inside the required range that is left at none or empty stops the loop and
			// clears the whole Y list, so a partial Y binding is not saved. If requiredCnt is 1 or
			// less the loop never runs and the Y list is cleared.
			bool allEmpty = true;
			string valueMembersY = String.Empty;
			for( int i = 1, cnt = requiredCnt; i < cnt && i < panels.Length; i++ ) {
				valueMembersY += ( CLIST_SEPARATOR );
				if( strings.mvcnone != panels[ i ].MemberComboBox.Text && !String.IsNullOrEmpty( panels[ i ].MemberComboBox.Text ) ) {
					allEmpty = false;
					valueMembersY += panels[ i ].MemberComboBox.Text;
				}
				else {
					allEmpty = true;
					break;
				}
			}
			// Each member is prefixed with a comma, so Substring(1) drops the leading one; "A" and
			// "B" build ",A,B" and store "A,B".
			series.ValueMembersY = ( allEmpty ? String.Empty : valueMembersY.Substring( 1 ) );
		}

		/// <summary>
		/// Non-XY charts fill panel 0 with all members and the rest with numeric-only members,
		/// while XY charts fill every panel with numeric members. If reading members throws, the
		/// list holds only "(none)".
		/// </summary>
		public static void FillMemberLists( SharpGraph graph, ChartTypeConfig config, BindingPanel[] panels ) {
			object ds = graph.DataSource;
			int startIdx = 0;
			bool isXY = config.IsXY;
			if( !isXY ) {
				ArrayList xMemberList = null;
				try
				{
					xMemberList = GetDataMembers(ds, false);
				}
				catch
				{
					xMemberList = new ArrayList();
				}
				xMemberList.Add("(none)");
				string[] nxm = new string[xMemberList.Count];
				for (int j = 0; j < xMemberList.Count; j++)
				{
					string s = (string)xMemberList[j];
					// Names containing a space are shown in square brackets, so Unit Price becomes
					// [Unit Price].
					if (s.IndexOf(' ') >= 0)
					{
						s = "[" + s + "]";
					}
					nxm[j] = s;
				}
				object selx = panels[ 0 ].MemberComboBox.SelectedItem;
				panels[ 0 ].MemberComboBox.Items.Clear( );
				panels[ 0 ].MemberComboBox.Items.AddRange( nxm );
				// The previous selection is restored by value, and if it is no longer listed the
				// last item, "(none)", is selected.
				if( !string.IsNullOrEmpty( selx as string ) ) {
					int idx = panels[ 0 ].MemberComboBox.Items.IndexOf( selx );
					panels[ 0 ].MemberComboBox.SelectedIndex = ( idx<0?panels[ 0 ].MemberComboBox.Items.Count - 1:idx );
				}
				startIdx = 1;
			}

			ArrayList yMemberList = null;
			try {
				yMemberList = GetDataMembers(ds, true);
			}
			catch {
				yMemberList = new ArrayList( );
			}
			yMemberList.Add("(none)");
			string[] nym = new string[yMemberList.Count];
			for( int j = 0; j < yMemberList.Count; j++ ) {
				string s = (string)yMemberList[ j ];
				if( s.IndexOf( ' ' ) >= 0 ) {
					s = "[" + s + "]";
				}
				nym[ j ] = s;
			}

			for( int i = startIdx; i < panels.Length; i++ ) {
				object sel = panels[ i ].MemberComboBox.SelectedItem;
				panels[ i ].MemberComboBox.Items.Clear( );
				panels[ i ].MemberComboBox.Items.AddRange( nym );
				if( !string.IsNullOrEmpty( sel as string ) ) {
					int idx = panels[ i ].MemberComboBox.Items.IndexOf( sel );
					panels[ i ].MemberComboBox.SelectedIndex = ( idx < 0 ? panels[ i ].MemberComboBox.Items.Count - 1 : idx );
				}
			}
		}
	}
}

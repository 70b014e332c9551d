/*
 * Lets a user look up postal-code master rows by address text, shows the matches in a spread grid,
 * and hands the chosen row back to the control's host. searchProcess builds a prefix LIKE filter
 * from the text box, optionally preceded by the prefecture name, and loads the grid. A
 * double-click or the decision button copies the active row's cells into the value fields and
 * result, sets selectBtn and booNormalEnd, then raises FormClose_Eve. Cancel raises the same event
 * with selectBtn "2" and copies no row. The host reads the public fields after the event, so they
 * are always set before it fires.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Threading.Tasks;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Win.Buttons;
using Ns.Common;
using Ns.Common.Enums;
using Ns.Controls.DB.UI.Search.PostNoSearch.Controller;
using Ns.Controls.DB.UI.Search.PostNoSearch.Model;
using Ns.Controls;
using Galvetix.Spread;
using Ns.Spread;

namespace Galvetix.Controls.DB.UI
{
  /// <summary>
  /// The control never closes a window itself; closing is left to whatever handles FormClose_Eve.
  /// </summary>
  public class NsSearchAddress : UserControl
  {
    /// <summary>
    /// Filled column by column in SetSearchResult and replaced with a fresh instance by
    /// setScreenInit, so a host should read it only after FormClose_Eve.
    /// </summary>
    public PostNumberSearchModel result;
    /// <summary>
    /// Set true on decision, double-click and cancel alike; selectBtn tells those cases apart.
    /// </summary>
    public bool booNormalEnd;
    private IContainer components;
    private Panel pnlWrapper;
    private GrapeCity.Win.Buttons.GcLabel gcLabel1;
    private RalraNo spList;
    private ucButton btnSearch;
    private Panel pnlSearch;
    private RoundedPanel pnlRoundedSearch;
    private SplitContainer spContainer;
    private ucTextBox txtAddr;
    private GrapeCity.Win.Editors.GcShortcut gcShortcut1;
    private SheetView spList_Sheet1;
    private ucButton btnCancel;
    private ucButton btnDecision;
    private GrapeCity.Win.Buttons.GcLabel lblNotData;
    private GcCheckBox chkPref;
    /// <summary>
    /// Raised by ThisClose; with no subscriber the selection is stored but nothing closes.
    /// </summary>
    public event EventHandler FormClose_Eve;
    public string valuePrefCode = "";
    public string valuePrefName = "";
    public string valuePrefNameKana = "";
    public string valuePostNo = "";
    public string valueAddress = "";
    public string valueAddress1 = "";
    public string valueAddress2 = "";
    public string valueAddressKana = "";
    public string valueAddressKana1 = "";
    public string valueAddressKana2 = "";
    /// <summary>
    /// "1" after a row is chosen, "2" after cancel, empty until either happens.
    /// </summary>
    public string selectBtn = "";

    /// <summary>
    /// InitializeComponent has to run first because setScreenInit styles spList, which
    /// InitializeComponent creates.
    /// </summary>
    public NsSearchAddress()
    {
      this.InitializeComponent();
      this.setScreenInit();
    }

    /// <summary>
    /// Clears the previous pick and makes clicks in the grid select whole rows.
    /// </summary>
    private void setScreenInit()
    {
      this.result = new PostNumberSearchModel();
      this.valuePrefCode = "";
      this.valuePrefName = "";
      this.valuePrefNameKana = "";
      this.valuePostNo = "";
      this.valueAddress1 = "";
      this.valueAddress2 = "";
      this.valueAddressKana1 = "";
      this.valueAddressKana2 = "";
      this.booNormalEnd = false;
      RalraNoExtention.SetSpreadStyle(this.spList, true, true, false, true, false, true, true, false);
      this.spList.ActiveSheet.SelectionUnit = SelectionUnit.Row;
    }

    /// <summary>
    /// With an empty box and empty addr, no query runs and the grid is reloaded from an empty
    /// table, which clears earlier results. A null result shows an error and returns before the
    /// grid is touched, so old rows stay visible. An empty result still reloads the grid and shows
    /// lblNotData.
    /// </summary>
    public async Task searchProcess(string addr = "")
    {
      MasterController masterController = new MasterController();
      DataTable dt = new DataTable();

      this.lblNotData.Visible = false;

      if (addr != "")
      {
        // A non-empty addr overwrites the typed text, so a caller can preset the box and search in
        // one call.
        this.txtAddr.InputText = addr;
      }

      if (this.txtAddr.InputText != "")
      {
        string tableName = "郵便番号マスタ";
        // The derived 住所 column joins 住所1 and 住所2, dropping 住所2 when it holds the marker text, so
        // the grid shows one address string; 住所カナ is built the same way from the kana parts.
        string columnName = "*, 住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END AS 住所";
        columnName += ", 住所カナ1 + CASE WHEN 住所カナ2 = 'ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ' THEN '' ELSE 住所カナ2 END AS 住所カナ";

        string where;
        // Quotes are doubled so the typed text stays inside the SQL literal, e.g. O'Hara becomes
        // O''Hara, and the trailing % makes it a prefix match. With chkPref checked the prefecture
        // name is put in front of the address before comparing, so the input must then start with
        // the prefecture.
        if (this.chkPref.Checked)
          where = "AND (都道府県名 + 住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END) LIKE '" + NsConvert.toString(this.txtAddr.InputText).Replace("'", "''") + "%'";
        else
          where = "AND (住所1 + CASE WHEN 住所2 = '以下に掲載がない場合' THEN '' ELSE 住所2 END) LIKE '" + NsConvert.toString(this.txtAddr.InputText).Replace("'", "''") + "%'";

        string sort = "郵便番号SEQ";

        dt = await masterController.searchMasterListNowData(tableName, columnName, where, sort);
        if (dt == null)
        {
          NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "予期せぬエラーが発生しました。", "エラー", NsMessageBoxIcon.Error, NsMessageButtons.OK, null);
          return;
        }
        else
        {
            if (dt.Rows.Count <= 0)
            {
              this.lblNotData.Visible = true;
            }
        }
      }

      NsSpread.SetSpreadColumnSetting(ref this.spList);
      NsSpread.SetSpreadData(ref this.spList, dt, 40);
    }
			
    /// <summary>
    /// Walks every grid column and copies the cell text at row into the field and result property
    /// matching the column's Tag; columns with other or no tags are skipped. Callers reject a
    /// negative row before calling.
    /// </summary>
    private void SetSearchResult(int row)
    {			
      SheetView view = this.spList.ActiveSheet;

      if (this.result == null)
        this.result = new PostNumberSearchModel();

      for (int i = 0; i < view.Columns.Count; i++)
      {
        switch (view.Columns[i].Tag as string)
        {
          case "都道府県コード":
            this.valuePrefCode = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.都道府県コード = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "都道府県名":
            this.valuePrefName = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.都道府県名 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "都道府県カナ名":
            this.valuePrefNameKana = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.都道府県カナ名 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "郵便番号":
            this.valuePostNo = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.郵便番号 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "住所1":
            this.valueAddress1 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.住所1 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "住所2":
            // The marker value is stored as empty, matching how the query builds the joined 住所
            // column.
            if (NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text) != "以下に掲載がない場合")
            {
              this.valueAddress2 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
              this.result.住所2 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            }
            else
            {
              this.valueAddress2 = "";
              this.result.住所2 = "";
            }
            break;
          case "住所":
            this.valueAddress = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.住所 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "住所カナ1":
            this.valueAddressKana1 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.住所カナ1 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
          case "住所カナ2":
            if (NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text) != "ｲｶﾆｹｲｻｲｶﾞﾅｲﾊﾞｱｲ")
            {
              this.valueAddressKana2 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
              this.result.住所カナ2 = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            }
            else
            {
              this.valueAddressKana2 = "";
              this.result.住所カナ2 = "";
            }
            break;
          case "住所カナ":
            this.valueAddressKana = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            this.result.住所カナ = NsConvert.toString(view.Cells[row, view.Columns[i].Index].Text);
            break;
        }
      }

    }

    private async void btnSearch_Click(object sender, EventArgs e)
    {
      await this.searchProcess();
    }

    /// <summary>
    /// A header click flips that column between descending and ascending; a column with no sort
    /// indicator, or an ascending one, goes to descending. Cancelling the event stops the grid from
    /// handling the header click further.
    /// </summary>
    private void spBankList_CellClick(object sender, CellClickEventArgs e)
    {
      SheetView dataView = this.spList.ActiveSheet;

      if (e.ColumnHeader)
      {
        var column = e.Column;
        var type = dataView.Columns[column].SortIndicator == SortIndicator.Descending ?
          SortIndicator.Ascending : SortIndicator.Descending;

        NsSpread.setSpreadColumnSort(ref this.spList,
          new Dictionary<int, SortIndicator>{{column, type}});

        e.Cancel = true;
      }
    }

    /// <summary>
    /// Double-clicking a data cell does the same as the decision button, setting the same fields in
    /// the same order before the event.
    /// </summary>
    private void spBankList_CellDoubleClick(object sender, CellClickEventArgs e)
    {
      SheetView dataView = this.spList.ActiveSheet;

      //ヘッダー行ダブルクリック時は無視する
      if (e.ColumnHeader)
      {
        e.Cancel = true;
        return;
      }

      // A negative row or column is ignored, leaving the selection unset.
      if (e.Row < 0 || e.Column < 0) return;

      this.SetSearchResult(e.Row);
      this.selectBtn = "1";
      this.booNormalEnd = true;
      this.ThisClose();
    }

    /// <summary>
    /// Uses the active cell rather than a selection range; ActiveRowIndex is -1 when no row is
    /// active, which gets a warning instead of a result.
    /// </summary>
    private void btnDecision_Click(object sender, EventArgs e)
    {
      SheetView view = this.spList.ActiveSheet;

      int row = view.ActiveRowIndex;
      int col = view.ActiveColumnIndex;

      if (row == -1)
      {
        NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK, null);
        return;
      }

      // A selection with no active column is refused with the same message as no selection.
      if (col == -1)
      {
        NsMessageBox.ShowCustomDialog((Form)this.TopLevelControl, "住所を選択してください。", "警告", NsMessageBoxIcon.Warning, NsMessageButtons.OK, null);
        return;
      }

      SetSearchResult(row);
      this.selectBtn = "1";
      this.booNormalEnd = true;
      this.ThisClose();
    }

    /// <summary>
    /// Cancel still sets booNormalEnd but leaves result and the value fields untouched.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
      this.selectBtn = "2";
      this.booNormalEnd = true;
      this.ThisClose();

    }

    /// <summary>
    /// The null-conditional call does nothing when no handler is attached.
    /// </summary>
    private void ThisClose()
    {
      this.FormClose_Eve?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Components such as gcShortcut1 are disposed only on explicit disposal, not from a finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout: a split container with the search panel fixed on top and the grid below,
    /// plus decision and cancel buttons along the bottom, and wires the button and grid click
    /// handlers. Layout is suspended on every container until all children are added, then resumed
    /// in one pass.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (NsSearchAddress));
      this.pnlWrapper = new Panel();
      this.btnCancel = new ucButton();
      this.btnDecision = new ucButton();
      this.spContainer = new SplitContainer();
      this.pnlRoundedSearch = new RoundedPanel();
      this.pnlSearch = new Panel();
      this.chkPref = new GcCheckBox();
      this.lblNotData = new GrapeCity.Win.Buttons.GcLabel();
      this.txtAddr = new ucTextBox();
      this.gcLabel1 = new GrapeCity.Win.Buttons.GcLabel();
      this.btnSearch = new ucButton();
      this.spList = new RalraNo(LegacyBehaviors.None, (object) componentResourceManager.GetObject("spContainer.Panel2.Controls"));
      this.spList_Sheet1 = this.spList.GetSheet(0);
      this.gcShortcut1 = new GrapeCity.Win.Editors.GcShortcut(this.components);
      this.pnlWrapper.SuspendLayout();
      this.spContainer.Panel1.SuspendLayout();
      this.spContainer.Panel2.SuspendLayout();
      this.spContainer.BeginInit();
      this.spContainer.SuspendLayout();
      this.pnlRoundedSearch.SuspendLayout();
      this.pnlSearch.SuspendLayout();
      this.spList.BeginInit();
      this.SuspendLayout();
      this.pnlWrapper.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
      this.pnlWrapper.BackColor = Color.White;
      this.pnlWrapper.Controls.Add(btnCancel);
      this.pnlWrapper.Controls.Add(btnDecision);
      this.pnlWrapper.Controls.Add((Control) this.spContainer);
      this.pnlWrapper.Location = new Point(0, 0);
      this.pnlWrapper.Name = "pnlWrapper";
      this.pnlWrapper.Size = new Size(750, 550);
      this.pnlWrapper.TabIndex = 0;
      //
      // btnCancel
      //
      this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
      this.btnCancel.ApplyStyle = ucButton.ButtonStyle.First;
      this.btnCancel.AutoShrink = true;
      this.btnCancel.BackColorSet.Disable = SystemColors.ControlDark;
      this.btnCancel.BackColorSet.Hover = Color.FromArgb(((int)(((byte)240))), ((int)(((byte)243))), ((int)(((byte)250))));
      this.btnCancel.BackColorSet.Normal = Color.White;
      this.btnCancel.BackColorSet.Selected = Color.FromArgb(((int)(((byte)200))), ((int)(((byte)212))), ((int)(((byte)235))));
      this.btnCancel.BorderColorSet.Disable = SystemColors.ControlDark;
      this.btnCancel.BorderColorSet.Hover = Color.FromArgb(((int)(((byte)115))), ((int)(((byte)159))), ((int)(((byte)238))));
      this.btnCancel.BorderColorSet.Normal = Color.LightGray;
      this.btnCancel.BorderColorSet.Selected = Color.FromArgb(((int)(((byte)115))), ((int)(((byte)159))), ((int)(((byte)238))));
      this.btnCancel.BtnBorder = true;
      this.btnCancel.ContentMargin = new Padding(3, 0, 3, 0);
      this.btnCancel.DebugDisable = true;
      this.btnCancel.DialogResult = DialogResult.None;
      this.btnCancel.EnableIcon = false;
      this.btnCancel.EnableTitle = true;
      this.btnCancel.IconColorSet.Disable = Color.Gray;
      this.btnCancel.IconColorSet.Hover = Color.Empty;
      this.btnCancel.IconColorSet.Normal = Color.FromArgb(((int)(((byte)65))), ((int)(((byte)109))), ((int)(((byte)191))));
      this.btnCancel.IconColorSet.Selected = Color.Empty;
      this.btnCancel.IconKey = IconKey.None;
      this.btnCancel.IconSize = new Size(20, 20);
      this.btnCancel.IconTextSpace = 0;
      this.btnCancel.Location = new Point(195, 510);
      this.btnCancel.Margin = new Padding(10, 0, 0, 0);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Pushable = true;
      this.btnCancel.Shortcut = Keys.None;
      this.btnCancel.Size = new Size(120, 30);
      this.btnCancel.TabIndex = 11;
      this.btnCancel.Title = "キャンセル";
      this.btnCancel.TitleColorSet.Disable = Color.Gray;
      this.btnCancel.TitleColorSet.Hover = Color.Empty;
      this.btnCancel.TitleColorSet.Normal = Color.Black;
      this.btnCancel.TitleColorSet.Selected = Color.Empty;
      this.btnCancel.TitleFont = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
      this.btnCancel.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Justify;
      this.btnCancel.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
      this.btnCancel.ToolTipMessage = "";
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
      //
      // btnDecision
      //
      this.btnDecision.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
      this.btnDecision.ApplyStyle = ucButton.ButtonStyle.Second;
      this.btnDecision.AutoShrink = true;
      this.btnDecision.BackColorSet.Disable = Color.FromArgb(((int)(((byte)35))), ((int)(((byte)37))), ((int)(((byte)65))));
      this.btnDecision.BackColorSet.Hover = Color.FromArgb(((int)(((byte)54))), ((int)(((byte)91))), ((int)(((byte)160))));
      this.btnDecision.BackColorSet.Normal = Color.FromArgb(((int)(((byte)65))), ((int)(((byte)109))), ((int)(((byte)191))));
      this.btnDecision.BackColorSet.Selected = Color.FromArgb(((int)(((byte)42))), ((int)(((byte)73))), ((int)(((byte)130))));
      this.btnDecision.BorderColorSet.Disable = Color.Black;
      this.btnDecision.BorderColorSet.Hover = Color.Black;
      this.btnDecision.BorderColorSet.Normal = Color.FromArgb(((int)(((byte)65))), ((int)(((byte)109))), ((int)(((byte)191))));
      this.btnDecision.BorderColorSet.Selected = Color.FromArgb(((int)(((byte)200))), ((int)(((byte)212))), ((int)(((byte)235))));
      this.btnDecision.BtnBorder = true;
      this.btnDecision.ContentMargin = new Padding(3, 0, 3, 0);
      this.btnDecision.DebugDisable = true;
      this.btnDecision.DialogResult = DialogResult.None;
      this.btnDecision.EnableIcon = false;
      this.btnDecision.EnableTitle = true;
      this.btnDecision.IconColorSet.Disable = Color.Gray;
      this.btnDecision.IconColorSet.Hover = Color.Empty;
      this.btnDecision.IconColorSet.Normal = Color.White;
      this.btnDecision.IconColorSet.Selected = Color.Empty;
      this.btnDecision.IconKey = IconKey.None;
      this.btnDecision.IconSize = new Size(20, 20);
      this.btnDecision.IconTextSpace = 0;
      this.btnDecision.Location = new Point(35, 510);
      this.btnDecision.Margin = new Padding(20, 0, 0, 0);
      this.btnDecision.Name = "btnDecision";
      this.btnDecision.Pushable = true;
      this.btnDecision.Shortcut = Keys.None;
      this.btnDecision.Size = new Size(150, 30);
      this.btnDecision.TabIndex = 10;
      this.btnDecision.Title = "選択を決定する";
      this.btnDecision.TitleColorSet.Disable = SystemColors.GrayText;
      this.btnDecision.TitleColorSet.Hover = Color.Empty;
      this.btnDecision.TitleColorSet.Normal = Color.White;
      this.btnDecision.TitleColorSet.Selected = Color.Empty;
      this.btnDecision.TitleFont = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
      this.btnDecision.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Justify;
      this.btnDecision.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
      this.btnDecision.ToolTipMessage = "";
      this.btnDecision.Click += new EventHandler(this.btnDecision_Click);
      //
      // spContainer
      //
      this.spContainer.Anchor =
        ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom)
        | AnchorStyles.Left)
        | AnchorStyles.Right)));
      this.spContainer.FixedPanel = FixedPanel.Panel1;
      this.spContainer.Location = new Point(0, 14);
      this.spContainer.Name = "spContainer";
      this.spContainer.Orientation = Orientation.Horizontal;
      this.spContainer.Panel1.Controls.Add(this.pnlRoundedSearch);
      this.spContainer.Panel2.Controls.Add(this.spList);
      this.spContainer.Size = new Size(750, 488);
      this.spContainer.SplitterDistance = 115;
      this.spContainer.TabIndex = 9;
      this.spContainer.TabStop = false;
      //
      // pnlRoundedSearch
      //
      this.pnlRoundedSearch.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left)| AnchorStyles.Right));
      this.pnlRoundedSearch.BorderColor = Color.LightGray;
      this.pnlRoundedSearch.BorderThin = 1;
      this.pnlRoundedSearch.Controls.Add(this.pnlSearch);
      this.pnlRoundedSearch.CornerRadius = 3;
      this.pnlRoundedSearch.Location = new Point(35, 4);
      this.pnlRoundedSearch.Name = "pnlRoundedSearch";
      this.pnlRoundedSearch.Size = new Size(681, 106);
      this.pnlRoundedSearch.TabIndex = 8;
      //
      // pnlSearch
      //
      this.pnlSearch.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom)| AnchorStyles.Left)| AnchorStyles.Right));
      this.pnlSearch.BackColor = Color.WhiteSmoke;
      this.pnlSearch.Controls.Add(this.chkPref);
      this.pnlSearch.Controls.Add(this.lblNotData);
      this.pnlSearch.Controls.Add((Control) this.txtAddr);
      this.pnlSearch.Controls.Add(this.gcLabel1);
      this.pnlSearch.Controls.Add(btnSearch);
      this.pnlSearch.Location = new Point(1, 1);
      this.pnlSearch.Name = "pnlSearch";
      this.pnlSearch.Size = new Size(679, 104);
      this.pnlSearch.TabIndex = 0;
      //
      // chkPref
      //
      this.chkPref.AutoSize = true;
      this.chkPref.Font = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
      this.chkPref.Location = new Point(61, 67);
      this.chkPref.Name = "chkPref";
      this.chkPref.Size = new Size(144, 27);
      this.chkPref.TabIndex = 10;
      this.chkPref.Text = "都道府県を含む";
      this.chkPref.UseVisualStyleBackColor = true;
      //
      // lblNotData
      //
      this.lblNotData.AutoShrink = true;
      this.lblNotData.Font = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
      this.lblNotData.ForeColor = Color.Red;
      this.lblNotData.Location = new Point(483, 70);
      this.lblNotData.Name = "lblNotData";
      this.lblNotData.Size = new Size(170, 23);
      this.lblNotData.TabIndex = 9;
      this.lblNotData.Text = "該当の住所はありません。";
      this.lblNotData.TextHAlign = GrapeCity.Win.Common.TextHAlign.Center;
      this.lblNotData.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
      this.lblNotData.Visible = false;
      //
      // txtAddr
      //
      this.txtAddr.AllowDataCheck = true;
      this.txtAddr.AllowNextBackShortCut = true;
      this.txtAddr.AllowSpace = GrapeCity.Win.Editors.AllowSpace.Both;
      this.txtAddr.AllowToolTip = true;
      this.txtAddr.BgColor = Color.White;
      this.txtAddr.Border = true;
      this.txtAddr.BorderColor = Color.LightGray;
      this.txtAddr.CaretHide = false;
      this.txtAddr.Disable = false;
      this.txtAddr.ErrorMessageShow = true;
      this.txtAddr.ErrorMsgFontSize = 0;
      this.txtAddr.ExitOnLastChar = true;
      this.txtAddr.HelpId = "CMN008_001";
      this.txtAddr.HighlightText = true;
      this.txtAddr.ImeMode = ImeMode.Hiragana;
      this.txtAddr.InputText = "";
      this.txtAddr.InputTextFormat = "";
      this.txtAddr.LineSpace = 0;
      this.txtAddr.Location = new Point(61, 23);
      this.txtAddr.Mandatory = false;
      this.txtAddr.Margin = new Padding(0);
      this.txtAddr.MaxLength = 150;
      this.txtAddr.MaxLengthUnit = GrapeCity.Win.Editors.LengthUnit.Byte;
      this.txtAddr.MultiRow = false;
      this.txtAddr.Name = "txtAddr";
      this.txtAddr.PlaceHolderShow = false;
      this.txtAddr.PlaceHolderText = "";
      this.txtAddr.ReadOnly = false;
      this.txtAddr.ScrollBars = ScrollBars.None;
      this.txtAddr.SelectionLength = 0;
      this.txtAddr.SelectionStart = 0;
      this.txtAddr.Size = new Size(492, 30);
      this.txtAddr.TabIndex = 6;
      this.txtAddr.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      this.txtAddr.ToolTipMessage = "";
      //
      // gcLabel1
      //
      this.gcLabel1.AutoShrink = true;
      this.gcLabel1.Font = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
      this.gcLabel1.Location = new Point(15, 24);
      this.gcLabel1.Name = "gcLabel1";
      this.gcLabel1.Size = new Size(43, 29);
      this.gcLabel1.TabIndex = 0;
      this.gcLabel1.Text = "住所";
      this.gcLabel1.TextHAlign = GrapeCity.Win.Common.TextHAlign.Right;
      this.gcLabel1.TextVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
      //
      // btnSearch
      //
      this.btnSearch.ApplyStyle = ucButton.ButtonStyle.Second;
      this.btnSearch.AutoShrink = true;
      this.btnSearch.BackColorSet.Disable = Color.FromArgb(((int)(((byte)35))), ((int)(((byte)37))), ((int)(((byte)65))));
      this.btnSearch.BackColorSet.Hover = Color.FromArgb(((int)(((byte)54))), ((int)(((byte)91))), ((int)(((byte)160))));
      this.btnSearch.BackColorSet.Normal = Color.FromArgb(((int)(((byte)65))), ((int)(((byte)109))), ((int)(((byte)191))));
      this.btnSearch.BackColorSet.Selected = Color.FromArgb(((int)(((byte)42))), ((int)(((byte)73))), ((int)(((byte)130))));
      this.btnSearch.BorderColorSet.Disable = Color.Black;
      this.btnSearch.BorderColorSet.Hover = Color.Black;
      this.btnSearch.BorderColorSet.Normal = Color.FromArgb(((int)(((byte)65))), ((int)(((byte)109))), ((int)(((byte)191))));
      this.btnSearch.BorderColorSet.Selected = Color.FromArgb(((int)(((byte)200))), ((int)(((byte)212))), ((int)(((byte)235))));
      this.btnSearch.BtnBorder = true;
      this.btnSearch.ContentMargin = new Padding(3, 0, 3, 0);
      this.btnSearch.DebugDisable = true;
      this.btnSearch.DialogResult = DialogResult.None;
      this.btnSearch.EnableIcon = true;
      this.btnSearch.EnableTitle = true;
      this.btnSearch.IconColorSet.Disable = Color.Gray;
      this.btnSearch.IconColorSet.Hover = Color.Empty;
      this.btnSearch.IconColorSet.Normal = Color.White;
      this.btnSearch.IconColorSet.Selected = Color.Empty;
      this.btnSearch.IconKey = IconKey.Search;
      this.btnSearch.IconSize = new Size(20, 20);
      this.btnSearch.IconTextSpace = 0;
      this.btnSearch.Location = new Point(573, 24);
      this.btnSearch.Margin = new Padding(20, 0, 0, 0);
      this.btnSearch.Name = "btnSearch";
      this.btnSearch.Pushable = true;
      this.btnSearch.Shortcut = Keys.None;
      this.btnSearch.Size = new Size(80, 30);
      this.btnSearch.TabIndex = 5;
      this.btnSearch.Title = "検索";
      this.btnSearch.TitleColorSet.Disable = SystemColors.GrayText;
      this.btnSearch.TitleColorSet.Hover = Color.Empty;
      this.btnSearch.TitleColorSet.Normal = Color.White;
      this.btnSearch.TitleColorSet.Selected = Color.Empty;
      this.btnSearch.TitleFont = new Font("メイリオ", 12f, FontStyle.Regular, GraphicsUnit.Point, ((byte) (128) ));
      this.btnSearch.TitleHAlign = GrapeCity.Win.Common.TextHAlign.Justify;
      this.btnSearch.TitleVAlign = GrapeCity.Win.Common.TextVAlign.Middle;
      this.btnSearch.ToolTipMessage = "";
      this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
      //
      // spList
      //
      this.spList.AccessibleDescription = "spList, Sheet1, Row 0, Column 0";
      this.spList.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
      this.spList.Font = new Font("ＭＳ Ｐゴシック", 11f);
      this.spList.Location = new Point(0, 0);
      this.spList.Name = "spList";
      this.spList.Size = new Size(750, 369);
      this.spList.TabIndex = 4;
      this.spList.TabStop = false;
      this.spList.CellClick += new CellClickEventHandler(this.spBankList_CellClick);
      this.spList.CellDoubleClick += new CellClickEventHandler(this.spBankList_CellDoubleClick);
      //
      // NsSearchAddress
      //
      this.AutoScaleDimensions = new SizeF(7f, 15f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.pnlWrapper);
      this.Name = "NsSearchAddress";
      this.Size = new Size(750, 550);
      this.pnlWrapper.ResumeLayout(false);
      this.spContainer.Panel1.ResumeLayout(false);
      this.spContainer.Panel2.ResumeLayout(false);
      this.spContainer.EndInit();
      this.spContainer.ResumeLayout(false);
      this.pnlRoundedSearch.ResumeLayout(false);
      this.pnlSearch.ResumeLayout(false);
      this.pnlSearch.PerformLayout();
      this.spList.EndInit();
      this.ResumeLayout(false);
    }
  }
}

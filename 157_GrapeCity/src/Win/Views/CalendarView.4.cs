/*
 * Exposes the calendar's settings and reacts to changes in its styles, routing each setting either
 * to a field of its own or to the month and year unit collections. Most shared settings are read
 * from MonthDatas and written to both MonthDatas and YearDatas, so both stay in step whichever
 * CalendarType is active. Settings whose meaning depends on the mode (focus, selection, min/max
 * dates, first month) go to MonthDatas in MonthDay mode and to YearDatas.Selector otherwise.
 * Setters that can change sizes call RefreshLayout, while those that only change appearance
 * repaint the view when it is attached. Style setters unhook the old object's change event before
 * hooking the new one, and the collection handlers clear any style reference whose object was
 * removed from its collection. PreferredSize builds the whole control size from
 * GetUnitPreferredSize plus grid spacing, margins, navigator, border, bevel and the today legend.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using GrapeCity.Win.Common;
	using GrapeCity.Win.Calendar;

    internal partial class CalendarView : GrapeCity.Win.Views.BaseView
    {
        internal partial class CalendarData : BaseViewData
        {
			#region CalendarData 拡張プロパティ

			/// <summary>
			/// スタイル コレクションを取得または設定します。
			/// </summary>
			public virtual SubStyleCollection SubStyles
			{
				get { return this._subStyles; }
				// Before the collection is replaced, any selection, trailing or holiday sub-style
				// that belongs to the outgoing collection is cleared, so that no reference is left
				// pointing into a collection this object no longer watches. The old collection's
				// handler is then removed so its later changes no longer reach
				// OnSubStylesCollectionChanged.
				set
				{
					if (this._subStyles != null)
					{
						if (this._subStyles.IndexOf(this.SelectionStyle) != -1) this.SelectionStyle = null;
						if (this._subStyles.IndexOf(this.TrailingStyle) != -1) this.TrailingStyle = null;
						if (this.HolidayStyles != null)
						{
							// Holiday entries keep their own SubStyle reference, so each one is
							// checked against the outgoing collection in the same way.
							for (int i = 0; i < this.HolidayStyles.Count; i++)
							{
								if (this._subStyles.IndexOf(this.HolidayStyles[i].SubStyle) != -1) this.HolidayStyles[i].SubStyle = null;
							}
						}
						// パフォーマンス向上
						this._subStyles.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(this.OnSubStylesCollectionChanged);
					}
					// A null value is accepted; in that case no CollectionChanged handler is
					// hooked, and the next set skips the cleanup block.
					this._subStyles = value;
					if (this._subStyles != null)
					{
						// パフォーマンス向上
						this._subStyles.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(this.OnSubStylesCollectionChanged);
					}
				}
			}

			/// <summary>
			/// 前月/翌月となる循環カレンダーの日付のスタイルを取得または設定します。
			/// </summary>
			public GrapeCity.Win.Calendar.SubStyle TrailingStyle
			{
				get { return this._trailingStyle; }
				set
				{
					// Taken as a whole, this condition is a reference-equality test between value
					// and the current field. Returning early means that assigning the same style
					// twice does not unhook and rehook the handler and does not repaint.
					if ((value == null && this._trailingStyle == null) || 
						(value != null && this._trailingStyle != null && this._trailingStyle == value)) return;
					// パフォーマンス向上
					if (this._trailingStyle != null)
					{
						// The handler is removed from the outgoing style before the field changes;
						// otherwise that style's later edits would still repaint this calendar.
						this._trailingStyle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.TrailingStylePropertyChanged);
					}
					this._trailingStyle = value;
					if (this._trailingStyle != null)
					{
						this._trailingStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.TrailingStylePropertyChanged);
					}

					// A trailing-style change only repaints the client area and does not call
					// RefreshLayout, and only when a view is attached.
					if (this.IsAttached)
                    {
						this.View.Refresh(this.View.ClientRectangle, false, true, true);
                    }
				}
			}


			/// <summary>
			/// 背景やボーダー、ナビゲータのスタイルの初期値をコントロールのスタイルからコピーするか、
			/// あるいはデフォルトのスタイルを用いるかを示す値を取得または設定します。<para/>
			/// 有効にした場合は、コントロールのスタイルを元に描画されます。<para/>
			/// 無効にした場合は、デフォルトのスタイルを元に描画されます。
			/// </summary>
			public bool UseControlStyle
			{
				get { return this._useControlStyle; }
				set
				{
					// Assigning the current value does nothing, which avoids a needless
					// RefreshLayout.
					if (value != this._useControlStyle)
					{
						this._useControlStyle = value;
						this.RefreshLayout();
					}
				}
			}


			/// <summary>
			/// 年表示・年月表示用のデータ群を取得します。
			/// </summary>
			public CalendarData.YearDataCollection YearDatas
			{
				get
				{
					// The collection is created lazily on first access. Its SelectedDateChanged
					// and FocusedDateChanged events are hooked only here, so each instance is
					// subscribed exactly once.
					if (this._yearDatas == null)
					{
						this._yearDatas = new YearDataCollection(this);
						this._yearDatas.SelectedDateChanged += new EventHandler(this.UnitDatasSelectedDateChanged);
						this._yearDatas.FocusedDateChanged += new EventHandler(this.UnitDatasFocusDateChanged);
					}
					return this._yearDatas;
				}
			}

			/// <summary>
			/// 前後に移動するボタンと検索ボタンを表示するかどうかを示す値を取得または設定します。<para/>
			/// 有効にすると表示されます。
			/// </summary>
			public bool ShowZoomButton
			{
				get { return this._showZoomButton; }
				set
				{
					if (value != this._showZoomButton)
					{
						this._showZoomButton = value;
						// When attached, the view's scroll bar data receives the same flag so its
						// buttons match. When detached, only the field is stored, but
						// RefreshLayout still runs.
						if (this.IsAttached)
						{
							// NavButtonを更新、同期する
							((CalendarView)this.View).ScrollBar.Data.ShowZoomButton = value;
						}
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// このコントロールの表示形式を取得または設定します。<para/>
			/// 表示形式は、月表示モード、年表示モード、年月表示モードのいずれかです。 
			/// </summary>
			public virtual CalendarType CalendarType
			{
				get 
				{
					// While the owning CalendarView has _preventCalendarTypeChanged set, the
					// getter returns the pending cached value. Callers therefore see the requested
					// type even though _calendarType has not changed yet.
					if (this.IsAttached && this.View is GrapeCity.Win.Views.CalendarView && ((CalendarView)this.View)._preventCalendarTypeChanged)
					{
						return this._cachedCalendarType;
					}
					return this._calendarType; 
				}
                set
                {
					// The comparison uses _calendarType, not the cached value. While changes are
					// blocked, the new value is only recorded and flagged as pending. Otherwise it
					// is applied at once, the cache is synced, and OnCalendarTypeChanged runs.
					// Example: while blocked, setting YearMonth over MonthDay leaves _calendarType
					// as MonthDay, the getter reports YearMonth, and DelayChangeCalendarType
					// applies it later.
					if (this._calendarType != value)
					{
						if (this.IsAttached && this.View is GrapeCity.Win.Views.CalendarView && ((CalendarView)this.View)._preventCalendarTypeChanged)
						{
							this._delayChangeCalendarType = true;
							this._cachedCalendarType = value;
						}
						else
						{
							this._calendarType = value;
							this._cachedCalendarType = value;
							this.OnCalendarTypeChanged();
						}
					}
                }
			}

			/// <summary>
			/// Replays a pending type change through the CalendarType setter and then clears the
			/// pending flag. It must be called after the view's prevention flag is off. If it is
			/// still on, the setter defers again and the next line clears the pending flag anyway.
			/// </summary>
			internal void DelayChangeCalendarType()
            {
				if (this._delayChangeCalendarType)
				{
					this.CalendarType = this._cachedCalendarType;
					this._delayChangeCalendarType = false;
				}
            }

			/// <summary>
			/// 各月データを取得します。
			/// </summary>
			internal CalendarData.MonthDataCollection MonthDatas
			{
				get
				{
					// Created lazily like YearDatas, but no events are hooked here.
					if (this._monthDatas == null)
					{
						this._monthDatas = new MonthDataCollection(this);
					}
					return this._monthDatas;
				}
			}

			/// <summary>
			/// 推奨サイズを取得します。
			/// </summary>
			[Browsable(false)]
			public Size PreferredSize
			{
				get
				{
					// The unit size is the larger of the month and year unit sizes in each
					// dimension, so the result fits whichever mode is shown.
					Size monthSize = this.GetUnitPreferredSize();

					// Units are laid out in a grid with InnerSpace between neighbours only, hence
					// count minus one gaps. Example: 3 columns of 180 px, InnerSpace width 10 and
					// margins 5 + 5 give 540 + 20 + 10 = 570. With 0 columns the gap term becomes
					// negative, giving minus InnerSpace.Width plus the margins.
					int width = this.CalendarDimensions.Width * monthSize.Width +
									(this.CalendarDimensions.Width - 1) * this.InnerSpace.Width +
									this.CalendarMargins.Left + this.CalendarMargins.Right;

					int height = this.CalendarDimensions.Height * monthSize.Height +
									(this.CalendarDimensions.Height - 1) * this.InnerSpace.Height +
									this.CalendarMargins.Top + this.CalendarMargins.Bottom;

					// NavigatorOrientationに含めるように、下記パラメータ追加
					if (this.ShowNavigator == CalendarNavigators.Buttons || 
						this.ShowNavigator == CalendarNavigators.ScrollBar)
					{
						// Only the Buttons and ScrollBar navigators add space, one scroll bar
						// thickness on one axis.
						if (this.NavigatorOrientation == NavigatorOrientation.Left ||
							this.NavigatorOrientation == NavigatorOrientation.Right)
						{
							// A Left or Right navigator widens the control by the system vertical
							// scroll bar width.
							width += (this.NavigatorOrientation == NavigatorOrientation.Left || this.NavigatorOrientation == NavigatorOrientation.Right) ? 
								SystemInformation.VerticalScrollBarWidth : SystemInformation.HorizontalScrollBarHeight;
						}
						else
						{
							// Here the orientation is neither Left nor Right, so the ternary
							// always yields HorizontalScrollBarHeight and the height grows by that
							// amount.
							height += this.NavigatorOrientation == NavigatorOrientation.Left ?
								SystemInformation.VerticalScrollBarWidth : SystemInformation.HorizontalScrollBarHeight;
						}
					}

					// The control style supplies both the border style used in UseControlStyle
					// mode and the bevel width used below.
					Style controlStyle = this.MonthDatas.GetControlStyle();

					// 2005/12/10 FlatスタイルだけはXPモードで大きさが変わる
					BorderStyle border = this.UseControlStyle ? controlStyle.BorderStyle : this.BorderStyle;
					int bw = border switch
					{
						BorderStyle.Fixed3D => 2,
						BorderStyle.FixedSingle => 1,
						_ => 0,
					};
					bool isThemeActived = this.IsAttached ? this.View.IsThemeActived : false;
					if (border == BorderStyle.Fixed3D && this.RenderWithXPThemeStyle(isThemeActived)) bw = 1;

					int bev = controlStyle.Bevel.Width;
					// The bevel's magnitude counts only when UseControlStyle is on; for example, a
					// bevel of -3 gives a margin of 3.
					int margin = !this.UseControlStyle ? 0 : (bev < 0 ? -bev : bev);

					// 縦横のサイズに余白と枠線サイズを追加
					width += 2 * margin + 2 * bw;
					height += 2 * margin + 2 * bw;

					// The today legend adds its preferred height below the units. The width is
					// raised to the legend's preferred width whenever the calendar alone would be
					// narrower.
					if (this.ShowToday)
					{
						// 今日ラベル分の高さを加算
						height += this.TodayLegend.PreferredHeight;

						// カレンダーの幅が今日ラベルの幅に満たない場合は補正する
						int legendWidth = this.TodayLegend.PreferredWidth;
						if (width < legendWidth)
						{
							// 明示的な横幅の指定無しにカレンダーを配置した場合スクロールバーが現れるのを防ぐ
							// カレンダーの幅が強制的に拡張されるので横方向がスクロール不能になる
							width = legendWidth;
						}
					}

					return new Size(width, height);
				}
            }


			/// <summary>
			/// フォーカスを表示するかどうかを示す値を取得します。
			/// </summary>
			internal bool DrawFocus
			{
				get
				{
					// A detached data object never draws focus.
					if (!this.IsAttached) return false;

					// 2006/01/11 コントローラに貼り付けて検索するウィンドウで、フォーカスがついてしまう
					if (this.View.Container != null && this.View.Container is IGrapeCityContainer)
					{
						IGrapeCityContainer gcc = (IGrapeCityContainer)this.View.Container;

						// デザイン中は非表示
						if (gcc.DesignMode) return false;

						if (gcc.Control.Focused) return true;
						return false;
					}
					return this.View.Enabled;
				}
			}

			/// <summary>
			/// 背景色を取得または設定します。
			/// </summary>
			public override System.Drawing.Color BackColor
			{
				get
				{
					return base.BackColor;
				}
				set
				{
					// The comparison uses the incoming value, and Empty is then replaced by
					// DefaultBackColor. This setter therefore never stores Color.Empty.
					if (value != base.BackColor)
					{
						// NTSレポート37283対応2:Empty設定時の未定義値対応 2007/10/15
						if (value == System.Drawing.Color.Empty) value = this.DefaultBackColor;

						base.BackColor = value;

						// A color change only repaints and does not re-lay out.
						if (this.IsAttached) this.View.Refresh(this.View.ClientRectangle, false, true, true);
					}
				}
			}


			/// <summary>
			/// デフォルトのBackColorを取得します。
			/// </summary>
			internal System.Drawing.Color DefaultBackColor
			{
				get { return SystemColors.Window; }
			}


			/// <summary>
			/// 背景画像を取得または設定します。
			/// </summary>
			public new System.Drawing.Bitmap BackgroundImage
			{
				get
				{
					return base.BackgroundImage;
				}
				set
				{
					// Passes straight to the base property with no layout or repaint call here.
					base.BackgroundImage = value;
				}
			}

			/// <summary>
			/// フォントを取得または設定します。
			/// </summary>
			public override Font Font
			{
				get
				{
					return base.Font;
				}
				set
				{
					// A font change triggers RefreshLayout only when the value differs from the
					// current font.
					if (value != base.Font)
					{
						base.Font = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// 選択対象として表示される日付範囲を取得または設定します。
			/// </summary>
			public AllowSelection AllowSelection
			{
				// As with most forwarded settings below, the getter reads MonthDatas alone, and
				// the setter writes both collections so a later CalendarType switch shows the same
				// value.
				get { return this.MonthDatas.AllowSelection; }
				set
				{
					this.MonthDatas.AllowSelection = value;
					this.YearDatas.AllowSelection = value;
				}
			}

			/// <summary>
			/// コントロールの境界線のスタイルを取得または設定します。
			/// </summary>
			public System.Windows.Forms.BorderStyle BorderStyle
			{
				get { return this._borderStyle; }
				set
				{
					// Undefined enum values are rejected with ArgumentException before any
					// comparison or layout work.
					if (!Enum.IsDefined(typeof(System.Windows.Forms.BorderStyle), value)) throw new ArgumentException();

					if (value != this._borderStyle)
					{
						this._borderStyle = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// コントロールをクライアント領域のいくつのカレンダー領域に分割するかを指定した値を取得または設定します。<para/>
			/// 大きさの指定の際には、最初の値が列数を表す横方向、次の値が行数を表す縦方向となります。
			/// </summary>
			public Size CalendarDimensions
			{
				get { return this.MonthDatas.CalendarDimensions; }
				set
				{
					// 再描画を防止して、表示更新が頻発するのを防ぐ（カレンダー数、余白、枠だけ描画）
					if (this.IsAttached) 
					{
						this.View.SuspendLayout();
					}
					this.MonthDatas.CalendarDimensions = value;
					this.YearDatas.CalendarDimensions = value;
					if (this.IsAttached)
					{
						this.View.ResumeLayout();
					}
				}
			}

			/// <summary>
			/// カレンダーをコントロール内に表示する場合の、コントロール外周の余白サイズを取得または設定します。
			/// </summary>
			public GrapeCity.Win.Common.Margins CalendarMargins
			{
				// There is no equality check, so every assignment, even of the same margins, runs
				// RefreshLayout.
				get { return this._calendarMargins; }
				set
				{
					this._calendarMargins = value;
					this.RefreshLayout();
				}
			}

			/// <summary>
			/// カレンダーにおける年を取得または設定します。
			/// </summary>
			public CalendarYear CalendarYear
			{
				get { return this.MonthDatas.CalendarYear; }
				set
				{
					this.MonthDatas.CalendarYear = value;
					this.YearDatas.CalendarYear = value;
				}
			}

			/// <summary>
			/// カレンダーの移動時にスクロールアニメーションを有効にするかを示す値を取得または設定します。
			/// </summary>
			public bool EnableScrollAnimation
			{
				get { return this._enableScrollAnimation; }
				// The value is only stored; nothing is refreshed.
				set { this._enableScrollAnimation = value; }
			}

			/// <summary>
			/// 表示行数が6行に満たない月が表示された場合に、末尾に空行を表示するかどうかを設定します。
			/// </summary>
			public EmptyRows EmptyRows
			{
				get
				{
					// This setting exists only on the month units, so YearDatas is not touched.
					return this.MonthDatas.EmptyRows;
				}
				set { this.MonthDatas.EmptyRows = value; }
			}

			/// <summary>
			/// 週の最初の曜日を表す値を取得または設定します。
			/// </summary>
			public GrapeCity.Win.Calendar.DayOfWeek FirstDayOfWeek
			{
				get { return this.MonthDatas.FirstDayOfWeek; }
				set { this.MonthDatas.FirstDayOfWeek = value; }
			}

			/// <summary>
			/// 年度の最初の月を表す値を取得または設定します。
			/// </summary>
			public Months FirstFiscalMonth
			{
				get { return this.MonthDatas.FirstFiscalMonth; }
				set
				{
					this.MonthDatas.FirstFiscalMonth = value;
					this.YearDatas.FirstFiscalMonth = value;
				}
			}


			/// <summary>
			/// 最初に表示される月を表す値を取得または設定します。
			/// </summary>
			public Months FirstMonthInView
			{
				get
				{
					// The value is taken from the month units in MonthDay mode and from the year
					// selector in the other modes. The setter routes the same way, so a value set
					// in one mode is not copied to the other.
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.FirstMonthInView;
					}
					else
					{
						return this.YearDatas.Selector.FirstMonthInView;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						this.MonthDatas.FirstMonthInView = value;
					}
					else
					{
						this.YearDatas.Selector.FirstMonthInView = value;
					}
				}
			}

			/// <summary>
			/// フォーカスのある項目の日付を取得または設定します。
			/// </summary>
			public DateTime FocusDate
			{
				get
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.FocusDate;
					}
					else
					{
						// In year-style modes the focused item of the year selector stands for the
						// focus date.
						return this.YearDatas.Selector.FocusedItem;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						this.MonthDatas.FocusDate = value;
					}
					else
					{
						this.YearDatas.Selector.FocusedItem = value;
					}
				}
			}


			/// <summary>
			/// フォーカス枠の描画方法を設定します。
			/// </summary>
			public FocusRectangle FocusRectangle
			{
				get { return this.MonthDatas.FocusRectangle; }
				set
				{
					this.MonthDatas.FocusRectangle = value;
					this.YearDatas.FocusRectangle = value;
				}
			}

			/// <summary>
			/// ヘッダに表示する書式を取得または設定します。<para/>
			/// 暗黙的なプロパティ値のクリアは、全年月書式の共有設定を無効にするため、実行されません。
			/// </summary>
			public String HeaderFormat
			{
				get { return this.MonthDatas.HeaderFormat; }
				// Only the month units hold a header format; YearDatas keeps its own
				// YearMonthFormat below.
				set { this.MonthDatas.HeaderFormat = value; }
			}

			/// <summary>
			/// 今日ラベルに表示する書式を取得または設定します。
			/// </summary>
			public String TodayFormat
			{
				get { return this._todayFormat; }
				set
				{
					// TodayFormat is stored here rather than forwarded, and a change re-lays out
					// because the today legend can change size.
					if (this._todayFormat != value)
					{
						this._todayFormat = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// ヘッダの高さを取得または設定します。
			/// </summary>
			public int HeaderHeight
			{
				get { return this.MonthDatas.HeaderHeight; }
				set
				{
					this.MonthDatas.HeaderHeight = value;
					this.YearDatas.HeaderHeight = value;
				}
			}

			/// <summary>
			/// ヘッダの前月/翌月移動ボタンの幅を取得または設定します。
			/// </summary>
			public int ButtonWidth
			{
				get { return this.MonthDatas.ButtonWidth; }
				set
				{
					this.MonthDatas.ButtonWidth = value;
					this.YearDatas.ButtonWidth = value;
				}
			}

			/// <summary>
			/// カレンダーが表示可能な最大日付を取得または設定します。<para/>
			/// 表示可能な最も遅い日付より遅い日付を設定すると、表示可能な最も遅い日付に変更されます。
			/// </summary>
			public DateTime MaxDate
			{
				get
				{
					// The date limits are stored separately per mode, so the active CalendarType
					// at the time of the call decides which pair is read or written.
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.MaxDate;
					}
					else
					{
						return this.YearDatas.MaxDate;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						this.MonthDatas.MaxDate = value;
					}
					else
					{
						this.YearDatas.MaxDate = value;
					}
				}
			}

			/// <summary>
			/// カレンダーが表示可能な最小の日付を取得または設定します。<para/>
			/// 表示可能な最も早い日付より早い日付を設定すると、表示可能な最も早い日付に変更されます。
			/// </summary>
			public DateTime MinDate
			{
				get
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.MinDate;
					}
					else
					{
						return this.YearDatas.MinDate;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						this.MonthDatas.MinDate = value;
					}
					else
					{
						this.YearDatas.MinDate = value;
					}
				}
			}
			/// <summary>
			/// 月の各タイトル、ヘッダ、アイテムといった領域の、相互の余白を指定する値を取得または設定します。
			/// </summary>
			public GrapeCity.Win.Common.Margins MonthMargins
			{
				get { return this.MonthDatas.MonthMargins; }
				set
				{
					this.MonthDatas.MonthMargins = value;
					// The year units receive the same margins under their InnerMargins property.
					this.YearDatas.InnerMargins = value;
				}
			}

			/// <summary>
			/// 月表示における、月と月の間隔を取得または設定します。
			/// </summary>
			public Size InnerSpace
			{
				get { return this._innerSpace; }
				set
				{
					// InnerSpace feeds the PreferredSize gap term, so a change re-lays out; an
					// equal value is ignored.
					if (this._innerSpace != value)
					{
						this._innerSpace = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// ナビゲータを表示する場合のオリエンテーションを表す値を取得または設定します。
			/// </summary>
			public NavigatorOrientation NavigatorOrientation
			{
				get { return this._navigatorOrientation; }
				set
				{
					if (!Enum.IsDefined(typeof(NavigatorOrientation), value)) throw new ArgumentException();

					// Like BorderStyle, the value is validated before it is compared, and only a
					// real change re-lays out.
					if (this._navigatorOrientation != value)
					{
						this._navigatorOrientation = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// ツールチップの表示内容のオーバーライドを取得または設定します。<para/>
			/// この文字列は指定された書式の中に含まれます。<para/>
			/// デフォルトは""で、ツールチップの表示内容はFormatに応じて決定されます。
			/// </summary>
			public string OverrideTipText
			{
				get { return this.MonthDatas.OverrideTipText; }
				set { this.MonthDatas.OverrideTipText = value; }
			}

			/// <summary>
			/// スクロール・矢印ボタンクリックによる、スクロールの速度(ミリ秒)を取得または設定します。
			/// </summary>
			public int ScrollRate
			{
				get { return this.MonthDatas.ScrollRate; }
				set
				{
					this.MonthDatas.ScrollRate = value;
					this.YearDatas.ScrollRate = value;
				}
			}

			/// <summary>
			/// スクロール時に表示されるツールチップの表示位置を取得または設定します。<para/>
			/// 既定値は、スクロールバーの下側部分に表示する<see cref="GrapeCity.Win.Calendar.ScrollTipAlignment.ScrollBar"/>です。<para/>
			/// 矢印ボタンの設置されていない側に表示したい場合は<see cref="GrapeCity.Win.Calendar.ScrollTipAlignment.Opposite"/>を指定します。<para/>
			/// 下段の中央に表示したい場合は<see cref="GrapeCity.Win.Calendar.ScrollTipAlignment.Bottom"/>を指定します。
			/// </summary>
			public ScrollTipAlignment ScrollTipAlign
			{
				get { return this._scrollTipAlign; }
				set
				{
					if (!Enum.IsDefined(typeof(ScrollTipAlignment), value)) throw new ArgumentException();
					// The value is validated and stored; no refresh follows.
					this._scrollTipAlign = value;
				}
			}

			/// <summary>
			/// 選択日付を取得または設定します。<para/>
			/// 表示形式が年月表示モードの場合は、月の1日を表す値を返します。<para/>
			/// 表示形式が年表示モードの場合は、年の1月1日を表す値を返します。
			/// </summary>
			public DateTimeEx SelectedDate
			{
				get
				{
					// In year-style modes the selector's SelectedDate is used, which the summary
					// describes as the first day of the month or year.
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.SelectedDate;
					}
					else
					{
						return this.YearDatas.Selector.SelectedDate;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						this.MonthDatas.SelectedDate = value;
					}
					else
					{
						this.YearDatas.Selector.SelectedDate = value;
					}
				}
			}

			/// <summary>
			/// 日付の選択方法を取得または設定します。
			/// </summary>
			public GrapeCity.Win.Calendar.SelectionMode SelectionMode
			{
				get { return this.MonthDatas.SelectionMode; }
				set
				{
					this.MonthDatas.SelectionMode = value;
					this.YearDatas.SelectionMode = value;
				}
			}

			/// <summary>
			/// 表示している月の選択日付コレクションを取得または設定します。
			/// </summary>
			public SelectionCollection Selections
			{
				get
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						return this.MonthDatas.Selections;
					}
					else
					{
						return this.YearDatas.Selector.Selections;
					}
				}
				set
				{
					if (this.CalendarType == CalendarType.MonthDay)
					{
						// In MonthDay mode, assigning null over null or a collection that Equals
						// the current one is ignored. Anything else replaces
						// MonthDatas.Selections.
						if (this.MonthDatas.Selections == null && value == null) return;
						if (this.MonthDatas.Selections != null && this.MonthDatas.Selections.Equals(value)) return;
						this.MonthDatas.Selections = value;
					}
					else
					{
						if (this.YearDatas.Selector.Selections == null && value == null) return;
						// In year-style modes the test is by reference. The incoming dates are
						// copied into an array and loaded into the selector's existing collection,
						// so the selector keeps its own collection instance. Null loads an empty
						// array and so clears the selection. Example: a value holding 2 dates
						// produces a 2-element array.
						if ((this.YearDatas.Selector.Selections != null && this.YearDatas.Selector.Selections == value)) return;
						DateTime[] selectedDates;
						if (value != null)
						{
							selectedDates = new DateTime[value.Count];
							value.CopyTo(selectedDates);
						}
						else
						{
							selectedDates = new DateTime[0];
						}
						this.YearDatas.Selector.Selections.RefreshCollection(selectedDates);
					}
				}
			}

			/// <summary>
			/// ショートカットメニューを表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public bool ShowContextMenu
			{
				get { return this.MonthDatas.ShowContextMenu; }
				set
				{
					this.MonthDatas.ShowContextMenu = value;
					this.YearDatas.ShowContextMenu = value;
				}
			}

			/// <summary>
			/// ショートカットメニューの表示内容設定を取得または設定します。
			/// </summary>
			public CalendarContextMenuContent ContextMenuContent
			{
				get { return this.MonthDatas.ContextMenuContent; }
				set
				{
					this.MonthDatas.ContextMenuContent = value;
					this.YearDatas.ContextMenuContent = value;
				}
			}

			/// <summary>
			/// ヘッダを表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public bool ShowHeader
			{
				get { return this.MonthDatas.ShowHeader; }
				set
				{
					this.MonthDatas.ShowHeader = value;
					this.YearDatas.ShowHeader = value;
				}
			}

			/// <summary>
			/// ナビゲータを表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public CalendarNavigators ShowNavigator
			{
				get { return this.MonthDatas.ShowNavigator; }
				set
				{
					this.MonthDatas.ShowNavigator = value;
					this.YearDatas.ShowNavigator = value;
				}
			}

			/// <summary>
			/// 年月フォーマットをドロップダウンリストで表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public bool ShowNavigationPopupList
			{
				get { return this.MonthDatas.ShowNavigationPopupList; }
				set
				{
					this.MonthDatas.ShowNavigationPopupList = value;
					this.YearDatas.ShowNavigationPopupList = value;
				}
			}
			/// <summary>
			/// スクロールバーを使った移動時に、ヒントを表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public bool ShowScrollTip
			{
				get { return this._showScrollTip; }
				// Only stored; no refresh.
				set { this._showScrollTip = value; }
			}

			/// <summary>
			/// 月末日が前月/翌月になる場合に表示するかどうかを指定する値を取得または設定します。
			/// </summary>
			public bool ShowTrailing
			{
				get { return this.MonthDatas.ShowTrailing; }
				set { this.MonthDatas.ShowTrailing = value; }
			}


			/// <summary>
			/// マウス入力におけるツールチップ表示およびスクロールバーの動作等のインターバルを取得または設定します。<para/>
			/// デフォルトは500ミリ秒です。
			/// </summary>
			public int TipInterval
			{
				get { return this.MonthDatas.TipInterval; }
				set
				{
					this.MonthDatas.TipInterval = value;
					this.YearDatas.TipInterval = value;
				}
			}

			/// <summary>
			/// 年月タイトルのスタイルを取得または設定します。
			/// </summary>
			public Style TitleStyle
			{
				get { return this.MonthDatas.TitleStyle; }
				set { this.MonthDatas.TitleStyle = value; }
			}

			/// <summary>
			/// 週の日付スタイルを取得または設定します。
			/// </summary>
			public WeekdaysStyle Weekdays
			{
				get { return this.MonthDatas.Weekdays; }
				set { this.MonthDatas.Weekdays = value; }
			}

			/// <summary>
			/// 本日のマークを表示するかどうかを設定します。
			/// </summary>
			public bool ShowTodayMark
			{
				get { return this.MonthDatas.ShowTodayMark; }
				set
				{
					// The legend image flag and the month units' mark flag are set together so the
					// legend and the cells agree.
					this.TodayLegend.ShowImage = value;
					this.MonthDatas.ShowTodayMark = value;
				}
			}

			/// <summary>
			/// 本日のマークの色を取得または設定します。
			/// </summary>
			public Color TodayMarkColor
			{
				get { return this.MonthDatas.TodayMarkColor; }
				set { this.MonthDatas.TodayMarkColor = value; }
			}

			/// <summary>
			/// 本日のマークのデフォルトの色を取得します。
			/// </summary>
			internal Color DefaultTodayMarkColor
			{
				// A fixed default color, independent of system colors.
				get { return Color.Brown; }
			}

			/// <summary>
			/// 各週の通し番号を表示するかどうかを示す値を取得または設定します。
			/// </summary>
			public bool ShowWeekNumber
			{
				get { return this.MonthDatas.ShowWeekNumber; }
				set { this.MonthDatas.ShowWeekNumber = value; }
			}

			/// <summary>
			/// 六曜の表示方法を取得または設定します。
			/// </summary>
			public Rokuyous ShowRokuyou
			{
				get { return this.MonthDatas.ShowRokuyou; }
				set { this.MonthDatas.ShowRokuyou = value; }
			}

			/// <summary>
			/// 六曜を表示する位置を取得または設定します。
			/// </summary>
			public RokuyouAlignment RokuyouAlignment
			{
				get { return this.MonthDatas.RokuyouAlignment; }
				set { this.MonthDatas.RokuyouAlignment = value; }
			}

			/// <summary>
			/// 六曜の表示パーセンテージ(1～100)を取得または設定します。
			/// </summary>
			public int RokuyouFontScale
			{
				get { return this.MonthDatas.RokuyouFontScale; }
				set { this.MonthDatas.RokuyouFontScale = value; }
			}

			/// <summary>
			/// 各週の通し番号の表示幅を取得または設定します。<para/>
			/// 指定する値は0以上の数である必要があります。
			/// </summary>
			internal int WeekIndexWidth
			{
				get { return this.MonthDatas.WeekIndexWidth; }
				set { this.MonthDatas.WeekIndexWidth = value; }
			}

			/// <summary>
			/// 各週の通し番号のスタイルを表す値を取得または設定します。
			/// </summary>
			internal Style WeekIndexStyle
			{
				get { return this.MonthDatas.WeekIndexStyle; }
				set { this.MonthDatas.WeekIndexStyle = value; }
			}

			/// <summary>
			/// 作業用の選択日付セットを取得または設定します。<para/>
			/// OnMouseMove で使われています。
			/// </summary>
			internal SelectionCollection TempSelections
			{
				get { return this.MonthDatas.TempSelections; }
				set { this.MonthDatas.TempSelections = value; }
			}

			/// <summary>
			/// 複数の日付を選択可能にした時、最大いくつまで選択できるかを取得・設定します。
			/// </summary>
			public int MaxSelectionCount
			{
				get { return this.MonthDatas.MaxSelectionCount; }
				set
				{
					this.MonthDatas.MaxSelectionCount = value;
					// In year modes the limit lives on the selector, so it is written there rather
					// than on YearDatas itself.
					this.YearDatas.Selector.MaxSelectionCount = value;
				}
			}

			/// <summary>
			/// 表示方法を示す値を取得または設定します。
			/// </summary>
			public FlatStyle FlatStyle
			{
				get { return this.MonthDatas.FlatStyle; }
				set
				{
					// When attached, the scroll bar's navigator buttons are kept in sync before
					// both unit collections are updated.
					if (this.IsAttached)
					{
						// NavButtonを更新、同期する
						((CalendarView)this.View).ScrollBar.Data.FlatStyle = value;
					}
					this.MonthDatas.FlatStyle = value;
					this.YearDatas.FlatStyle = value;
				}
			}

			/// <summary>
			/// ヘッダーフォーマットの適用状態を取得または設定します。
			/// </summary>
			public bool UseHeaderFormat
			{
				get
				{
					return this.MonthDatas.UseHeaderFormat;
				}
				set
				{
					this.MonthDatas.UseHeaderFormat = value;
				}
			}

			/// <summary>
			/// フラットスタイルで、コントロールに単色の枠を付けるときの色を取得/設定します。
			/// </summary>
			/// <remarks>
			/// NTSレポート37283対応1: バックカラーのカスタム化 2007/10/15
			/// </remarks>
			public System.Drawing.Color SingleBorderColor
            {
				get
				{
					// Color.Empty in the field means "not customised", so the getter returns
					// DefaultSingleBorderColor (SystemColors.WindowFrame unless overridden)
					// instead.
					if (this._singleBorderColor == Color.Empty) return this.DefaultSingleBorderColor;
					return this._singleBorderColor;
				}
				set
				{
					// Transparent is rejected with a localised ArgumentException before any
					// change; all other colors, including Empty to return to the default, are
					// accepted.
					if (value == Color.Transparent)
					{
						throw new System.ArgumentException(GrapeCity.Framework.SR<GrapeCity.Win.Common.Resources.CommonResources>.GetString("Exception.NotSupportTransparentColor"));
					}

					if (this._singleBorderColor != value)
                    {
						this._singleBorderColor = value;
						// Only a real change triggers a full view refresh, and only when attached.
						if (this.IsAttached) this.View.Refresh();
                    }
                }
            }

			/// <summary>
			/// フラットスタイルでコントロールに枠を付けるときのデフォルトの色を取得します。
			/// </summary>
			/// <remarks>
			/// NTSレポート37283対応1: バックカラーのカスタム化 2007/10/15
			/// </remarks>
			protected virtual Color DefaultSingleBorderColor
			{
				get { return SystemColors.WindowFrame; }
			}

			/// <summary>
			/// 本日マークを表示する横線。
			/// </summary>
			public TodayLegend TodayLegend
			{
				get
				{
					// The legend is created lazily with this object as its owner, so the first
					// access from PreferredSize or ShowTodayMark creates it.
					if (this._todayLegend == null)
                    {
						this._todayLegend = new TodayLegend(this);
					}
					return this._todayLegend;
                }
			}

			/// <summary>
			/// 本日を表す日付をカレンダーキャンバスの下部に表示するかどうかを示す値を取得または設定します。
			/// </summary>
			public bool ShowToday
			{
				get
				{
					return this._showToday;
				}
				set
				{
					if (this._showToday != value)
					{
						this._showToday = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// 今日マーク用の画像を取得または設定します。<para/>
			/// 色は<see cref="TodayLegend"/>クラスで透明化されます。
			/// </summary>
			public System.Drawing.Image TodayImage
			{
				get { return this.TodayLegend.TodayImage; }
                set
                {
					// The image is compared by reference, and a new image re-lays out because the
					// legend's size may change.
					if (this.TodayLegend.TodayImage != value)
					{
						this.TodayLegend.TodayImage = value;
						this.RefreshLayout();
					}
				}
			}

			/// <summary>
			/// 本日マークの領域の書式を取得または設定します。
			/// </summary>
			public Style LegendStyle
			{
				get { return this.TodayLegend.LegendStyle; }
				set
				{
					// The same reference-equality guard and unhook-then-hook order as
					// TrailingStyle apply. The handler is attached to the legend's style object,
					// and a change re-lays out rather than only repainting.
					if ((value == null && this.TodayLegend.LegendStyle == null) ||
						(value != null && this.TodayLegend.LegendStyle != null && this.TodayLegend.LegendStyle == value))
					{
						return;
					}

					// パフォーマンス向上
					if (this.TodayLegend.LegendStyle != null)
					{
						this.TodayLegend.LegendStyle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.LegendStylePropertyChanged);
					}
					this.TodayLegend.LegendStyle = value;
					if (this.TodayLegend.LegendStyle != null)
					{
						this.TodayLegend.LegendStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.LegendStylePropertyChanged);
					}

					this.RefreshLayout();
				}
			}

			/// <summary>
			/// 表示する格子線の状態を示す値を取得または設定します。
			/// </summary>
			public Grid Lines
			{
				get { return this._lines; }
				// There is no equality check. Assigning the same Grid unhooks and rehooks its
				// handler, which keeps one subscription, and still re-lays out.
				set
				{
					// パフォーマンス向上
					if (this._lines != null)
					{
						this._lines.PropertyChanged -= new PropertyChangedEventHandler(this.OnLinesPropertyChanged);
					}

					this._lines = value;

					if (this._lines != null)
					{
						this._lines.PropertyChanged += new PropertyChangedEventHandler(this.OnLinesPropertyChanged);
					}
					this.RefreshLayout();
				}
			}

			/// <summary>
			/// Any property change of the grid-line settings re-lays out the calendar.
			/// </summary>
			private void OnLinesPropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				this.RefreshLayout();
			}

			/// <summary>
			/// 年月の表示書式を取得または設定します。
			/// </summary>
			public YearMonthFormat YearMonthFormat
			{
				get
				{
					return this.YearDatas.YearMonthFormat;
				}
				set
				{
					this.YearDatas.YearMonthFormat = value;
				}
			}

			/// <summary>
			/// カレンダーの描画モードを示す値を取得または設定します。
			/// </summary>
			public CalendarDrawMode DrawMode
			{
				get { return this._drawMode; }
				set
				{
					// A draw mode change both re-lays out and refreshes the data object.
					if (value != this.DrawMode)
					{
						this._drawMode = value;
						this.RefreshLayout();
						this.Refresh();
					}
				}
			}

			/// <summary>
			/// マウスホイール操作時の、カレンダーの月をいくつずつスクロールさせるかを表す値を取得または設定します。
			/// </summary>
			public NavigateOnWheelMode NavigateOnWheelMode
			{
				get { return this._navigateOnWheelMode; }
				// Only stored; the wheel handling reads it when it runs.
				set { this._navigateOnWheelMode = value; }
			}

			/// <summary>
			/// 月表示での書き込み機能を使用するかどうかを取得または設定します。
			/// </summary>
			public bool ShowNotes
			{
				get { return MonthDatas.ShowNotes; }
				set { MonthDatas.ShowNotes = value; }
			}

			/// <summary>
			/// The note-related members are read-only pass-throughs to the month units; notes exist
			/// only in month display.
			/// </summary>
			public NoteArea NoteArea
            {
				get { return this.MonthDatas.NoteArea; }
            }

			public NoteStyle DefaultNoteStyle
			{
				get { return this.MonthDatas.DefaultNoteStyle; }
            }

			public CalendarNoteStyleCollection NoteStyles
			{
				get { return this.MonthDatas.NoteStyles; }
			}

			public CalendarNoteCollection Notes
			{
				get { return this.MonthDatas.Notes; }
            }

			#endregion

			/// <summary>
			/// XPスタイルが有効になっているかどうかを示す値を取得します。
			/// </summary>
			internal virtual bool RenderWithXPThemeStyle(bool isThemeActived)
			{
				// The non-short-circuit & evaluates both operands, with the same result as &&. The
				// result is true only for Standard or System FlatStyle combined with an active
				// theme.
				return ((this.FlatStyle == FlatStyle.Standard || this.FlatStyle == FlatStyle.System) & isThemeActived);
			}


			/// <summary>
			/// プリファードサイズを取得します。
			/// </summary>
			public Size GetUnitPreferredSize()
			{
				// Only the first unit of each collection is measured. The result is the
				// component-wise maximum; for example, month 180x150 and year 160x170 give
				// 180x170.
				Size mds = this.MonthDatas[0].InternalPreferredSize;
				Size yds = this.YearDatas[0].InternalPreferredSize;
				if (mds.Height < yds.Height)
				{
					mds.Height = yds.Height;
				}
				if (mds.Width < yds.Width)
				{
					mds.Width = yds.Width;
				}
				return mds;
			}

			#region 拡張イベント

			/// <summary>
			///   コレクションが変更されたときに発生するイベント
			/// </summary>
			protected void OnStylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
			{
				// Only removals are handled. An array element means several styles were removed at
				// once, and a single element means one. Each slot that referred to a removed style
				// is reset to null.
				if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
				{
					//コレクションクリア
					if (e.Element is Array)
					{
						Style[] collection = (Style[])e.Element;
						if (Array.IndexOf<Style>(collection, this.ControlStyle) != -1) this.ControlStyle = null;
						if (Array.IndexOf<Style>(collection, this.ItemStyle) != -1) this.ItemStyle = null;
						if (Array.IndexOf<Style>(collection, this.HeaderStyle) != -1) this.HeaderStyle = null;
						if (Array.IndexOf<Style>(collection, this.MonthDatas.TitleStyle) != -1)
						{
							this.MonthDatas.TitleStyle = null;
						}
					}
					//削除
					else
					{
						if (e.Element == this.ControlStyle) this.ControlStyle = null;
						if (e.Element == this.ItemStyle) this.ItemStyle = null;
						if (e.Element == this.HeaderStyle) this.HeaderStyle = null;
						if (e.Element == this.MonthDatas.TitleStyle) this.MonthDatas.TitleStyle = null;
					}
				}
			}

			/// <summary>
			///   コレクションが変更されたときに発生するイベント
			/// </summary>
			protected void OnSubStylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
			{
				if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
				{
					// Besides selection and trailing styles, the per-weekday sub-styles of the
					// first month unit and every holiday sub-style are checked, and any that
					// referred to a removed SubStyle are set to null.
					DayOfWeekStyle[] innerStyles = this.MonthDatas[0].InnerDayOfWeekStyles;
					//コレクションクリア
					if (e.Element is Array)
					{
						// The array is cast to SubStyle[], so a clear notification must carry an
						// array of that element type.
						SubStyle[] collection = (SubStyle[])e.Element;
						if (Array.IndexOf<SubStyle>(collection, this.SelectionStyle) != -1) this.SelectionStyle = null;
						if (Array.IndexOf<SubStyle>(collection, this.TrailingStyle) != -1) this.TrailingStyle = null;
						for (int i = 0; i < innerStyles.Length; i++)
						{
							if (Array.IndexOf<SubStyle>(collection, innerStyles[i].SubStyle) != -1) innerStyles[i].SubStyle = null;
						}
						for (int i = 0; i < this.HolidayStyles.Count; i++)
						{
							if (Array.IndexOf<SubStyle>(collection, this.HolidayStyles[i].SubStyle) != -1) this.HolidayStyles[i].SubStyle = null;
						}
					}
					//削除
					else
					{
						if (e.Element == this.SelectionStyle) this.SelectionStyle = null;
						if (e.Element == this.TrailingStyle) this.TrailingStyle = null;
						for (int i = 0; i < innerStyles.Length; i++)
						{
							if (e.Element == innerStyles[i].SubStyle) innerStyles[i].SubStyle = null;
						}
						for (int i = 0; i < this.HolidayStyles.Count; i++)
						{
							if (e.Element == this.HolidayStyles[i].SubStyle) this.HolidayStyles[i].SubStyle = null;
						}
					}
				}
			}

			/// <summary>
			/// <see cref="Style.PropertyChanged"/>から呼び出され、コントロールの再描画を行います。
			/// </summary>
			protected virtual void OnHeaderStylePropertyChanged(object sender,
				PropertyChangedEventArgs e)
			{
				this.RefreshLayout();
			}

			/// <summary>
			/// <see cref="Style.PropertyChanged"/>から呼び出され、コントロールの再描画を行います。
			/// </summary>
			protected virtual void OnItemStylePropertyChanged(object sender,
				PropertyChangedEventArgs e)
			{
				this.RefreshLayout();
			}

			/// <summary>
			/// <see cref="SubStyle.PropertyChanged"/>から呼び出され、コントロールの再描画を行います。
			/// </summary>
			protected virtual void OnSelectionStylePropertyChanged(object sender,
				PropertyChangedEventArgs e)
			{
				// Selection appearance changes only repaint; the layout is left alone.
				if (this.IsAttached)
				{
					this.View.Refresh(this.View.ClientRectangle, false, true, true);
				}
			}
			/// <summary>
			/// 特殊日付のスタイルが変更されたときに呼び出され、コントロールの再描画を行います。<para/>
			/// このメソッドが直接呼び出されることはありません。
			/// </summary>
			public void HolidayStylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
			{
				// Removing a holiday style can change which dates may stay selected, so both first
				// units run FiltrateSelectDate before the repaint. Additions and other actions are
				// ignored.
				if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
				{
					this.YearDatas[0].FiltrateSelectDate();
					this.MonthDatas[0].FiltrateSelectDate();
					if (this.IsAttached)
					{
						this.View.Refresh(this.View.ClientRectangle, false, true, true);
					}
				}
			}

			/// <summary>
			/// <see cref="PropertyChangedEventHandler"/>によって呼び出されて、特殊日付の書式の再描画を行います。
			/// </summary>
			public void HolidayStylesHolidayStylePropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// A holiday style property change refilters the selection in both modes and then
				// repaints.
				this.YearDatas[0].FiltrateSelectDate();
				this.MonthDatas[0].FiltrateSelectDate();
				if (this.IsAttached)
				{
					this.View.Refresh(this.View.ClientRectangle, false, true, true);
				}
			}

			/// <summary>
			/// <see cref="PropertyChangedEventHandler"/>によって呼び出されて、特殊日付の書式の再描画を行います。
			/// </summary>
			public void HolidayStylesHolidayStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
			{
				// A change to a holiday's sub-style only affects drawing, so no refiltering is
				// done here.
				if (this.IsAttached)
				{
					this.View.Refresh(this.View.ClientRectangle, false, true, true);
				}
			}

			/// <summary>
			/// <see cref="CollectionChangeEventHandler"/>によって呼び出されて、特殊日付のカレンダーの再描画を行います。
			/// </summary>
			public void HolidayStylesHolidayStyleHolidaysCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
			{
				// Changing a holiday style's date list refilters the selection in both first units
				// and then repaints when attached.
				this.YearDatas[0].FiltrateSelectDate();
				this.MonthDatas[0].FiltrateSelectDate();
				if (this.IsAttached)
				{
					this.View.Refresh(this.View.ClientRectangle, false, true, true);
				}
			}

			#endregion
		}

	}
}

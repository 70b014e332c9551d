/// <summary>
/// Holds frame and layout sizes in device pixels for an owner that converts logical units. The
/// constructor sums two system metrics into FrameBorderWidth and sets HasPaddedBorder when the
/// second is positive; every other size stays 0 until ApplyDpi runs. ApplyDpi re-reads those
/// metrics for the given dpi on Windows 10 build 14393 or later. It then picks one of four logical
/// size sets using the same tests as CornerMasks.TrySetMode, with vertical in place of dwmEnabled,
/// and scales each size through owner.LogicalToDeviceUnits. Only the last branch reads
/// FrameBorderWidth, after it has been refreshed.
/// </summary>
internal class DpiMetrics
{
	private readonly C1.Win.Ribbon.ISupportDpi owner;

	private int frameBorderWidth;

	private bool hasPaddedBorder;

	private int headerHeight;

	private int leftPadding;

	private int topPadding;

	private int rightPadding;

	private int glyphSize;

	private int iconSize;

	private int itemSpacing;

	private int separatorWidth;

	private int borderWidth;

	private int shadowWidth;

	private int arrowSize;

	private int gapSize;

	private int titleMargin;

	public DpiMetrics(C1.Win.Ribbon.ISupportDpi instance)
	{
		this.owner = instance;
		int systemMetrics = C1.Util.Win.Win32.GetSystemMetrics(32);
		int systemMetrics2 = C1.Util.Win.Win32.GetSystemMetrics(92);
		this.frameBorderWidth = systemMetrics + systemMetrics2;
		this.hasPaddedBorder = systemMetrics2 > 0;
	}

	public int FrameBorderWidth
	{
		get
		{
			return this.frameBorderWidth;
		}
		private set
		{
			this.frameBorderWidth = value;
		}
	}

	public bool HasPaddedBorder
	{
		get
		{
			return this.hasPaddedBorder;
		}
		private set
		{
			this.hasPaddedBorder = value;
		}
	}

	public int HeaderHeight
	{
		get
		{
			return this.headerHeight;
		}
		private set
		{
			this.headerHeight = value;
		}
	}

	public int LeftPadding
	{
		get
		{
			return this.leftPadding;
		}
		private set
		{
			this.leftPadding = value;
		}
	}

	public int TopPadding
	{
		get
		{
			return this.topPadding;
		}
		private set
		{
			this.topPadding = value;
		}
	}

	public int RightPadding
	{
		get
		{
			return this.rightPadding;
		}
		private set
		{
			this.rightPadding = value;
		}
	}

	public int GlyphSize
	{
		get
		{
			return this.glyphSize;
		}
		private set
		{
			this.glyphSize = value;
		}
	}

	public int IconSize
	{
		get
		{
			return this.iconSize;
		}
		private set
		{
			this.iconSize = value;
		}
	}

	public int ItemSpacing
	{
		get
		{
			return this.itemSpacing;
		}
		private set
		{
			this.itemSpacing = value;
		}
	}

	public int SeparatorWidth
	{
		get
		{
			return this.separatorWidth;
		}
		private set
		{
			this.separatorWidth = value;
		}
	}

	public int BorderWidth
	{
		get
		{
			return this.borderWidth;
		}
		private set
		{
			this.borderWidth = value;
		}
	}

	public int ShadowWidth
	{
		get
		{
			return this.shadowWidth;
		}
		private set
		{
			this.shadowWidth = value;
		}
	}

	public int ArrowSize
	{
		get
		{
			return this.arrowSize;
		}
		private set
		{
			this.arrowSize = value;
		}
	}

	public int GapSize
	{
		get
		{
			return this.gapSize;
		}
		private set
		{
			this.gapSize = value;
		}
	}

	public int TitleMargin
	{
		get
		{
			return this.titleMargin;
		}
		private set
		{
			this.titleMargin = value;
		}
	}

	public void ApplyDpi(int dpi, bool vertical)
	{
		if (DisplayHelpers.IsWin10Build14393OrLater)
		{
			int systemMetricsForDpi = C1.Util.Win.Win32.GetSystemMetricsForDpi(32, (uint)dpi);
			int systemMetricsForDpi2 = C1.Util.Win.Win32.GetSystemMetricsForDpi(92, (uint)dpi);
			this.frameBorderWidth = systemMetricsForDpi + systemMetricsForDpi2;
			this.hasPaddedBorder = systemMetricsForDpi2 > 0;
		}
		if (!System.Windows.Forms.VisualStyles.VisualStyleInformation.IsEnabledByUser)
		{
			this.headerHeight = this.owner.LogicalToDeviceUnits(24);
			this.leftPadding = this.owner.LogicalToDeviceUnits(4);
			this.topPadding = this.owner.LogicalToDeviceUnits(2);
			this.rightPadding = this.owner.LogicalToDeviceUnits(4);
			this.glyphSize = this.owner.LogicalToDeviceUnits(18);
			this.iconSize = this.owner.LogicalToDeviceUnits(18);
			this.itemSpacing = this.owner.LogicalToDeviceUnits(4);
			this.separatorWidth = this.owner.LogicalToDeviceUnits(4);
			this.borderWidth = this.owner.LogicalToDeviceUnits(5);
			this.shadowWidth = this.owner.LogicalToDeviceUnits(5);
			this.arrowSize = this.owner.LogicalToDeviceUnits(5);
			this.gapSize = this.owner.LogicalToDeviceUnits(5);
			this.titleMargin = this.owner.LogicalToDeviceUnits(16);
		}
		else if (!DisplayHelpers.IsVistaOrLater)
		{
			this.headerHeight = this.owner.LogicalToDeviceUnits(30);
			this.leftPadding = this.owner.LogicalToDeviceUnits(4);
			this.topPadding = this.owner.LogicalToDeviceUnits(2);
			this.rightPadding = this.owner.LogicalToDeviceUnits(4);
			this.glyphSize = this.owner.LogicalToDeviceUnits(25);
			this.iconSize = this.owner.LogicalToDeviceUnits(25);
			this.itemSpacing = this.owner.LogicalToDeviceUnits(4);
			this.separatorWidth = this.owner.LogicalToDeviceUnits(3);
			this.borderWidth = this.owner.LogicalToDeviceUnits(5);
			this.shadowWidth = this.owner.LogicalToDeviceUnits(8);
			this.arrowSize = this.owner.LogicalToDeviceUnits(5);
			this.gapSize = this.owner.LogicalToDeviceUnits(3);
			this.titleMargin = this.owner.LogicalToDeviceUnits(22);
		}
		else if (vertical || !C1.Util.Win.Win32.DwmIsCompositionEnabled() || ((int)System.Windows.Forms.Application.VisualStyleState & 3) != 3)
		{
			this.headerHeight = this.owner.LogicalToDeviceUnits(27);
			this.leftPadding = this.owner.LogicalToDeviceUnits(4);
			this.topPadding = this.owner.LogicalToDeviceUnits(2);
			this.rightPadding = this.owner.LogicalToDeviceUnits(4);
			this.glyphSize = this.owner.LogicalToDeviceUnits(35);
			this.iconSize = this.owner.LogicalToDeviceUnits(21);
			this.itemSpacing = this.owner.LogicalToDeviceUnits(4);
			this.separatorWidth = this.owner.LogicalToDeviceUnits(4);
			this.borderWidth = this.owner.LogicalToDeviceUnits(5);
			this.shadowWidth = this.owner.LogicalToDeviceUnits(7);
			this.arrowSize = this.owner.LogicalToDeviceUnits(5);
			this.gapSize = this.owner.LogicalToDeviceUnits(3);
			this.titleMargin = this.owner.LogicalToDeviceUnits(22);
		}
		else
		{
			int pt2;
			if (DisplayHelpers.IsWin8OrLater)
			{
				pt2 = this.owner.LogicalToDeviceUnits(23);
			}
			else if (DisplayHelpers.IsWin7OrLater)
			{
				pt2 = this.owner.LogicalToDeviceUnits(22);
			}
			else
			{
				pt2 = this.owner.LogicalToDeviceUnits(20);
			}
			// pt2 is already in device units. For example, at 2x scale, 23 becomes 46 before the
			// frame border is added.
			this.headerHeight = pt2 + this.FrameBorderWidth;
			this.leftPadding = 0;
			this.topPadding = this.FrameBorderWidth;
			this.rightPadding = this.FrameBorderWidth;
			this.glyphSize = this.owner.LogicalToDeviceUnits(25);
			this.iconSize = this.owner.LogicalToDeviceUnits(23);
			this.itemSpacing = this.owner.LogicalToDeviceUnits(8);
			this.separatorWidth = this.owner.LogicalToDeviceUnits(4);
			this.borderWidth = this.owner.LogicalToDeviceUnits(5);
			this.shadowWidth = this.owner.LogicalToDeviceUnits(8);
			this.arrowSize = this.owner.LogicalToDeviceUnits(5);
			this.gapSize = this.owner.LogicalToDeviceUnits(3);
			this.titleMargin = this.owner.LogicalToDeviceUnits(14) + this.FrameBorderWidth;
		}
	}
}

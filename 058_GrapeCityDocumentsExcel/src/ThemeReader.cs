namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Hands the "theme" part to the workbook theme reader using the host culture and this part's
	/// nesting index.
	/// </summary>
	internal class ThemeReader : JsonPartReader
	{
		private readonly Worksheet3 sheet;

		public ThemeReader(Worksheet3 sheet) : base()
		{
			this.PartName = "theme";
			this.sheet = sheet;
			this.Index = 2;
			return;
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			reader.ResolveStrings = this.PreserveRaw;
			(new ThemePartJsonReader(this.Workbook.Host.RenderContext.Styles.ThemeSettings, this.Index)).WriteTo(reader);
			return;
		}
	}

	/// <summary>
	/// Reads the theme as ThemePartWriter writes it into the lossless JSON: the theme name, then
	/// themeElements with clrScheme and fontScheme. The colour scheme and the font sets are replaced
	/// by what was read; what the writer leaves out (format scheme, object defaults, extensions)
	/// keeps its value. The plain value "Office" the writer puts in place of an incomplete theme
	/// leaves the theme as it is.
	/// </summary>
	internal class ThemePartJsonReader : JsonPartReader
	{
		private readonly ThemeDefinition theme;

		public ThemePartJsonReader(ThemeDefinition theme, int depth)
		{
			this.theme = theme;
			this.SetPartInfo("theme", depth);
			this.Children.Add(new ThemeElementsReader(theme, depth + 2));
		}

		public override void WriteTo(JsonReaderBase reader)
		{
			if (!reader.Read() || reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
			{
				return;
			}
			base.WriteTo(reader);
		}

		public override void ReadUnknownProperty(JsonReaderBase reader)
		{
			if (reader.ReadRaw() as string == "name")
			{
				this.theme.Name = reader.ReadString();
			}
		}
	}

	internal class ThemeElementsReader : JsonPartReader
	{
		public ThemeElementsReader(ThemeDefinition theme, int depth)
		{
			this.SetPartInfo("themeElements", depth);
			this.Children.Add(new ColorSchemeReader(theme, depth + 2));
			this.Children.Add(new FontSchemeReader(theme, depth + 2));
		}
	}

	/// <summary>
	/// The twelve slots are read by their names, so a slot the part lacks stays unset.
	/// </summary>
	internal class ColorSchemeReader : JsonPartReader
	{
		private readonly ThemeDefinition theme;
		private ColorScheme2 scheme;

		public ColorSchemeReader(ThemeDefinition theme, int depth)
		{
			this.theme = theme;
			this.SetPartInfo("clrScheme", depth);
			this.Children.Add(new ThemeColorReader(this, "dk1", ThemeColor.Dark1, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "lt1", ThemeColor.Light1, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "dk2", ThemeColor.Dark2, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "lt2", ThemeColor.Light2, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent1", ThemeColor.Accent1, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent2", ThemeColor.Accent2, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent3", ThemeColor.Accent3, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent4", ThemeColor.Accent4, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent5", ThemeColor.Accent5, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "accent6", ThemeColor.Accent6, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "hlink", ThemeColor.Hyperlink, depth + 2));
			this.Children.Add(new ThemeColorReader(this, "folHlink", ThemeColor.FollowedHyperlink, depth + 2));
		}

		public ColorScheme2 Scheme => this.scheme;

		public override void OnBeforeLoad()
		{
			this.scheme = new ColorScheme2();
		}

		public override void ReadUnknownProperty(JsonReaderBase reader)
		{
			if (reader.ReadRaw() as string == "name")
			{
				this.scheme.Name = reader.ReadString();
			}
		}

		public override void OnAfterLoad()
		{
			this.theme.ColorScheme = this.scheme;
		}
	}

	internal class ThemeColorReader : JsonPartReader
	{
		public ThemeColorReader(ColorSchemeReader owner, string name, ThemeColor slot, int depth)
		{
			this.SetPartInfo(name, depth);
			this.Children.Add(new SystemColorReader(owner, slot, "sysClr", depth + 2));
			this.Children.Add(new SystemColorReader(owner, slot, "srgbClr", depth + 2));
		}
	}

	/// <summary>
	/// A sysClr val names the system colour (matched ignoring case, as the xlsx theme reader does);
	/// an srgbClr val is the hex RGB value.
	/// </summary>
	internal class SystemColorReader : JsonPartReader
	{
		private readonly ColorSchemeReader owner;
		private readonly ThemeColor slot;

		public SystemColorReader(ColorSchemeReader owner, ThemeColor slot, string name, int depth)
		{
			this.owner = owner;
			this.slot = slot;
			this.SetPartInfo(name, depth);
		}

		public override void ReadUnknownProperty(JsonReaderBase reader)
		{
			if (reader.ReadRaw() as string != "val")
			{
				return;
			}
			string val = reader.ReadString();
			if (this.PartName == "sysClr")
			{
				this.owner.Scheme[this.slot] = new Color2((ColorIndex)System.Enum.Parse(typeof(ColorIndex), val, true));
			}
			else
			{
				this.owner.Scheme[this.slot] = Color2.FromRgb(ExcelColor.ParseHex(val));
			}
		}
	}

	internal class FontSchemeReader : JsonPartReader
	{
		public FontSchemeReader(ThemeDefinition theme, int depth)
		{
			this.SetPartInfo("fontScheme", depth);
			this.Children.Add(new ThemeFontReader(theme, "majorFont", depth + 2));
			this.Children.Add(new ThemeFontReader(theme, "minorFont", depth + 2));
		}
	}

	/// <summary>
	/// Only the latin typeface is written, so the set read holds only that.
	/// </summary>
	internal class ThemeFontReader : JsonPartReader
	{
		private readonly ThemeDefinition theme;
		private readonly FontSet fonts = new FontSet();

		public ThemeFontReader(ThemeDefinition theme, string name, int depth)
		{
			this.theme = theme;
			this.SetPartInfo(name, depth);
			this.Children.Add(new TypefaceReader(this.fonts.Latin, "latin", depth + 2));
		}

		public override void OnAfterLoad()
		{
			if (this.PartName == "majorFont")
			{
				this.theme.FontScheme.MajorFont = this.fonts;
			}
			else
			{
				this.theme.FontScheme.MinorFont = this.fonts;
			}
		}
	}

	internal class TypefaceReader : JsonPartReader
	{
		private readonly FontEntry font;

		public TypefaceReader(FontEntry font, string name, int depth)
		{
			this.font = font;
			this.SetPartInfo(name, depth);
		}

		public override void ReadUnknownProperty(JsonReaderBase reader)
		{
			if (reader.ReadRaw() as string == "typeface")
			{
				this.font.Typeface = reader.ReadString();
			}
		}
	}
}

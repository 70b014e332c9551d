/*
 * Models an input form control. ParseOpenTag maps the type attribute to a ToolbarDensity value,
 * with text and unknown types becoming Default. It also stores size, maxlength, value, name,
 * checked and an image loaded from src. Layout sizes the element from that type: checkboxes and
 * radios add a check or radio image before the text, hidden inputs collapse to zero, and image,
 * submit and reset inputs take their picture's size. Text and password fields fit Size3 characters
 * and one font line. For checkbox, radio, submit and reset, Layout produces the Picture that
 * rendering draws, so Layout must run before Render.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using C1.Framework;
using C1.Framework.Html;

internal class InputElement : HtmlDiv
{
	private string _label;

	public override void Render(Graphics graphics, Rectangle bounds)
	{
		// Hidden (Wide) inputs match no case and draw nothing. Other non-text types draw the
		// picture at the top-left, and checkbox and radio also draw their children through the
		// base.
		switch (Type)
		{
		case ToolbarDensity.Medium:
		case ToolbarDensity.Large:
			RenderImage(graphics, Picture, bounds, ImageScaling.Clip, ImageAlignment.LeftTop, disabled: false, rtl: false, allowFlipImage: false);
			base.Render(graphics, bounds);
			break;
		case ToolbarDensity.Huge:
			RenderImage(graphics, Picture, bounds, ImageScaling.Clip, ImageAlignment.LeftTop, disabled: false, rtl: false, allowFlipImage: false);
			break;
		case ToolbarDensity.Compact:
		case ToolbarDensity.Tall:
			RenderImage(graphics, Picture, bounds, ImageScaling.Clip, ImageAlignment.LeftTop, disabled: false, rtl: false, allowFlipImage: false);
			break;
		case ToolbarDensity.Default:
		case ToolbarDensity.Small:
			base.Render(graphics, bounds);
			break;
		}
		if (IsDirty)
		{
			SetDirty(dirty: false);
		}
	}

	public override void RenderChildren(Graphics graphics, Rectangle bounds)
	{
		if (!HasChildren)
		{
			return;
		}
		// The current clip is saved and restored after the loop, so the intersection with the
		// deflated bounds affects only this element's children.
		Region clip = graphics.Clip;
		if (RenderStyle.Clip)
		{
			graphics.IntersectClip(RenderStyle.Deflate(bounds));
		}
		for (int i = 0; i < Children.Count; i++)
		{
			Element element = Children[i];
			if (!element.Visible)
			{
				continue;
			}
			Rectangle bounds2 = element.Bounds;
			// For checkboxes and radios, wrapped text moves right by the picture width plus the
			// same 2-pixel gap that Layout added to the width.
			if (element is ParagraphElement.WrapTextElement && (Type == ToolbarDensity.Large || Type == ToolbarDensity.Medium))
			{
				bounds2.X += Picture.Width + 2;
			}
			bounds2.Offset(bounds.Location);
			// Children entirely outside the visible clip are skipped.
			if (graphics.IsVisible(bounds2))
			{
				element.Render(graphics, bounds2);
			}
		}
		graphics.Clip = clip;
	}

	public override void Layout(Graphics graphics)
	{
		base.Layout(graphics);
		switch (Type)
		{
		case ToolbarDensity.Large:
			// Width becomes base width plus image width plus 2, and height the taller of image and
			// text. A 13-pixel image beside 40x15 text gives 55x15.
			Picture = CheckButtonElement.GetCheckedImage(Checked);
			SetSize(Width + Picture.Width + 2, Math.Max(Picture.Height, Height));
			break;
		case ToolbarDensity.Medium:
			Picture = RadioButtonElement.GetRadioImage(Checked);
			SetSize(Width + Picture.Width + 2, Math.Max(Picture.Height, Height));
			break;
		case ToolbarDensity.Wide:
			SetSize(0, 0);
			break;
		case ToolbarDensity.Huge:
			if (Picture != null)
			{
				SetSize(Picture.Width, Picture.Height);
			}
			break;
		case ToolbarDensity.Compact:
		case ToolbarDensity.Tall:
			// A given picture is turned into a push-button image. Otherwise one is built from the
			// Label text and its measured size, so a submit with no value shows its default
			// caption.
			Picture = ((Picture != null) ? ButtonElement.GetPushImage(Picture, focused: false, PushButtonState.Default) : ButtonElement.GetPushImage(Measure(Style, graphics, Label), Label, Style.Font, focused: false, PushButtonState.Default));
			SetSize(Picture.Width, Picture.Height);
			break;
		case ToolbarDensity.Default:
		case ToolbarDensity.Small:
			// Text and password fields become Size3 'X' widths wide and one font line high,
			// overriding the base size. A Size3 of zero keeps the base width.
			if (Size3 > 0)
			{
				SetWidth(Measure(Style, graphics, new string('X', Size3)).Width);
			}
			if (Style != null && Style.Font != null)
			{
				SetHeight((int)Math.Round(Style.Font.GetHeight(graphics)));
			}
			break;
		}
		SetDirty(dirty: false);
	}

	protected override void ParseOpenTag(HtmlParser parser)
	{
		base.ParseOpenTag(parser);
		Hashtable attributes = parser.Attributes;
		int num = 0;
		ToolbarDensity targetType = ToolbarDensity.Default;
		// A missing, empty or unrecognised type stays Default, which gets the text-field layout.
		if (attributes["type"] is string text && !string.IsNullOrEmpty(text))
		{
			switch (text.ToLower())
			{
			case "text":
				targetType = ToolbarDensity.Default;
				break;
			case "checkbox":
				targetType = ToolbarDensity.Large;
				break;
			case "radio":
				targetType = ToolbarDensity.Medium;
				break;
			case "submit":
				targetType = ToolbarDensity.Compact;
				break;
			case "reset":
				targetType = ToolbarDensity.Tall;
				break;
			case "hidden":
				targetType = ToolbarDensity.Wide;
				break;
			case "image":
				targetType = ToolbarDensity.Huge;
				break;
			case "password":
				targetType = ToolbarDensity.Small;
				break;
			}
		}
		// A non-numeric size or maxlength leaves the property unchanged.
		if ((text = attributes["size"] as string) != null && int.TryParse(text, out num))
		{
			Size3 = num;
		}
		if ((text = attributes["maxlength"] as string) != null && int.TryParse(text, out num))
		{
			MaxLength = num;
		}
		Source = attributes["src"] as string;
		if (!string.IsNullOrWhiteSpace(Source))
		{
			// A load failure is ignored; an image input left without a picture then gets the
			// disabled mixed checkbox image below.
			try
			{
				Picture = ContentLoader.GetImage(Source, true);
			}
			catch (Exception)
			{
			}
		}
		Checked = attributes.ContainsKey("checked");
		Label = attributes["value"] as string;
		Name = attributes["name"] as string;
		// Type must be set before the style block, because the border choice reads it.
		Type = targetType;
		if (Style == null)
		{
			Style = new Style();
			Style.Font = FormElement.CreateMonospaceFont();
			if (Type == ToolbarDensity.Small || Type == ToolbarDensity.Default)
			{
				Style.Border = new Thickness(1);
			}
		}
		if (targetType == ToolbarDensity.Huge && Picture == null)
		{
			Picture = CheckButtonElement.GetImage(CheckBoxState.MixedDisabled);
		}
	}

	public string Label
	{
		get
		{
			if (string.IsNullOrEmpty(_label))
			{
				// Without a value attribute, submit and reset fall back to default captions, which
				// Layout draws onto the button image; other types get an empty string.
				return Type switch
				{
					ToolbarDensity.Compact => "Submit Query", 
					ToolbarDensity.Tall => "Reset", 
					_ => string.Empty, 
				};
			}
			return _label;
		}
		set
		{
			_label = value;
		}
	}

	public ToolbarDensity Type { get; set; }

	public int Size3 { get; set; }

	public int MaxLength { get; set; }

	public bool Checked { get; set; }

	public string Name { get; set; }

	public string Source { get; set; }

	public Image Picture { get; internal set; }

	public override string Tag => "input";
}

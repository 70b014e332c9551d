/*
 * Holds the data of one hyperlink: the address and sub-address, the cell range or shape it sits
 * on, screen tip, display strings, visited and external flags, and a cell format. Clone copies
 * these values into a new instance. The two static helpers convert between the stored
 * Address/SubAddress pair and a single address string, treating a mailto sub-address as its
 * subject.
 */
using System;

using GrapeCity.Documents.Excel.Drawing;
 
namespace GrapeCity.Documents.Excel
{
	internal class Hyperlink2 : IHyperlinkData
	{
		private string address;

		private string subAddress;

		private string displayText;

		private CellRange4 targetRange;

		private ShapeBase targetShape;

		private string textToDisplay;

		private string target;

		private bool isExternal;

		private bool isVisited;

		public int Order;

		private CellFormat3 format;

		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}

		public string SubAddress
		{
			get
			{
				return this.subAddress;
			}
			set
			{
				this.subAddress = value;
			}
		}

		public string DisplayText
		{
			get
			{
				return this.displayText;
			}
			set
			{
				this.displayText = value;
			}
		}

		public CellRange4 TargetRange
		{
			get
			{
				return this.targetRange;
			}
			set
			{
				this.targetRange = value;
			}
		}

		public ShapeBase TargetShape
		{
			get
			{
				return this.targetShape;
			}
			set
			{
				this.targetShape = value;
			}
		}

		public string ScreenTip
		{
			get
			{
				return this.screenTip;
			}
			set
			{
				this.screenTip = value;
			}
		}

		public string TextToDisplay
		{
			get
			{
				return this.textToDisplay;
			}
			set
			{
				this.textToDisplay = value;
			}
		}

		public string Target
		{
			get
			{
				return this.target;
			}
			set
			{
				this.target = value;
			}
		}

		public bool IsExternal
		{
			get
			{
				return this.isExternal;
			}
			set
			{
				this.isExternal = value;
			}
		}

		public string Frame
		{
			get
			{
				return this.frame;
			}
			set
			{
				this.frame = value;
			}
		}

		public bool IsVisited
		{
			get
			{
				return this.isVisited;
			}
			set
			{
				this.isVisited = value;
			}
		}

		public string Id
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public CellFormat3 Format
		{
			get
			{
				return this.format;
			}
			set
			{
				this.format = value;
			}
		}

		private string screenTip = "";

		/// <summary>
		/// Default frame colour, written as a CSS-style rgb() string.
		/// </summary>
		private string frame = "rgb(51, 153, 255)";

		private string id = "";  

		/// <summary>
		/// SubAddress starts as "" rather than null, which ComposeAddress and the collection's Add
		/// methods both treat as having no sub-address.
		/// </summary>
		public Hyperlink2()
		{
			this.SubAddress = "";
		}
		
		public Hyperlink2 Clone()
		{
			return new Hyperlink2()
			{
				Address = this.Address, 
				SubAddress = this.SubAddress, 
				DisplayText = this.DisplayText, 
				TargetRange = this.TargetRange, 
				ScreenTip = this.ScreenTip, 
				TextToDisplay = this.TextToDisplay, 
				Target = this.Target, 
				TargetShape = this.TargetShape, 
				IsExternal = this.IsExternal, 
				IsVisited = this.IsVisited, 
				Id = this.Id, 
				Frame = this.Frame, 
				Format = this.Format
			}; 
		}
		
		/// <summary>
		/// Builds one address string. A mailto address with a non-empty sub-address gets it
		/// appended as a subject query, so Address "mailto:x" with SubAddress "Hi" gives
		/// "mailto:x?subject=Hi". Any other address is returned alone, dropping the sub-address,
		/// and a null Address yields an empty string.
		/// </summary>
		public static string ComposeAddress(Hyperlink2 hyperLinkData)
		{
			if (hyperLinkData.SubAddress != null && hyperLinkData.SubAddress != "" && hyperLinkData.Address != null && hyperLinkData.Address.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
			{
				return hyperLinkData.Address + "?subject=" + hyperLinkData.SubAddress;
			}
			if (hyperLinkData.Address != null)
			{
				return hyperLinkData.Address;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Reverse of ComposeAddress. Only a value that begins with "mailto:" (in any case) is
		/// split. Everything else is stored whole in Address, and SubAddress is left as it was. A
		/// null val throws NullReferenceException.
		/// </summary>
		public static void ParseAddress(Hyperlink2 hyperLinkData, string val)
		{
			int num = val.IndexOf("mailto:", StringComparison.OrdinalIgnoreCase);
			if (num == 0)
			{
				num += "mailto:".Length;
				int num2 = val.IndexOf('?');
				// If the '?' is missing (index -1) or lies inside the prefix, there is no query,
				// so the whole value becomes the address.
				if (num2 <= num)
				{
					hyperLinkData.Address = val;
					return;
				}
				// From here, "mailto:x?subject=Hi" gives Address "mailto:x" and, below, SubAddress
				// "Hi". A query without "?subject=" only trims Address.
				hyperLinkData.Address = val.Substring(0, num2);
				int num3 = val.IndexOf("?subject=", StringComparison.OrdinalIgnoreCase);
				if (num3 < 0)
				{
					return;
				}
				num3 += "?subject=".Length;
				hyperLinkData.SubAddress = val.Substring(num3, val.Length - num3);
				return;
			}
			hyperLinkData.Address = val;
		}
	}
}

using System;
using System.ComponentModel;

namespace GrapeCity.SpreadBuilder.Style
{
     /// <summary>Different font underline styles.</summary>
	public enum FontUnderlineStyles
	{
		/// <summary>No underline.</summary>
		[Description( "No underline" )]
        None = 0x00,
		/// <summary>Single underline.</summary>
		[Description( "Single underline" )]
        Single = 0x01,
		/// <summary>Double underline.</summary>
		[Description( "Double underline" )]
        Double = 0x02,
		/// <summary>Single accounting underline.</summary>
		[Description( "Single Accounting underline" )]
        SingleAcc = 0x21,
		/// <summary>Double accounting underline.</summary>
		[Description( "Double Accounting underline" )]
        DoubleAcc = 0x22
	}
}

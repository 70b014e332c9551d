/*
 * Holds the settings of a symbol side button and copies them onto a SymbolButton editing control.
 * Setting Behavior also rewrites Symbol, SymbolDirection and Interval for SpinUp, SpinDown and
 * None, so those properties must be set after Behavior if they are meant to differ from the
 * presets. Delay and Interval reject negative values.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[
        Serializable()
    ]
	public class SymbolButtonInfo : SideButtonBaseInfo
	{
		private Symbols _symbol = Symbols.None;
		private SymbolDirection _symbolDirection;
		private SideButtonBehavior _behavior;
		private int _delay = 250;
		private int _interval;

		public SymbolButtonInfo()
		{
		}


		[
		DefaultValue(Symbols.None),
		SRDescription("SymbolButton.Symbol"),
		Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.SymbolEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))
		]
		public Symbols Symbol
		{
			get
			{
				return _symbol;
			}
			set
			{
				_symbol = value;
			}
		}

		[
		DefaultValue(SymbolDirection.Left),
		SRDescription("SymbolButton.SymbolDirection")
		]
		public SymbolDirection SymbolDirection
		{
			get
			{
				return _symbolDirection;
			}
			set
			{
				_symbolDirection = value;
			}
		}

		[
		SRDescription("SideButton.Behavior"),
		DefaultValue(SideButtonBehavior.None)
		]
		public SideButtonBehavior Behavior
		{
			get
			{
				return _behavior;
			}
			set
			{
				_behavior = value;

				// Example: Behavior = SpinDown gives Symbol Arrow, SymbolDirection Down and
				// Interval 60; Behavior = None gives Symbols.None, Left and 0. Any other value
				// changes only _behavior.
				switch (value)
				{
					case SideButtonBehavior.SpinUp:
						this.Symbol = Symbols.Arrow;
						this.SymbolDirection = SymbolDirection.Up;
						this.Interval = 60;
						break;

					case SideButtonBehavior.SpinDown:
						this.Symbol = Symbols.Arrow;
						this.SymbolDirection = SymbolDirection.Down;
						this.Interval = 60;
						break;

					case SideButtonBehavior.None:
						this.Symbol = Symbols.None;
						this.SymbolDirection = SymbolDirection.Left;
						this.Interval = 0;
						break;

					default:
						break;
				}
			}
		}

		[
		SRDescription("SideButton.Delay"),
		DefaultValue(250)
		]
		public int Delay
		{
			get
			{
				return _delay;
			}
			set
			{
				// Zero is accepted; only a negative value throws ArgumentOutOfRangeException with
				// a localized message naming the property and the value.
				if (value < 0)
				{
					throw (new ArgumentOutOfRangeException(
					   "Delay",
					   SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
					   "Delay",
					   value.ToString(),
					   0)));
				}
				_delay = value;
			}
		}

		[
		SRDescription("SideButton.Interval")
		]
		public int Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				if (value < 0)
				{
					throw (new ArgumentOutOfRangeException(
					   "Interval",
					   SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
					   "Interval",
					   value.ToString(),
					   0)));
				}
				_interval = value;
			}
		}

		#region Editing Control/Renderer

		/// <summary>
		/// The base settings are applied first. The argument must be a SymbolButton, such as one
		/// from CreateEditingControlObject. Behavior is assigned before the other members, so the
		/// stored Symbol, SymbolDirection and Interval are the ones left on the control even if its
		/// Behavior setter applies presets.
		/// </summary>
		internal override void InitializeEditingControl(object symbolButtonValue)
		{
			base.InitializeEditingControl(symbolButtonValue);
			SymbolButton symbolButton = (symbolButtonValue as SymbolButton);
			symbolButton.Behavior = _behavior;
			symbolButton.Delay = _delay;
			symbolButton.Interval = _interval;
			symbolButton.Symbol = _symbol;
			symbolButton.SymbolDirection = _symbolDirection;
		}

		internal override SideButtonBase CreateEditingControlObject()
		{
			return new SymbolButton();
		}
		#endregion
	}
}

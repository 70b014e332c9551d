/*
 * Wraps a barcode engine that each subclass builds in CreateEngine, and rebuilds that engine only
 * when something has changed. Setters, Init and option changes just raise a dirty flag. Whichever
 * of CaptionLabel, HasFnc1Support, Render or CalculateSize is read next calls Action, which builds
 * a fresh engine and loads it with the value, check digit and module size settings. Subclasses
 * that own an options object register this instance as its notifier, so edits to the options also
 * mark the engine dirty.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class BarCodeRendererBase : BarCodeElementBase, IBarCodeNotifier
	{
		/// <summary>
		/// Called only from Action, after the flag is cleared. It must return a new engine, because
		/// Action then overwrites the engine's value and size settings.
		/// </summary>
		abstract protected BarcodeBase CreateEngine();

		/// <summary>
		/// Set by every change path and cleared by Action. A change made between two reads causes
		/// exactly one rebuild.
		/// </summary>
		bool _bChangeValue;
		/// <summary>
		/// Null until the first Action call, which always builds an engine whatever the flag says.
		/// </summary>
		BarcodeBase _iMarkupTextCode;
		protected BarCodeOptionsBase barCodeOptions;
		string _strValue = string.Empty;
		bool _bCheckDigit = true;

		public string CaptionLabel
		{
			get
			{
				Action();
				return _iMarkupTextCode.Label;
			}
		}

		public bool HasFnc1Support
		{
			get
			{
				Action();
				return _iMarkupTextCode.HasFnc1Support;
			}
		}

		public BarCodeOptionsBase Options
		{
			get
			{
				return barCodeOptions;
			}
		}

		private GS1CompositeType _gs1CompositeType;
		public GS1CompositeType GS1CompositeType
		{
			get
			{
				return _gs1CompositeType;
			}
			set
			{
				if (_gs1CompositeType == value)
					return;
				_gs1CompositeType = value;
				ChangeValue(this);
			}
		}

		#region bAutoSizeModuleEnabled
		private bool _bAutoModuleSize = true;
		public bool IsAutoModuleSize
		{
			get
			{
				return _bAutoModuleSize;
			}
			set
			{
				if (_bAutoModuleSize == value)
					return;
				_bAutoModuleSize = value;
				ChangeValue(this);
			}
		}
		#endregion bAutoSizeModuleEnable

		#region dblModuleSize
		private double _FixedModuleSize;
		public double FixedModuleSize
		{
			get
			{
				return _FixedModuleSize;
			}
			set
			{
				// Values within double.Epsilon of the current one count as unchanged and do not
				// trigger a rebuild.
				if (Math.Abs(_FixedModuleSize - value) < double.Epsilon)
					return;
				_FixedModuleSize = value;
				ChangeValue(this);
			}
		}
		#endregion dblModuleSize

		private BarEngine.EncodingMode _mode;
		public BarEngine.EncodingMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				if (_mode == value)
					return;
				_mode = value;
				ChangeValue(this);
			}
		}

		/// <summary>
		/// Marks the engine dirty only when the value or the check-digit flag actually differs.
		/// Repeating the same call keeps the engine already built.
		/// </summary>
		public void Init(string value, bool checkDigit)
		{
			if (_strValue != value || _bCheckDigit != checkDigit)
			{
				_strValue = value;
				_bCheckDigit = checkDigit;
				ChangeValue(this);
			}
		}

		public void Render(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode.IDrawingDevice dc, PointF location)
		{
			Action();
            _iMarkupTextCode.Render(dc, new PointF(location.X, location.Y));
		}

		public SizeF CalculateSize(SizeF desiredSize)
		{
			Action();
			// An empty desired size is passed to the engine as (-1, -1).
			_iMarkupTextCode.ClipSize = desiredSize.IsEmpty ? new SizeF(-1, -1) : desiredSize;

			SizeF s = _iMarkupTextCode.CalculateSize();
			SizeF ret = s;
			// A width of -1 from the engine is replaced by the desired width. With SizeF.Empty
			// that replacement is 0.
			if (ret.Width == -1)
				ret.Width = desiredSize.Width;

			// The desired size is returned only when both dimensions are within 0.005 of the
			// engine's size. For a desired size of (100, 50), an engine size of (-1, 50) becomes
			// (100, 50) and returns the desired size, while (98, 50) is returned as is.
			if (desiredSize != SizeF.Empty)
			{
				if ((Math.Abs(desiredSize.Width - ret.Width) > 0.005))
					return ret;
				if (Math.Abs(desiredSize.Height - ret.Height) > 0.005)
					return ret;
				return desiredSize;
			}
			else
			{
				return ret;
			}			
		}

		/// <summary>
		/// Option objects notify through this path. The sender is ignored.
		/// </summary>
		void IBarCodeNotifier.ChangeValue(Object sender)
		{
			ChangeValue(this);
		}

		private void ChangeValue(object sender)
		{
			_bChangeValue = true;
		}

		private void Action()
		{
			if (_iMarkupTextCode != null && !_bChangeValue)
				return;
			_bChangeValue = false;
			_iMarkupTextCode = CreateEngine();
			_iMarkupTextCode.IsAutoModuleSize = IsAutoModuleSize;
			_iMarkupTextCode.FixedMoudleSize = FixedModuleSize;
			_iMarkupTextCode.Value = _strValue;
			_iMarkupTextCode.CheckDigit = _bCheckDigit;
			_iMarkupTextCode.ConvertCode();
		}
	}
}

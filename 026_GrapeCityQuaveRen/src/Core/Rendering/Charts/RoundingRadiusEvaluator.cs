#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Represents RoundingRadius rendering component.
	/// </summary>
	/// <exclude/>
	internal sealed class RoundingRadiusEvaluator : IRoundingRadius
	{
		/// <summary>
		/// Shared by all instances and keyed by expression text; constant results are kept for the
		/// life of the process.
		/// </summary>
		private static readonly Dictionary<string, Length?> sharedExpressions = new Dictionary<string, Length?>();
		/// <summary>
		/// Guards sharedExpressions, since instances on different threads can read and write it at
		/// once.
		/// </summary>
		private static readonly object syncLock = new object();
		private readonly PageReportModel.RoundingRadius _roundingRadius;
		private readonly IServiceProvider _serviceProvider;
		private IExpressionEvaluatorService _evaluatorService;
		private Length? _default;
		private Length? _topLeft;
		private Length? _topRight;
		private Length? _bottomLeft;
		private Length? _bottomRight;

		/// <summary>
		/// Instantiates an instance of <see cref="RoundingRadiusEvaluator"/>.
		/// </summary>
		internal RoundingRadiusEvaluator(PageReportModel.RoundingRadius radius, IServiceProvider serviceProvider)
		{
			_roundingRadius = radius;
			_serviceProvider = serviceProvider;
		}

		/// <summary>
		/// Resolved lazily on first use; the service provider can be null, and the cast is made on
		/// whatever service it returns.
		/// </summary>
		private IExpressionEvaluatorService EvaluatorService => _evaluatorService ?? (_evaluatorService = (IExpressionEvaluatorService)_serviceProvider?.GetService(typeof(IExpressionEvaluatorService)));

		/// <summary>
		/// True only for non-null, non-constant expressions, so those corners are evaluated on
		/// every read.
		/// </summary>
		private static bool HasValue(ExpressionInfo expression) => expression != null ? !expression.IsConstant : false;

		/// <summary>
		/// Gets the rounding radius for the entire rectangle.
		/// </summary>
		/// <value>The <see cref="Length"/> of report item render component's default rounding radius.</value>
		public Length Default
		{
			get
			{
				// A constant or missing value is computed once and then cached in the field.
				if (!_default.HasValue || HasValue(_roundingRadius.Default))
					_default = this.EvaluateAsString(_roundingRadius.Default);
				return _default.Value;
			}
		}

		/// <summary>
		/// Gets the rounding radius for upper left corner of the rectangle.
		/// </summary>
		/// <value>The <see cref="Length"/> of report item render component's rounding radius for top left corner.</value>
		public Length TopLeft
		{
			get
			{
				if (!_topLeft.HasValue || HasValue(_roundingRadius.TopLeft))
					_topLeft = this.EvaluateAsString(_roundingRadius.TopLeft);
				return _topLeft.Value;
			}
		}

		/// <summary>
		/// Gets the rounding radius for upper right corner of the rectangle.
		/// </summary>
		/// <value>The <see cref="Length"/> of report item render component's rounding radius for top right corner.</value>
		public Length TopRight
		{
			get
			{
				if (!_topRight.HasValue || HasValue(_roundingRadius.TopRight))
					_topRight = this.EvaluateAsString(_roundingRadius.TopRight);
				return _topRight.Value;
			}
		}

		/// <summary>
		/// Gets the rounding radius for lower left corner of the rectangle.
		/// </summary>
		/// <value>The <see cref="Length"/> of report item render component's rounding radius for bottom left corner.</value>
		public Length BottomLeft
		{
			get
			{
				if (!_bottomLeft.HasValue || HasValue(_roundingRadius.BottomLeft))
					_bottomLeft = this.EvaluateAsString(_roundingRadius.BottomLeft);
				return _bottomLeft.Value;
			}
		}

		/// <summary>
		/// Gets the rounding radius for the lower right corner of the rectangle.
		/// </summary>
		/// <value>The <see cref="Length"/> of report item render component's rounding radius for bottom right corner.</value>
		public Length BottomRight
		{
			get
			{
				if (!_bottomRight.HasValue || HasValue(_roundingRadius.BottomRight))
					_bottomRight = this.EvaluateAsString(_roundingRadius.BottomRight);
				return _bottomRight.Value;
			}
		}

		/// <summary>
		/// Evaluates the <paramref name="exInfo"/> as <see cref="string"/> value and 
		/// caches that evaluated expression if it's constant.
		/// </summary>
		/// <param name="exInfo">See <see cref="ExpressionInfo"/></param>
		/// <returns>
		/// Evaluated <see cref="string"/> value as <see cref="Length"/>.
		/// </returns>
		/// <remarks>
		/// Some corresponding of <paramref name="exInfo"/> properties in rdl definition could be 
		/// static in the scope of particular <see cref="RoundingRadiusEvaluator"/> instance, but that instance 
		/// could be created again several times during the rendering. Caching lets us to avoid 
		/// multiple instantiation of <see cref="Length"/> for the same value (like "2mm").
		/// </remarks>
		private Length? EvaluateAsString(ExpressionInfo exInfo)
		{
			if (exInfo == null)
			{
				Trace.TraceWarning("RoundingRadiusEvaluator.EvaluateAsString: An empty expression information.");
				// A missing expression yields the Length made from an empty string and writes a
				// trace warning.
				return (Length)"";
			}
			if (exInfo.IsEmptyString)
				return Length.Empty;
			Length? value = null;
			lock (syncLock)
			{
				// Constant expressions look in the shared cache first; dynamic ones leave value
				// null so they are always evaluated.
				if (exInfo.IsConstant && !sharedExpressions.TryGetValue(exInfo.Expression, out value))
					value = null;
				if (!value.HasValue)
				{
					// Uses the invariant culture here, like ValueConverter.
					value = (Length)Convert.ToString(EvaluatorService.Evaluate(exInfo), CultureInfo.InvariantCulture);
					if (exInfo.IsConstant)
						sharedExpressions[exInfo.Expression] = value;
				}
			}
			return value;
		}
	}
}

/*
 * Numeric helpers for time-series forecasting: error metrics, detection of a seasonal period,
 * collection of paired timeline and value points from formula arguments, least-squares lines,
 * additive triple exponential smoothing, and conversion between timeline indexes and date serial
 * numbers. DetectSeasonality detrends the series, takes its spectrum with FFT, turns the strongest
 * frequency peaks into candidate periods, and keeps the lags whose circular autocorrelation passes
 * a threshold. TripleExponentialSmoothingHistory seeds its state from GetInitialSeasonalIndices
 * and GetInitialTrend, runs the recurrences over the known values, and returns the final level,
 * trend and seasonal indices for the Futures methods to extrapolate.
 */
using System;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine.Forecast;

internal static class ForecastUtils
{
	private const int STABLE_SEASON_COUNT = 3;

	/// <summary>
	/// Averages over forecastValues.Length points, so actualValues must be at least that long.
	/// Empty input gives 0/0, which is NaN.
	/// </summary>
	public static double MAE(double[] actualValues, double[] forecastValues)
	{
		double sum = 0.0;
		int count = forecastValues.Length;
		for (int i = 0; i < count; i++)
		{
			sum += Math.Abs(actualValues[i] - forecastValues[i]);
		}
		return sum / (double)count;
	}

	public static double MSE(double[] actualValues, double[] forecastValues)
	{
		double sum = 0.0;
		int count = forecastValues.Length;
		for (int i = 0; i < count; i++)
		{
			double difference = actualValues[i] - forecastValues[i];
			sum += difference * difference;
		}
		return sum / (double)count;
	}

	/// <summary>
	/// Returns a fraction, not a percent. Each term divides the absolute error by the mean of the
	/// two magnitudes, so a point where both values are 0 adds NaN.
	/// </summary>
	public static double SMAPE(double[] actualValues, double[] forecastValues)
	{
		int count = forecastValues.Length;
		double sum = 0.0;
		for (int i = 0; i < count; i++)
		{
			double error = Math.Abs(forecastValues[i] - actualValues[i]);
			double average = (Math.Abs(actualValues[i]) + Math.Abs(forecastValues[i])) / 2.0;
			sum += error / average;
		}
		return sum / (double)count;
	}

	/// <summary>
	/// Divides MAE by the mean absolute change between forecastValues entries that are seasonality
	/// steps apart. count must exceed seasonality for that divisor to count any pairs.
	/// </summary>
	public static double MASE(double[] actualValues, double[] forecastValues, int seasonality)
	{
		int count = forecastValues.Length;
		double naiveError = 0.0;
		for (int i = seasonality; i < count; i++)
		{
			naiveError += Math.Abs(forecastValues[i] - forecastValues[i - seasonality]);
		}
		naiveError /= (double)(count - seasonality);
		return MAE(actualValues, forecastValues) / naiveError;
	}

	public static double RMSE(double[] actualValues, double[] forecastValues)
	{
		return Math.Sqrt(MSE(actualValues, forecastValues));
	}

	private static double[] ToMagnitude(Complex[] rawFFT)
	{
		int count = rawFFT.Length;
		double[] magnitudes = new double[count];
		for (int i = 0; i < count; i++)
		{
			magnitudes[i] = rawFFT[i].Magnitude;
		}
		return magnitudes;
	}

	/// <summary>
	/// Circular lag autocorrelation of mean-centred values: index i + timeLag wraps around the end.
	/// The absolute value of the ratio is returned, so negative correlation counts the same as
	/// positive.
	/// </summary>
	private static double Correlation(double[] adjustedValues, int valueLength, int timeLag)
	{
		double covariance = 0.0;
		double variance = 0.0;
		// When at least three whole periods fit, the series is cut to a whole number of them so
		// the wrap joins matching phases: 50 values at lag 12 give 4 periods and use the first 48
		// values.
		int periods = valueLength / timeLag;
		if (periods >= 3)
		{
			valueLength = periods * timeLag;
		}
		for (int i = 0; i < valueLength; i++)
		{
			double value = adjustedValues[i];
			covariance += value * adjustedValues[(i + timeLag) % valueLength];
			variance += value * value;
		}
		return Math.Abs(covariance / variance);
	}

	/// <summary>
	/// Returns 0 when there are fewer than 4 values or no lag passes the correlation threshold.
	/// Periods are capped at half the series length.
	/// </summary>
	public static int DetectSeasonality(double[] values)
	{
		int length = values.Length;
		int halfLength = length / 2;
		if (halfLength >= 2)
		{
			int maxPeriod = halfLength;
			// A linear trend is removed first so that its low-frequency energy does not show up as
			// a spectral peak; if Trend gives null, the raw values are used.
			double[] trend = CalcHelper.Trend(values);
			if (trend != null)
			{
				double[] detrended = new double[length];
				for (int i = 0; i < length; i++)
				{
					detrended[i] = values[i] - trend[i];
				}
				values = detrended;
			}
			FFT fft = new FFT();
			// Pads to the next power of two, which makes bin frequencies multiples of
			// 1/paddedLength rather than 1/length.
			fft.Initialize(length, -1);
			Complex[] spectrum = fft.Execute(values);
			double[] magnitudes = ToMagnitude(spectrum);
			CalcHelper.Abs(magnitudes);
			double[] frequencies = fft.Frequency();
			int index = 0;
			// Moves the strictly positive frequencies and their magnitudes to the front of both
			// arrays, dropping the DC bin. index ends as their count.
			int halfSpectrum = (fft.Length + 1) / 2;
			for (int j = 0; j < halfSpectrum; j++)
			{
				if (frequencies[j] > 0.0)
				{
					frequencies[index] = frequencies[j];
					magnitudes[index] = magnitudes[j];
					index++;
				}
			}
			double[] adjustedValues = CreateCorrelationAdjustedValues(values);
			int lastIndex = index - 1;
			int[] order = ArrayHelper.Generate(index);
			// The loop below reads peaks from the end of order, so it relies on this sort leaving
			// the largest magnitude last.
			ArrayHelper.Sort(order, magnitudes);
			DynamicArray<int> candidates = new DynamicArray<int>(0);
			DynamicArray<double> correlations = new DynamicArray<double>(0);
			int maxPeakCount = lastIndex;
			// At most the three strongest peaks are examined at first.
			int peakCount = Math.Min(3, index);
			int lastPeriod = -1;
			for (int k = 0; k < peakCount; k++)
			{
				index = order[lastIndex - k];
				double periodEstimate = 1.0 / frequencies[index];
				int period = (int)periodEstimate;
				int periodCeiling = (int)Math.Ceiling(periodEstimate);
				// Rounds up instead of truncating when only the ceiling divides the series length.
				// For example, 44 values padded to 64 with a peak at bin 3 estimate 21.33, and 22
				// is chosen because 44 % 22 == 0 while 44 % 21 != 0.
				if (period != periodCeiling && periodCeiling != lastPeriod && length % periodCeiling == 0 && length % period != 0)
				{
					period = periodCeiling;
				}
				// An out-of-range period widens the scan to lastIndex peaks, which is every peak
				// except the lowest-ranked one, so weaker peaks can supply candidates.
				if (period <= 1 || period > maxPeriod)
				{
					if (peakCount < maxPeakCount)
					{
						peakCount = Math.Max(peakCount + 1, lastIndex);
					}
					continue;
				}
				if (lastPeriod != period)
				{
					lastPeriod = period;
					// The threshold shrinks with length, e.g. 0.067 for 100 values. The tolerance
					// is 5% of the period, truncated, so periods under 20 test only themselves and
					// period 24 tests lags 23 through 25.
					double threshold = 1.0 / Math.Sqrt(length) * 0.67;
					int tolerance = (int)(0.05 * (double)period);
					for (int lag = period - tolerance; lag <= period + tolerance; lag++)
					{
						if (!candidates.Contains(lag))
						{
							double correlation = Correlation(adjustedValues, length, lag);
							if (correlation >= threshold)
							{
								// The correlations array holds each accepted lag's
								// correlation, in the same slot as its entry in candidates.
								correlations.Add(correlation);
								candidates.Add(lag);
							}
						}
					}
				}
			}
			// With several candidates, their positions are sorted by correlation and the last one,
			// the highest, is taken as best.
			int candidateCount = candidates._size;
			if (candidateCount > 0)
			{
				if (candidateCount == 1)
				{
					return candidates._innerArray[0];
				}
				if (order.Length < candidateCount)
				{
					order = ArrayHelper.Generate(candidateCount);
				}
				else
				{
					ArrayHelper.Generate(order, candidateCount, 0);
				}
				ArrayHelper.Sort(order, correlations._innerArray, candidateCount);
				int bestIndex = order[candidateCount - 1];
				int bestPeriod = candidates._innerArray[bestIndex];
				// If fewer than three full cycles of the best period fit, the candidates are
				// scanned from highest correlation down and the first that divides the length
				// evenly is preferred. Otherwise the best period is kept.
				if (length / bestPeriod < 3)
				{
					for (int i = candidateCount - 1; i >= 0; i--)
					{
						int candidateIndex = order[i];
						int candidatePeriod = candidates._innerArray[candidateIndex];
						if (length % candidatePeriod == 0)
						{
							return candidatePeriod;
						}
					}
				}
				return bestPeriod;
			}
		}
		return 0;
	}

	private static double[] CreateCorrelationAdjustedValues(double[] values)
	{
		int count = values.Length;
		double mean = CalcHelper.Sum(values) / (double)count;
		double[] adjusted = new double[count];
		for (int i = 0; i < count; i++)
		{
			adjusted[i] = values[i] - mean;
		}
		return adjusted;
	}

	private static double Correlation(double[] values, int timeLag)
	{
		double[] adjustedValues = CreateCorrelationAdjustedValues(values);
		return Correlation(adjustedValues, values.Length, timeLag);
	}

	/// <summary>
	/// Fills two parallel arrays with points whose timeline entry is finite. It fails with #N/A
	/// when the two ranges differ in size and with #DIV/0! when they hold at most one cell. On
	/// these failures, or on an existing or validation error, the out arrays are default and false
	/// is returned.
	/// </summary>
	public static bool CollectTimelineValues(EvaluationContext context, Value timeline, Value values, bool interpolationDataCompletion, AggregateFunction aggregation, out DynamicArray<double> timelineArray, out DynamicArray<double> valueArray, bool validateParameters = true)
	{
		if (context._calcError == CalcError.None && (!validateParameters || Forecast_EtsFunctionExpression.ValidateParameters(context, values, timeline)))
		{
			int verticalCount = timeline.GetVerticalCount(context);
			int horizontalCount = timeline.GetHorizontalCount(context);
			int count = verticalCount * horizontalCount;
			verticalCount = values.GetVerticalCount(context);
			horizontalCount = values.GetHorizontalCount(context);
			if (verticalCount * horizontalCount != count)
			{
				context.Error = CalcError.NotAvailable;
			}
			else if ((uint)count <= 1u)
			{
				context.Error = CalcError.DivideByZero;
			}
			else
			{
				timelineArray = new DynamicArray<double>(count);
				valueArray = new DynamicArray<double>(count);
				bool isCount = aggregation == AggregateFunction.COUNT;
				bool isCountA = aggregation == AggregateFunction.COUNTA;
				// COUNT and COUNTA never interpolate, so their missing values are filtered out
				// instead of counted.
				bool interpolate = interpolationDataCompletion && !(isCount || isCountA);
				bool result = true;
				int missingCount = 0;
				// Up to 30% of the points may be missing, rounded half away from zero: 15 points
				// allow 4.5, which rounds to 5.
				int maxMissing = (int)Math.Round((double)count * 3.0 / 10.0, MidpointRounding.AwayFromZero);
				BufferLoader timelineLoader = context.CreateBufferLoader(timeline);
				BufferLoader valueLoader = context.CreateBufferLoader(values, !interpolationDataCompletion);
				while (timelineLoader.IsAvailable())
				{
					timelineLoader.FetchValues(timeline, context);
					valueLoader.FetchValues(values, context);
					// Turns FetchCount into the size of the current chunk of at most 8192: 10000
					// gives 1808, and an exact 8192 maps back to 8192 instead of 0.
					int fetched = timelineLoader.FetchCount % 8192;
					fetched = ((fetched == 0) ? 8192 : fetched);
					double[] timelineBuffer = timelineLoader.NumberBufferArray;
					double[] valueBuffer = valueLoader.NumberBufferArray;
					for (int i = 0; i < fetched; i++)
					{
						double timelineValue = timelineBuffer[i];
						if (CoreRT.IsInfinityOrNaN(timelineValue))
						{
							continue;
						}
						double value = valueBuffer[i];
						// When interpolating, non-finite values are kept in the arrays for later
						// filling and only counted. Going over the limit returns false with the
						// arrays already partly filled.
						if (interpolate)
						{
							if (CoreRT.IsInfinityOrNaN(value))
							{
								missingCount++;
								if (missingCount > maxMissing)
								{
									result = false;
									return result;
								}
							}
						}
						else if (isCount)
						{
							if (CoreRT.IsInfinityOrNaN(value))
							{
								continue;
							}
						}
						else if (isCountA && double.IsNegativeInfinity(value))
						{
							continue;
						}
						timelineArray.Add(timelineValue);
						valueArray.Add(value);
					}
				}
				return result;
			}
		}
		timelineArray = default(DynamicArray<double>);
		valueArray = default(DynamicArray<double>);
		return false;
	}

	/// <summary>
	/// Ordinary least squares over the points whose y is finite; x values are not checked. For
	/// example, ys 1, 3, 5 at xs 0, 1, 2 give slope (39 − 27)/(15 − 9) = 2 and intercept 3 − 2·1 =
	/// 1.
	/// </summary>
	public static bool ForecastLinearStat(double[] known_ys, double[] known_xs, int count, out double slope, out double intercept)
	{
		double sumY = 0.0;
		double sumX = 0.0;
		double sumXX = 0.0;
		double sumXY = 0.0;
		int validCount = count;
		for (int i = 0; i < count; i++)
		{
			double y = known_ys[i];
			if (CoreRT.IsInfinityOrNaN(y))
			{
				validCount--;
				continue;
			}
			double x = known_xs[i];
			sumY += y;
			sumX += x;
			sumXX += x * x;
			sumXY += y * x;
		}
		// A zero denominator means there are no valid points or all x values are equal, so no line
		// is defined and both outputs become NaN.
		if (validCount * sumXX - sumX * sumX == 0.0)
		{
			slope = (intercept = double.NaN);
			return false;
		}
		slope = (((double)validCount * sumXY - sumX * sumY) / ((double)validCount * sumXX - sumX * sumX));
		intercept = sumY / (double)validCount - slope * (sumX / (double)validCount);
		return true;
	}

	public static double ForecastLinear(double x, double[] known_ys, double[] known_xs, int count)
	{
		if (!ForecastLinearStat(known_ys, known_xs, count, out var slope, out var intercept))
		{
			return double.NaN;
		}
		return x * slope + intercept;
	}

	/// <summary>
	/// Evaluates the fitted line at x = 0 through count − 1, the positions, not at known_xs.
	/// Returns null when no line can be fitted.
	/// </summary>
	public static double[] ForecastLinearHistory(double[] known_ys, double[] known_xs, int count)
	{
		double slope;
		double intercept;
		bool success = ForecastLinearStat(known_ys, known_xs, count, out slope, out intercept);
		double[] history;
		if (success)
		{
			history = new double[count];
			for (int i = 0; i < count; i++)
			{
				history[i] = (double)i * slope + intercept;
			}
			return history;
		}
		return null;
	}

	/// <summary>
	/// Averages the per-step change between matching points of the first two seasons. The sum is
	/// always divided by seasonality, even when the series is shorter than two seasons and fewer
	/// pairs exist.
	/// </summary>
	public static double GetInitialTrend(double[] values, int seasonality)
	{
		double sum = 0.0;
		int length = values.Length;
		int i = 0;
		int limit = Math.Min(length - seasonality, seasonality);
		while (i < limit)
		{
			sum += (values[i + seasonality] - values[i]) / (double)seasonality;
			i++;
		}
		return sum / (double)seasonality;
	}

	/// <summary>
	/// Each index is the mean deviation of that position in the season from its season's average.
	/// </summary>
	public static double[] GetInitialSeasonalIndices(double[] values, int seasonality)
	{
		double[] seasonalIndices = new double[seasonality];
		int length = values.Length;
		int fullSeasons = length / seasonality;
		int seasons = (length + seasonality - 1) / seasonality;
		double[] seasonAverages = new double[seasons];
		if (fullSeasons == seasons)
		{
			int position = 0;
			for (int i = 0; i < fullSeasons; i++)
			{
				double sum = 0.0;
				int end = position + seasonality;
				while (position < end)
				{
					sum += values[position];
					position++;
				}
				seasonAverages[i] = sum / (double)seasonality;
			}
			for (int j = 0; j < seasonality; j++)
			{
				double sum = 0.0;
				for (int k = 0; k < fullSeasons; k++)
				{
					sum += values[k * seasonality + j] - seasonAverages[k];
				}
				seasonalIndices[j] = sum / (double)fullSeasons;
			}
		}
		else
		{
			// For a partial last season, e.g. 10 values with seasonality 4, remainder is 2 and
			// rest is 2. Each full season records the average of its first remainder values and
			// its full average.
			int remainder = length % seasonality;
			int rest = seasonality - remainder;
			double[] partialAverages = new double[fullSeasons];
			double sum = 0.0;
			int position = 0;
			for (int season = 0; season < fullSeasons; season++)
			{
				sum = 0.0;
				int end = position + remainder;
				while (position < end)
				{
					sum += values[position];
					position++;
				}
				partialAverages[season] = sum / (double)remainder;
				end = position + rest;
				while (position < end)
				{
					sum += values[position];
					position++;
				}
				seasonAverages[season] = sum / (double)seasonality;
			}
			sum = 0.0;
			int lastEnd = position + remainder;
			while (position < lastEnd)
			{
				sum += values[position];
				position++;
			}
			// The last season's full average is estimated from its partial average using a line
			// fitted to the full seasons' (partial, full) pairs. With fewer than two full seasons,
			// or equal partial averages, the fit fails and this becomes NaN.
			seasonAverages[fullSeasons] = ForecastLinear(sum / (double)remainder, seasonAverages, partialAverages, fullSeasons);
			// Positions covered by the partial season average over all seasons, including the
			// estimated one. The remaining positions use only the full seasons.
			for (int offset = 0; offset < remainder; offset++)
			{
				double offsetSum = 0.0;
				for (int season = 0; season < seasons; season++)
				{
					offsetSum += values[season * seasonality + offset] - seasonAverages[season];
				}
				seasonalIndices[offset] = offsetSum / (double)seasons;
			}
			for (int offset = remainder; offset < seasonality; offset++)
			{
				double offsetSum = 0.0;
				for (int season = 0; season < fullSeasons; season++)
				{
					offsetSum += values[season * seasonality + offset] - seasonAverages[season];
				}
				seasonalIndices[offset] = offsetSum / (double)fullSeasons;
			}
		}
		return seasonalIndices;
	}

	/// <summary>
	/// Additive Holt-Winters. A historyIndex of −1 returns the fitted value at every point. Any
	/// other value returns null, and the out state stops after point historyIndex (0 keeps the
	/// initial state) or runs to the end if that index is never reached.
	/// </summary>
	public static double[] TripleExponentialSmoothingHistory(double[] values, int historyIndex, int seasonality, double alpha, double beta, double gamma, out double[] seasonals, out double smooth, out double trend)
	{
		int length = values.Length;
		seasonals = GetInitialSeasonalIndices(values, seasonality);
		smooth = values[0];
		double[] history;
		bool keepHistory = (history = ((historyIndex == -1) ? new double[length] : null)) != null;
		if (keepHistory)
		{
			history[0] = smooth;
		}
		trend = GetInitialTrend(values, seasonality);
		bool stopAtStart = !keepHistory && historyIndex == 0;
		if (!stopAtStart)
		{
			for (int i = 1; i < length; i++)
			{
				double value = values[i];
				double previousSmooth = smooth;
				int seasonIndex = i % seasonality;
				// The order of updates matters: the level uses the old trend and seasonal, the
				// seasonal uses the previous level and old trend, and only then does the trend
				// take the new level.
				smooth = alpha * (value - seasonals[seasonIndex]) + (1.0 - alpha) * (smooth + trend);
				seasonals[seasonIndex] = gamma * (value - previousSmooth - trend) + (1.0 - gamma) * seasonals[seasonIndex];
				trend = beta * (smooth - previousSmooth) + (1.0 - beta) * trend;
				if (keepHistory)
				{
					history[i] = smooth + trend + seasonals[seasonIndex];
				}
				else if (i == historyIndex)
				{
					break;
				}
			}
		}
		return history;
	}

	/// <summary>
	/// Step i forecasts i + 1 periods ahead and takes the seasonal slot that follows the last known
	/// point: with length 10 and seasonality 4, the first forecast uses index 2.
	/// </summary>
	public static double[] TripleExponentialSmoothingFutures(int length, int seasonality, double smooth, double trend, double[] seasonals, int n_preds)
	{
		double[] forecasts = new double[n_preds];
		for (int i = 0; i < n_preds; i++)
		{
			forecasts[i] = smooth + (double)(i + 1) * trend + seasonals[(i + length) % seasonality];
		}
		return forecasts;
	}

	/// <summary>
	/// n_pred is zero-based, so 0 means one step past the last known value.
	/// </summary>
	public static double TripleExponentialSmoothingFuture(int length, int seasonality, double smooth, double trend, double[] seasonals, int n_pred)
	{
		return smooth + (double)(n_pred + 1) * trend + seasonals[(n_pred + length) % seasonality];
	}

	/// <summary>
	/// Years and months go through DateTime so that unequal month and year lengths are respected.
	/// Smaller units add fractions of a day to the serial number. The index times the step is
	/// multiplied in int arithmetic before conversion. An unknown unit returns startDate.
	/// </summary>
	public static double GetTimeline(double startDate, int timelineIndex, DateTimeGroupingInternal timeUnit, int timeUnitStepSize, bool date1904, bool excelDateCompatible)
	{
		switch (timeUnit)
		{
		case DateTimeGroupingInternal.Year:
		{
			DateTime date = CalcHelper.ToDate(startDate, date1904, excelDateCompatible).AddYears(timelineIndex * timeUnitStepSize);
			return CalcHelper.ToNumber(date, date1904, excelDateCompatible);
		}
		case DateTimeGroupingInternal.Month:
		{
			DateTime date = CalcHelper.ToDate(startDate, date1904, excelDateCompatible).AddMonths(timelineIndex * timeUnitStepSize);
			return CalcHelper.ToNumber(date, date1904, excelDateCompatible);
		}
		case DateTimeGroupingInternal.Day:
			return startDate + (double)(timelineIndex * timeUnitStepSize);
		case DateTimeGroupingInternal.Hour:
			return startDate + (double)(timelineIndex * timeUnitStepSize) / 24.0;
		case DateTimeGroupingInternal.Minute:
			return startDate + (double)(timelineIndex * timeUnitStepSize) / 1440.0;
		case DateTimeGroupingInternal.Second:
			return startDate + (double)(timelineIndex * timeUnitStepSize) / 86400.0;
		case DateTimeGroupingInternal.Millisecond:
			return startDate + (double)(timelineIndex * timeUnitStepSize) / 86400000.0;
		default:
			return startDate;
		}
	}

	/// <summary>
	/// Inverse of GetTimeline, rounded to the nearest step, half away from zero. An unknown unit
	/// gives −1.
	/// </summary>
	public static int GetTimelineIndex(double serialDate, DateTimeGroupingInternal timeUnit, int timeUnitStepSize, double startDate, bool date1904, bool excelDateCompatible)
	{
		DateTime start = CalcHelper.ToDate(startDate, date1904, excelDateCompatible);
		switch (timeUnit)
		{
		case DateTimeGroupingInternal.Year:
		{
			DateTime date = CalcHelper.ToDate(serialDate, date1904, excelDateCompatible);
			// Only calendar years are compared, so any two dates in the same year map to the same
			// index.
			return (int)Math.Round((double)(date.Year - start.Year) / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		case DateTimeGroupingInternal.Month:
		{
			DateTime date = CalcHelper.ToDate(serialDate, date1904, excelDateCompatible);
			return (int)Math.Round((double)(date.Year * 12 + date.Month - (start.Year * 12 + start.Month)) / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		case DateTimeGroupingInternal.Day:
			return (int)Math.Round((serialDate - startDate) / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		case DateTimeGroupingInternal.Hour:
		{
			// Both dates are first snapped to whole hours so that floating-point residue cannot
			// shift the index. For example, start 45000.5 and date 45000.625 are three hours
			// apart, which gives index 3 at step 1.
			serialDate = Math.Round(serialDate * 24.0, MidpointRounding.AwayFromZero) / 24.0;
			double roundedStart = Math.Round(startDate * 24.0, MidpointRounding.AwayFromZero) / 24.0;
			return (int)Math.Round((serialDate - roundedStart) * 24.0 / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		case DateTimeGroupingInternal.Minute:
		{
			serialDate = Math.Round(serialDate * 1440.0, MidpointRounding.AwayFromZero) / 1440.0;
			double roundedStart = Math.Round(startDate * 1440.0, MidpointRounding.AwayFromZero) / 1440.0;
			return (int)Math.Round((serialDate - roundedStart) * 1440.0 / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		case DateTimeGroupingInternal.Second:
		{
			serialDate = Math.Round(serialDate * 86400.0, MidpointRounding.AwayFromZero) / 86400.0;
			double roundedStart = Math.Round(startDate * 86400.0, MidpointRounding.AwayFromZero) / 86400.0;
			return (int)Math.Round((serialDate - roundedStart) * 86400.0 / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		case DateTimeGroupingInternal.Millisecond:
		{
			serialDate = Math.Round(serialDate * 86400000.0, MidpointRounding.AwayFromZero) / 86400000.0;
			double roundedStart = Math.Round(startDate * 86400000.0, MidpointRounding.AwayFromZero) / 86400000.0;
			return (int)Math.Round((serialDate - roundedStart) * 86400000.0 / (double)timeUnitStepSize, MidpointRounding.AwayFromZero);
		}
		default:
			return -1;
		}
	}
}

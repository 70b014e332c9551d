/*
 * Computes a scaled one-sided Fourier spectrum of a real series with an in-place radix-2
 * transform. Initialize fixes a power-of-two length, padding with zeros if asked, builds linked
 * working cells and precomputes each cell's bit-reversed output slot; it must run before Execute
 * or Frequency. Execute loads the series, runs the butterfly stages, puts the bins back in natural
 * order and returns bins 0 through Length/2. Frequency gives the frequency of every bin of the
 * full-length transform for a given sample spacing.
 */
using System;

namespace GrapeCity.CalcEngine.Forecast;

internal sealed class FFT
{
	/// <summary>
	/// Working cell of the transform: Next links cells in index order so each stage can walk a run
	/// of them, and ReversalTarget is the output slot this cell's value belongs in.
	/// </summary>
	private sealed class Element
	{
		public double Real;

		public double Imaginary;

		public Element Next;

		public uint ReversalTarget;
	}

	private const double SQRT2 = 1.4142135623730951;

	private double _scale;

	private int _log2TimeSeriesLength;

	private int _timeSeriesLength;

	private int _length;

	private int _halfLength;

	private Element[] _elements;

	public int Length => _length;

	public FFT()
	{
		_scale = 1.0;
	}

	/// <summary>
	/// With non-negative padding, returns false unless dataLength + zeroPaddingLength equals 2^1
	/// through 2^32. A negative padding instead rounds up to the next power of two, e.g. 44 values
	/// give log2Length 6, length 64 and 20 zeros.
	/// </summary>
	public bool Initialize(int dataLength, int zeroPaddingLength = 0)
	{
		int length;
		int log2Length;
		if (zeroPaddingLength < 0)
		{
			double log2 = Math.Log(dataLength, 2);
			log2Length = (int)Math.Ceiling(log2);
			length = (int)Math.Pow(2.0, log2Length);
			zeroPaddingLength = length - dataLength;
		}
		else
		{
			log2Length = 1;
			while (log2Length <= 32)
			{
				double power = Math.Pow(2.0, log2Length);
				if ((double)(dataLength + zeroPaddingLength) == power)
				{
					break;
				}
				log2Length++;
			}
			if (log2Length > 32)
			{
				return false;
			}
			length = dataLength + zeroPaddingLength;
		}
		// Reduces to sqrt(2)/dataLength, because the padded length cancels: 6 values padded to 8
		// give sqrt(2)/8 · 8/6 = sqrt(2)/6.
		_scale = Math.Sqrt(2.0) / (double)length * ((double)length / (double)dataLength);
		Element[] elements = new Element[length];
		Element element = (elements[0] = new Element());
		element.ReversalTarget = ReverseBits(0u, log2Length);
		for (uint index = 1u; index < length; index++)
		{
			element.Next = elements[index] = new Element();
			element = element.Next;
			element.ReversalTarget = ReverseBits(index, log2Length);
		}
		_timeSeriesLength = dataLength;
		_log2TimeSeriesLength = log2Length;
		_elements = elements;
		_length = length;
		// Count of returned bins, DC through Nyquist, e.g. 5 for length 8.
		_halfLength = length / 2 + 1;
		return true;
	}

	/// <summary>
	/// Needs timeSeries to hold at least the dataLength given to Initialize. The stages use
	/// decimation in frequency: each pair halfSpan apart is replaced by its sum and its twiddled
	/// difference, which leaves the bins in bit-reversed order.
	/// </summary>
	public Complex[] Execute(double[] timeSeries)
	{
		int length = _length;
		int butterflyCount = length >> 1;
		int halfSpan = length >> 1;
		int span = length;
		uint twiddleStep = 1u;
		Element[] elements = _elements;
		Element element = elements[0];
		uint sourceIndex = 0u;
		for (uint i = 0u; i < _timeSeriesLength; i++)
		{
			element.Real = timeSeries[sourceIndex];
			element.Imaginary = 0.0;
			element = element.Next;
			sourceIndex++;
		}
		// The padded tail is cleared on every call because the cells still hold the previous
		// call's results.
		if (_timeSeriesLength != length)
		{
			for (int i = _timeSeriesLength; i < length; i++)
			{
				element.Real = 0.0;
				element.Imaginary = 0.0;
				element = element.Next;
			}
		}
		int stage = 0;
		for (int stageCount = _log2TimeSeriesLength; stage < stageCount; stage++)
		{
			// The twiddle step doubles each stage because the butterfly groups halve. Each
			// butterfly rotates the twiddle by this angle instead of calling Cos and Sin again.
			double angle = (double)twiddleStep * (-2.0 * Math.PI) / (double)length;
			double cosine = Math.Cos(angle);
			double sine = Math.Sin(angle);
			for (int blockStart = 0; blockStart < length; blockStart += span)
			{
				Element upper = elements[blockStart];
				Element lower = elements[blockStart + halfSpan];
				double twiddleReal = 1.0;
				double twiddleImaginary = 0.0;
				for (uint k = 0u; k < butterflyCount; k++)
				{
					double upperReal = upper.Real;
					double upperImaginary = upper.Imaginary;
					double lowerReal = lower.Real;
					double lowerImaginary = lower.Imaginary;
					upper.Real = upperReal + lowerReal;
					upper.Imaginary = upperImaginary + lowerImaginary;
					lowerReal = upperReal - lowerReal;
					lowerImaginary = upperImaginary - lowerImaginary;
					lower.Real = lowerReal * twiddleReal - lowerImaginary * twiddleImaginary;
					lower.Imaginary = lowerReal * twiddleImaginary + lowerImaginary * twiddleReal;
					upper = upper.Next;
					lower = lower.Next;
					double previousReal = twiddleReal;
					twiddleReal = twiddleReal * cosine - twiddleImaginary * sine;
					twiddleImaginary = previousReal * sine + twiddleImaginary * cosine;
				}
			}
			butterflyCount >>= 1;
			halfSpan >>= 1;
			span >>= 1;
			twiddleStep <<= 1;
		}
		element = elements[0];
		Complex[] rawFFT = new Complex[length];
		// Writing each cell to its ReversalTarget undoes the bit-reversed order, e.g. with length
		// 8 the cell at index 1 holds bin 4.
		for (double rate = _scale; element != null; element = element.Next)
		{
			uint reversalTarget = element.ReversalTarget;
			rawFFT[reversalTarget] = new Complex(element.Real * rate, element.Imaginary * rate);
		}
		int halfLength = _halfLength;
		Complex[] result = new Complex[halfLength];
		Array.Copy(rawFFT, result, halfLength);
		// DC and Nyquist have no negative-frequency twin, so the sqrt(2) factor applied to the
		// other bins is removed and these two stay at 1/dataLength.
		result[0] = new Complex(result[0].Real / Math.Sqrt(2.0), 0.0);
		result[halfLength - 1] = new Complex(result[halfLength - 1].Real / Math.Sqrt(2.0), 0.0);
		return result;
	}

	private uint ReverseBits(uint value, int bitLength)
	{
		uint result = 0u;
		int bit = 0;
		while (bit < bitLength)
		{
			result <<= 1;
			result |= value & 1;
			value >>= 1;
			bit++;
		}
		return result;
	}

	/// <summary>
	/// Uses the usual FFT ordering, non-negative frequencies first and then negative ones. Length 8
	/// with spacing 1 gives 0, 0.125, 0.25, 0.375, -0.5, -0.375, -0.25, -0.125, so for even lengths
	/// the middle entry is negative.
	/// </summary>
	public double[] Frequency(double sampleSpacing = 1.0)
	{
		int length = _length;
		int half = length / 2;
		double totalSpan = sampleSpacing * (double)length;
		double[] frequencies = new double[length];
		if ((length & 1) == 0)
		{
			for (int i = 1; i < half; i++)
			{
				frequencies[i] = (double)i / totalSpan;
			}
		}
		else
		{
			for (int j = 1; j <= half; j++)
			{
				frequencies[j] = (double)j / totalSpan;
			}
		}
		for (int k = -half; k < 0; k++)
		{
			frequencies[k + length] = (double)k / totalSpan;
		}
		return frequencies;
	}
}

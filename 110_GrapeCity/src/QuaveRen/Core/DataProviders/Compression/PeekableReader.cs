/*
 * Wraps a TextReader and keeps a bounded history of the last characters read, so callers can step
 * back and read them again. Read and Peek serve replayed history before touching the underlying
 * reader.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression;

internal sealed class PeekableReader : IDisposable
{
	private readonly int capacity;

	private readonly TextReader reader;

	private readonly LinkedList<int> history = new LinkedList<int>();

	private LinkedListNode<int> current;

	public PeekableReader(TextReader textReader, int historyCapacity)
	{
		capacity = historyCapacity;
		reader = textReader;
	}

	public int Read()
	{
		int ch;
		if (current != null)
		{
			ch = current.Value;
			current = current.Next;
		}
		else
		{
			// End-of-stream values are recorded too, and the oldest entry is dropped once the
			// history exceeds its capacity.
			ch = reader.Read();
			history.AddLast(ch);
			if (history.Count > capacity)
			{
				history.RemoveFirst();
			}
		}
		return ch;
	}

	/// <summary>
	/// Moves the replay position back by count entries, starting from the newest one when nothing
	/// is being replayed. It throws if the history holds fewer than count entries.
	/// </summary>
	internal void Rewind(int count)
	{
		if (history.Count < count)
		{
			throw new InvalidOperationException();
		}
		while (count > 0)
		{
			current = ((current != null) ? current.Previous : history.Last);
			count--;
		}
	}

	internal int Peek()
	{
		if (current != null)
		{
			return current.Value;
		}
		return reader.Peek();
	}

	internal void Close()
	{
		reader.Close();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	private void Dispose(bool disposing)
	{
		if (disposing)
		{
			reader?.Dispose();
		}
	}
}

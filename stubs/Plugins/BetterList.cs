// Stand-in for NGUI's BetterList<T>: a list over a growable array that keeps its buffer when cleared, so text
// layout can refill it every refresh without new allocations. Only the members src calls.
using System;
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	#region Members
	private T[] _buffer;
	private int _size;
	#endregion

	public BetterList() : this(8)
	{
	}

	public BetterList(int capacity)
	{
		_buffer = new T[Math.Max(capacity, 1)];
	}

	#region Properties
	public T this[int i]
	{
		get
		{
			CheckIndex(i);
			return _buffer[i];
		}
	}

	public int Count { get { return _size; } }
	#endregion

	#region Implementation
	public void Add(T item)
	{
		if (_size == _buffer.Length)
		{
			Array.Resize(ref _buffer, _buffer.Length * 2);
		}
		_buffer[_size++] = item;
	}

	public bool Remove(T item)
	{
		int index = Array.IndexOf(_buffer, item, 0, _size);
		if (index < 0)
		{
			return false;
		}
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		CheckIndex(index);
		--_size;
		Array.Copy(_buffer, index + 1, _buffer, index, _size - index);
		_buffer[_size] = default(T);
	}

	public void Clear()
	{
		Array.Clear(_buffer, 0, _size);
		_size = 0;
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < _size; ++i)
		{
			yield return _buffer[i];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	private void CheckIndex(int index)
	{
		if (index < 0 || index >= _size)
		{
			throw new ArgumentOutOfRangeException("index");
		}
	}
	#endregion
}

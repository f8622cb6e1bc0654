using System;
using System.Collections.Generic;

namespace RTools
{
	/// <summary>
	/// Items are never handed back: an item counts as free whenever isFree says so, e.g. an audio
	/// source that stopped playing.
	/// </summary>
	public class Pool<T>
	{
		readonly Func<T> _create;
		readonly Func<T, bool> _isFree;
		readonly List<T> _items;

		public Pool(Func<T> create, Func<T, bool> isFree, int startCount)
		{
			_create = create;
			_isFree = isFree;
			_items = new List<T>(startCount);
			for (int i = 0; i < startCount; i++)
			{
				_items.Add(create());
			}
		}

		/// <summary>
		/// Returns the first free item, or creates a new one when all are in use.
		/// </summary>
		public T Pop()
		{
			for (int i = 0; i < _items.Count; i++)
			{
				if (_isFree(_items[i]))
					return _items[i];
			}
			T item = _create();
			_items.Add(item);
			return item;
		}
	}
}

using System.Collections.Generic;

namespace LRUCache
{
	/// <summary>
	/// Items in order of use, oldest first. Holds each item once: adding an item already held
	/// moves it to the newest place.
	/// </summary>
	public class LRUCache<T>
	{
		private LinkedList<T> _items = new LinkedList<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// The least recently added item, or the default value when empty.
		/// </summary>
		public T Oldest
		{
			get { return _items.Count > 0 ? _items.First.Value : default(T); }
		}

		public void Add(T item)
		{
			_items.Remove(item);
			_items.AddLast(item);
		}

		/// <summary>
		/// Removing an item that is not held does nothing.
		/// </summary>
		public void Remove(T item)
		{
			_items.Remove(item);
		}
	}
}

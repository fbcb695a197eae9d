/*
 * Keeps key-value pairs in insertion order by pairing a ConcurrentDictionary, which maps each key
 * to its list node, with a doubly linked list of those nodes running from _head to _tail. Every
 * list change and node read goes through one lock, while Count and ContainsKey read the dictionary
 * without it. An empty map is a single node flagged as sentinel serving as both head and tail, and
 * a removed node is unlinked and flagged the same way. ForEach and ForEachAsync run the callback
 * outside the lock, so they carry two look-ahead nodes to resume from when the current node is
 * removed meanwhile.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;



namespace ConcurrentCaching
{
	internal partial class LinkedConcurrentMap<TKey, TValue>
	{
		private class Node
		{
			private TValue _value;
			/// <summary>
			/// New nodes start flagged; the flag marks either the empty placeholder head or a node
			/// that was removed or cleared, and is lowered only when a key is stored in the node.
			/// </summary>
			private bool _isSentinel = true;

			public Node Previous { get; set; }
			public Node Next { get; set; }
			public TKey Key { get; set; }

			public TValue GetValue()
			{
				return _value;
			}

			public void SetValue(TValue value)
			{
				_value = value;
			}

			public bool IsSentinel()
			{
				return _isSentinel;
			}

			public void SetSentinel(bool isSentinel)
			{
				_isSentinel = isSentinel;
			}
		}

		/// <summary>
		/// Guards _head, _tail, every node's links, value and flag, and keeps list changes and
		/// dictionary changes in step.
		/// </summary>
		object _lock = new object();
		Node _head, _tail;
		readonly ConcurrentDictionary<TKey, Node> _dictionary = new ConcurrentDictionary<TKey, Node>();

		public int Count => _dictionary.Count;

		public (TKey Key, TValue Value) First
		{
			get
			{
				lock (_lock)
				{
					// Empty map returns the default pair rather than throwing.
					if (_head.IsSentinel()) return (default(TKey), default(TValue));
					return (_head.Key, _head.GetValue());
				}
			}
		}

		public (TKey Key, TValue Value) Last
		{
			get
			{
				lock (_lock)
				{
					if (_tail.IsSentinel()) return (default(TKey), default(TValue));
					return (_tail.Key, _tail.GetValue());
				}
			}
		}

		public LinkedConcurrentMap()
		{
			// With only reference types and null values refused, a null result from AddOrReplace,
			// Remove or Get always means the key had no entry.
			if (typeof(TValue).IsValueType) throw new ArgumentException("TValue cannot be value type. Due to LeastRecentlyUsedDictionary.Cleanup can remove above his insert item.");

			_head = new Node();
			_tail = _head;
		}

		public TValue AddOrReplace(TKey key, TValue val)
		{
			if (key == null) throw new ArgumentException("Key cannot be null");
			if (val == null) throw new ArgumentException("val cannot be null");

			lock (_lock)
			{
				// An existing key keeps its place in the order; only its value is swapped and the
				// old value returned.
				if (_dictionary.TryGetValue(key, out var node))
				{
					var oldValue = node.GetValue();
					node.SetValue(val);

					return oldValue;
				}
				else
				{
					// Empty map: the sentinel head is reused as the first real node instead of
					// allocating one.
					if (_head.IsSentinel())
					{
						_head.Key = key;
						_head.SetValue(val);
						_head.SetSentinel(false);
						_tail = _head;
						_dictionary.TryAdd(key, _head);
						return default(TValue);
					}
					else if (_head == _tail)
					{
						// With one item head and tail are the same node, so the new node becomes
						// the second and only _tail moves.
						_tail = new Node();
						_tail.Key = key;
						_tail.SetValue(val);
						_tail.SetSentinel(false);
						_tail.Previous = _head;
						_head.Next = _tail;
						_dictionary.TryAdd(key, _tail);
						return default(TValue);
					}
					else
					{
						var newTail = new Node();
						newTail.Key = key;
						newTail.SetValue(val);
						newTail.SetSentinel(false);
						newTail.Previous = _tail;
						_tail.Next = newTail;

						_tail = newTail;
						_dictionary.TryAdd(key, newTail);
						return default(TValue);
					}
				}
			}
		}

		public TValue Remove(TKey key)
		{
			if (key == null) throw new ArgumentException("Key cannot be null");

			lock (_lock)
			{
				// A missing key returns default without touching the list.
				if (_dictionary.TryRemove(key, out var node) == false) return default(TValue);
				if (node == _head && node == _tail)
				{
					// Removing the only item leaves a fresh sentinel as both head and tail.
					_head = new Node();
					_tail = _head;
				}
				else if (node == _head)
				{
					node.Next.Previous = null;

					_head = node.Next;
				}
				else if (node == _tail)
				{
					node.Previous.Next = null;

					_tail = node.Previous;
				}
				else
				{
					node.Previous.Next = node.Next;
					node.Next.Previous = node.Previous;
				}

				// The node is detached and flagged, so a walk holding it sees it as gone; since
				// its Next is now null, that walk must fall back to its look-ahead nodes.
				var val = node.GetValue();
				node.Previous = null;
				node.Next = null;
				node.SetValue(default(TValue));
				node.SetSentinel(true);

				return val;
			}
		}

		public bool ContainsKey(TKey key)
		{
			// Reads the dictionary only, without the lock.
			return _dictionary.ContainsKey(key);
		}

		public TValue Get(TKey key)
		{
			lock (_lock)
			{
				if (_dictionary.TryGetValue(key, out var node)) return node.GetValue();
				return default(TValue);
			}
		}

		/// <summary>
		/// Returns true when the walk reaches the end, and false when the current node and both
		/// look-ahead nodes were removed during a callback and none had been the tail.
		/// </summary>
		public bool ForEach(ItemCallback processItemCallback)
		{
			if (processItemCallback == null) throw new ArgumentException("processItem cannot be null");

			// Each flag records whether its node was the tail when captured.
			Node node1 = null;
			bool node1WasTail = false;
			Node node2 = null;
			bool node2WasTail = false;
			Node node3 = null;
			bool node3WasTail = false;

			while (true)
			{
				if(node1 == null)
				{
					lock (_lock)
					{
						if (_head.IsSentinel()) return true;

						node1 = _head;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
					}
				}

				// Runs outside the lock, so other threads may add, replace or remove entries
				// meanwhile; the value passed is the one stored right now.
				processItemCallback(node1.Key, node1.GetValue());

				lock (_lock)
				{
					// Current node still live: advance through its Next, which also reaches items
					// appended during the callback.
					if (node1.IsSentinel() == false)
					{
						if (node1.Next != null)
						{
							node1 = node1.Next;
							node1WasTail = node1 == _tail;

							node2 = node1.Next;
							node2WasTail = node2 == _tail;

							node3 = node2?.Next;
							node3WasTail = node3 == _tail;
							continue;
						}

						return true;
					}

					if (node2 != null && node2.IsSentinel() == false)//node1(true) -> node2(false)
					{
						node1 = node2;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
						continue;
					}

					// Example: for A->B->C->D with A and B removed during A's callback, node1 and
					// node2 are flagged, so the walk resumes at C.
					if (node3 != null && node3.IsSentinel() == false)
					{
						node1 = node3;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
						continue;
					}

					// If one of the three had been the tail, nothing followed it and the walk
					// counts as complete: A->B with both removed returns true, while A->B->C->D
					// with A, B and C removed returns false because D cannot be reached.
					if (node1WasTail || node2WasTail || node3WasTail) return true;

					break;
				}
			}

			return false;
		}

		/// <summary>
		/// Same walk as ForEach, awaiting each callback; the lock is taken only between awaits, as
		/// a lock statement cannot contain an await.
		/// </summary>
		public async Task<bool> ForEachAsync(AsyncItemCallback processItemCallback)
		{
			if (processItemCallback == null) throw new ArgumentException("processItem cannot be null");

			Node node1 = null;
			bool node1WasTail = false;
			Node node2 = null;
			bool node2WasTail = false;
			Node node3 = null;
			bool node3WasTail = false;

			while (true)
			{
				if (node1 == null)
				{
					lock (_lock)
					{
						if (_head.IsSentinel()) return true;

						node1 = _head;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
					}
				}

				await processItemCallback(node1.Key, node1.GetValue());

				lock (_lock)
				{
					if (node1.IsSentinel() == false)
					{
						if (node1.Next != null)
						{
							node1 = node1.Next;
							node1WasTail = node1 == _tail;

							node2 = node1.Next;
							node2WasTail = node2 == _tail;

							node3 = node2?.Next;
							node3WasTail = node3 == _tail;
							continue;
						}

						return true;
					}

					if (node2 != null && node2.IsSentinel() == false)
					{
						node1 = node2;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
						continue;
					}

					if (node3 != null && node3.IsSentinel() == false)
					{
						node1 = node3;
						node1WasTail = node1 == _tail;

						node2 = node1.Next;
						node2WasTail = node2 == _tail;

						node3 = node2?.Next;
						node3WasTail = node3 == _tail;
						continue;
					}

					if (node1WasTail || node2WasTail || node3WasTail) return true;

					break;
				}
			}

			return false;
		}

		public void Clear()
		{
			lock (_lock)
			{
				// The head node is reused as the empty sentinel, and the dictionary is emptied
				// under the same lock. Every other node is flagged as removed too, so a running walk
				// stops at the node it holds.
				for (var node = _head.Next; node != null; node = node.Next) node.SetSentinel(true);
				_head.SetSentinel(true);
				// Dropping the value releases the reference held by the reused head.
				_head.SetValue(default(TValue));
				_head.Previous = null;
				_head.Next = null;
				_tail = _head;
				_dictionary.Clear();
			}
		}
	}
}

/*
 * Callback shapes taking one key and its value: synchronous, and Task-returning for awaiting.
 */
using System.Threading.Tasks;

namespace ConcurrentCaching
{
	internal partial class LinkedConcurrentMap<TKey, TValue>
	{
		public delegate void ItemCallback(TKey key, TValue value);

		public delegate Task AsyncItemCallback(TKey key, TValue value);
	}
}

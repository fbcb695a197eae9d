using System;
using System.Security.Cryptography;

namespace RandomHelpers
{
	/// <summary>
	/// Draws random values from a set of inclusive ranges, each value of every range being
	/// equally likely.
	/// </summary>
	internal class RandomGenerator
	{
		// The draws feed generated keys and codes, hence the cryptographic source.
		private static readonly RandomNumberGenerator Source = RandomNumberGenerator.Create();

		private readonly ValueTuple<int, int>[] ranges;

		private readonly int count;

		public RandomGenerator(ValueTuple<int, int>[] ranges)
		{
			this.ranges = ranges;
			foreach (ValueTuple<int, int> range in ranges)
			{
				this.count += range.Item2 - range.Item1 + 1;
			}
		}

		public int Next()
		{
			byte[] bytes = new byte[4];
			Source.GetBytes(bytes);
			int index = (int)(BitConverter.ToUInt32(bytes, 0) % (uint)this.count);
			int i = 0;
			// Walks the ranges until the index falls inside one.
			while (index > this.ranges[i].Item2 - this.ranges[i].Item1)
			{
				index -= this.ranges[i].Item2 - this.ranges[i].Item1 + 1;
				i++;
			}
			return this.ranges[i].Item1 + index;
		}
	}
}

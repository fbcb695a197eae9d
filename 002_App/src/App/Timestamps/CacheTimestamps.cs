using System;

namespace App.Timestamps
{
	internal class CacheTimestamps
	{
		public DateTime Created;

		public DateTime Modified;

		/// <summary>
		/// Sets nothing, so both fields start as DateTime.MinValue until assigned.
		/// </summary>
		public CacheTimestamps()
		{
		}
	}
}

using System;

namespace App.Timestamps
{
	internal class CacheTimestamps
	{
		public DateTime Created;

		public DateTime Modified;

		/// <summary>The end of a period, as DateTimeHelpers.GetPeriodRange sets it; the same field as Modified.</summary>
		public DateTime Expires { get => Modified; set => Modified = value; }

		/// <summary>
		/// Sets nothing, so both fields start as DateTime.MinValue until assigned.
		/// </summary>
		public CacheTimestamps()
		{
		}
	}
}

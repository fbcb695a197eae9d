using System;

namespace App.Timestamps
{
	internal class CacheTimestamps
	{
		public DateTime Created;

		public DateTime Modified;

		/// <summary>DateTimeHelpers.GetPeriodRange's name for Modified, the end of the period.</summary>
		public DateTime Expires { get => Modified; set => Modified = value; }

		/// <summary>
		/// Sets nothing, so both fields start as DateTime.MinValue until assigned.
		/// </summary>
		public CacheTimestamps()
		{
		}
	}
}

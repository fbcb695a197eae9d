/*
 * Pairs a start and an end DateTime as two public, settable fields.
 */
using System;
namespace Timing
{
    internal class TimeRange
    {
        public DateTime Start;
        public DateTime End;
    }
}

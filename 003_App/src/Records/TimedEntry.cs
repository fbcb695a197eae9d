/*
 * Holds a timestamped entry with a label, a kind and an active flag, each set only by the
 * constructors through private setters, so callers can read them but not change them.
 */
using System;

namespace Records
{
    internal class TimedEntry
    {
        private string label;
        private EntryKind kind;
        private bool isActive;

        public DateTime DateTime { get; private set; }

        public string GetLabel()
        {
            return label;
        }

        private void SetLabel(string value)
        => label = value;

        public EntryKind GetKind()
        {
            return kind;
        }

        private void SetKind(EntryKind value)
            => kind = value;

        public bool GetIsActive()
        {
            return isActive;
        }

        private void SetIsActive(bool value)
            => isActive = value;

        /// <summary>
        /// Leaves isActive false, so entries built this way read as inactive.
        /// </summary>
        public TimedEntry(DateTime dateTime, string label, EntryKind kind)
        {
            DateTime = dateTime;
            SetLabel(label);
            SetKind(kind);
        }

        /// <summary>
        /// Marks the entry active but leaves DateTime at DateTime.MinValue and label null.
        /// </summary>
        public TimedEntry()
        {
            SetIsActive(true);
        }
    }
}

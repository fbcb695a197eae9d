/*
 * Mutable holder for an item's version, label and tag, with no checks on any setter.
 */
namespace Records
{
    internal class ItemRecord
    {
        /// <summary>
        /// Nullable, so an unset version reads as null rather than zero.
        /// </summary>
        private long? version;

        /// <summary>
        /// Starts as an empty string, while tag stays null until it is assigned.
        /// </summary>
        private string label = "";

        private string tag;

        public long? Version
        {
            get { return version; }
            set { version = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
    }
}

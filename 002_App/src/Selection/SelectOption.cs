namespace Selection
{
    /// <summary>
    /// Pairs a display text with a value
    /// </summary>
    /// <typeparam name="T">Type of item value</typeparam>
    internal class SelectOption<T>
    {
        /// <summary>
        /// Key, name or some other identifier for the value
        /// </summary>
        string _display;

        /// <summary>
        /// Value that needs to get some nice looking name
        /// </summary>
        T _value;

        /// <summary>
        /// Initializes the class with a display for the key and a value for the value
        /// </summary>
        /// <param name="Display">string value - sets the key string</param>
        /// <param name="Value">T value - sets the value</param>
        public SelectOption(string Display, T Value)
        {
            this.Display = Display;
            this.Value = Value;
        }

        /// <summary>
        /// Key, name or some other kind of visible identifier for the value
        /// </summary>
        public string Display { get => _display; private set => _display = value; }

        /// <summary>
        /// Value that needs to get some nice looking name
        /// </summary>
        public T Value { get => _value; private set => _value = value; }
    }
}

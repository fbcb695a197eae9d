/*
 * Holds a text to show paired with a value of any type; both are set once by the constructor and
 * are read-only to callers afterwards.
 */
#pragma warning disable
namespace Choices
{
    class Choice<TValue>
    {
        private string displayText;
        private TValue storedValue;
        /// <summary>
        /// Neither argument is checked, so a null text or a null value is kept as given.
        /// </summary>
        public Choice(string display,TValue value)
        {
            Display = display;
            Value = value;
        }
        public string Display
        {
            get
            {
                return displayText;
            }
            private set
            {
                displayText = value;
            }
        }
        public TValue Value
        {
            get
            {
                return storedValue;
            }
            private set
            {
                storedValue = value;
            }
        }
    }
}

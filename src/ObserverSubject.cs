/*
 * Subject holding one value; setting it through either typed property stores it and then notifies
 * every attached observer.
 */
namespace CommandModule
{
    class ObserverSubject:Subject
    {
        #region Properties
        public double valueAsDouble
        {
            // Unboxing cast, so a stored string, or even a boxed int, throws InvalidCastException
            // here.
            get { return (double)value; }
            set { this.value = value; Notify(); }
        }

        public string valueAsString
        {
            get { return (string)value; }
            set { this.value = value; Notify(); }
        }
        #endregion

        private  object value;

        /// <summary>
        /// Sets the initial value without notifying observers.
        /// </summary>
        public ObserverSubject(object value)
        {
            this.value = value;
        }
    }
}

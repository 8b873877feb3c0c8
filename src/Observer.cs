/*
 * Abstract base for objects that a Subject calls through Update.
 */
namespace CommandModule
{
    abstract class Observer
    {
        // Callback delegate

        public delegate void callback();

        public abstract void Update();
    }
}

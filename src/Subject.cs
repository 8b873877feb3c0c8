  /*
   * Keeps a list of observers and calls Update on each, in the order attached, whenever Notify
   * runs.
   */
  using System.Collections.Generic;

namespace CommandModule
{
    abstract class Subject
    {
        #region Attach/Detach/Notify
        public void Attach(Observer observer)
        {
            observers.Add(observer);
        }

        public void Detach(Observer observer)
        {
            observers.Remove(observer);
        }

        public void Notify()
        {
            foreach (Observer o in observers)
            {
                o.Update();
            }
        }
        #endregion

        /// <summary>
        /// Duplicates are allowed, so an observer attached twice is updated twice and Detach
        /// removes one occurrence; attaching or detaching from inside Update during Notify makes
        /// the enumerator throw.
        /// </summary>
        private System.Collections.ArrayList observers = new System.Collections.ArrayList();
    }
}

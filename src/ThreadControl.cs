/*
 * Wraps one worker Thread around a parameterless delegate and keeps a status flag shared between
 * the owner and the worker. start runs the delegate on a new thread when none is alive.
 * requestStopping only sets the flag to RequestToTerminated and waits briefly, so the thread ends
 * only when its delegate reads ThreadStatus and returns. The flag is volatile and its property
 * also locks, so either side can read or write it.
 */
using System.Threading;
using System.Windows.Forms;

namespace CommandModule
{
    internal class ThreadControl
    {
        #region Class Definitions
        public enum THREAD_STATUS
        {
            Stopped = 0,
            Running = 1,
            RequestToTerminated = 2,
            Terminated = 3
        };

        public delegate void threadDelegate();
        #endregion

        #region Class Variable Declarations
        Thread threadHandle;
        threadDelegate threadFunction;
        volatile THREAD_STATUS threadStatus;
        string threadName;
        object lockHandle;
#endregion

        #region Public Procedures

        public ThreadControl(string threadName, threadDelegate threadFunction)   // Constuctor
        {
            this.threadName = threadName;
            this.threadStatus = THREAD_STATUS.Stopped;
            this.threadHandle = null;
            this.threadFunction = threadFunction;
            this.lockHandle = new object();
        }

        public override string ToString()                                       // Thread name
        {
            return (threadName);
        }

        public void start()                                                     // Start Thread
        {
            try
            {
                // A thread that has finished cannot be restarted, so a fresh Thread is made. A
                // live thread is reused, and Start on it throws ThreadStateException, which the
                // empty catch swallows.
                if (threadHandle == null || !threadHandle.IsAlive)     // a thread that has ended starts anew
                {
                    threadHandle = new Thread(this.threadFunction.Invoke);

                } 
                threadHandle.Start();                                               // start the thread

            }

            catch
            {
            }
        }

        public void requestStopping()                                           // Request Exit
        {
            // Neither joins nor aborts the thread; the 50 ms sleep only gives the worker a chance
            // to see the flag.
            threadStatus = THREAD_STATUS.RequestToTerminated;                                     // Ask this thread to shutdown
            Thread.Sleep(50);
        }


        public THREAD_STATUS ThreadStatus
        {
            get                                                            // Read variable
            {
                THREAD_STATUS status;

                lock (lockHandle) { status = threadStatus; }
                return (status);
            }

            set
            {
                lock (lockHandle) { threadStatus = value; }			// Change variable
            }
        }
#endregion
    }
}

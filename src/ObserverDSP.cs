/*
 * Observer bound to a SYS_Display passed at construction, whose Update body runs only while
 * SYS_Display.AppRunning is true.
 */
using System.Windows.Forms;

namespace CommandModule
{
    class ObserverDSP:Observer
    {
        #region Variables
        public SYS_Display DSP;
        #endregion

        #region Methods
        public ObserverDSP(SYS_Display DSP)
        {
            this.DSP = DSP;
        }

        public override void Update()
        {
            if (SYS_Display.AppRunning)
            {
             }
        }
        #endregion
    }
}

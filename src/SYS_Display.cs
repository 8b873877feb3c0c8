/*
 * Owns the set of menu objects, tracks which one is current, draws it onto the main form and
 * caches image resources. drawMenu fully rebuilds the current menu and blocks partial updates
 * through the AllowMenuUpdate flag while it runs. redraw, called from the main form's redraw
 * timer, chooses either that full rebuild or the current menu's lighter refresh. Images come from
 * an in-memory cache of every bitmap resource, filled on first use, and callers receive copies
 * they own.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Drawing;

namespace CommandModule
{
    class SYS_Display
    {
        public static bool AppRunning;
        public MainForm mainForm;
        private SYS_Data SYSData;
        public MENU_Base currentMenu;
        public MENU_Base lastMenu;

        public MENU_Main menuMain;
        public MENU_Brake menuBrake;
        public MENU_Help menuHelp;
        public MENU_Load menuLoad;
        public MENU_Config_Setup01 menuConfig_Setup01;
        public MENU_Config_Setup02 menuConfig_Setup02;
        public MENU_Config_Setup03 menuConfig_Setup03;
        public MENU_Config_Exit menuConfig_Exit;
        public MENU_Speed menuSpeed;
        public MENU_Handsfree menuHandsfree;
        public MENU_Basic menuBasic;
        public MENU_Advanced menuAdvanced;
        public MENU_Rate menuRate;
        public MENU_Balance menuBalance;
        public MENU_SetBed menuSetBed;
        public MENU_Graph_Clear menuGraph_Clear;

        static bool allowMenuUpdate;
        /// <summary>
        /// The constructor creates this lock object, so a SYS_Display must exist before
        /// AllowMenuUpdate is read or written.
        /// </summary>
        public static object allowMenuUpdateLock;
        public static bool AllowMenuUpdate
        {
            get
            {
                bool rtnValue;

                lock (allowMenuUpdateLock)
                {
                    rtnValue = allowMenuUpdate;
                }
                return rtnValue;
            }

            set
            {
                lock (allowMenuUpdateLock)
                {
                    allowMenuUpdate = value;
                }
            }
        }

        public SYS_Display(MainForm mainForm)
        {
            allowMenuUpdateLock = new object();
            AppRunning = true;
            this.mainForm = mainForm;
            SYSData = new SYS_Data(this);

            // Menus are built up front; MENU_Help, for one, creates its controls in its
            // constructor.
            menuMain = new MENU_Main(this);
            menuBrake = new MENU_Brake(this);
            menuHelp = new MENU_Help(this);
            menuLoad = new MENU_Load(this);
            menuConfig_Setup01 = new MENU_Config_Setup01(this);
            menuConfig_Setup02 = new MENU_Config_Setup02(this);
            menuConfig_Setup03 = new MENU_Config_Setup03(this);
            menuConfig_Exit = new MENU_Config_Exit(this);
            menuHandsfree = new MENU_Handsfree(this);
            menuSpeed = new MENU_Speed(this);
            menuBasic = new MENU_Basic(this);
            menuAdvanced = new MENU_Advanced(this);
            menuRate = new MENU_Rate(this);
            menuBalance = new MENU_Balance(this);
            menuSetBed = new MENU_SetBed(this);
            menuGraph_Clear = new MENU_Graph_Clear(this);

            // The main menu starts as both the current and the previous menu, so the first
            // drawMenu shows it.
            currentMenu = menuMain;
            lastMenu = menuMain;

            drawMenu();
        }

        private static Dictionary<string, Bitmap> imageResourceDictionary = null;
        public static void imageResourceLoadBuffer()
        {
            if (imageResourceDictionary != null)
            {
                // A reload disposes the old cached bitmaps before dropping the dictionary.
                foreach (Bitmap bitmap in imageResourceDictionary.Values) bitmap.Dispose();
                imageResourceDictionary.Clear();
                imageResourceDictionary = null;
            }
            imageResourceDictionary = new Dictionary<string, Bitmap>();
            System.Resources.ResourceSet rs = CommandModule.Properties.Resources.ResourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
            foreach (DictionaryEntry entry in rs)
            {
                // Only Bitmap entries are cached, and if a key repeats, the first entry found is
                // kept.
                if ((entry.Value.GetType().ToString() == "System.Drawing.Bitmap")&&(!imageResourceDictionary.ContainsKey(entry.Key.ToString())))
                {
                    Bitmap resource = (Bitmap)CommandModule.Properties.Resources.ResourceManager.GetObject(entry.Key.ToString());
                    // The cache holds an independent copy, so the bitmap from the resource manager
                    // can be disposed right away.
                    Bitmap value = new Bitmap(resource);
                    resource.Dispose();
                    imageResourceDictionary.Add(entry.Key.ToString(), value);
                }
            }
            
        }
        public static Bitmap imageResource(string name)
        {
            Bitmap resultImage = null;
            bool imageFound = false;
            do
            {
                if ((imageResourceDictionary != null) && imageResourceDictionary.ContainsKey(name))
                {
                    // Each call returns a new Bitmap copy, so callers may dispose it, as
                    // MENU_Help.draw does, without affecting the cached original.
                    resultImage = new Bitmap(imageResourceDictionary[name]);
                    imageFound = true;
                }
                else
                {
                    // On a miss, or before the first load, the whole cache is rebuilt and the loop
                    // tries again after 100 ms, repeating until the name is present.
                    imageResourceLoadBuffer();
                    Thread.Sleep(100);
                }
            } while (!imageFound);
            return resultImage;
        }

        public void drawMenu()
        {
            // Partial updates from redraw and moveMenuCursor are skipped while this flag is false,
            // so they never run against a half-built form.
            AllowMenuUpdate = false;
            mainForm.SuspendLayout();
            currentMenu.draw();
            // moveCursor comes after draw because menus find controls by their index in the form's
            // Controls collection, which draw fills.
            currentMenu.moveCursor();
            mainForm.ResumeLayout();
            SYS_FullScreen.GoFullScreen();
            mainForm.Focus();
            AllowMenuUpdate = true;
        }

        public void redraw()
        {
            // A true result from MENU_Base.getRedraw takes the full drawMenu path. Otherwise the
            // current menu only refreshes its existing controls.
            if(MENU_Base.getRedraw())
            {
                drawMenu();
            }
            else
            {
                if(AllowMenuUpdate)
                {
                    mainForm.SuspendLayout();
                    currentMenu.redraw();
                    mainForm.ResumeLayout();
                }
            }
        }
        
        public void moveMenuCursor()
        {
            if (AllowMenuUpdate)
            {
                mainForm.SuspendLayout();
                currentMenu.moveCursor();
                mainForm.ResumeLayout();
            }
        }
    }
}

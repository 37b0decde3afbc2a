/*
 * Hosts a WPF panel inside the drawing application that drives a native library through the
 * SCALDLL wrapper. When the control loads it reads preferences, loads the library, creates one
 * shared native instance, fills the cutter and model lists, registers a draw callback and hooks
 * the window procedure for registered messages. That load step has to run before any button or
 * combo handler, because every handler passes the native instance it creates. Each action builds a
 * fresh CorelDrawExtract, gives it the selection and orientation preferences, and hands the
 * artwork, an exported SVG or a written project file to the library. Cutter changes made here are
 * posted to the bridge window, and incoming messages reload the cutter list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

using System.Diagnostics;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace WelleNex
{
    /// <summary>
    /// Interaction logic for DockerUI.xaml
    /// </summary>
    public partial class DockerUI : UserControl
    {

        /// <summary>
        /// A null class name matches windows of any class, so SendNotificationToBridge finds the
        /// bridge by its exact title alone.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hwnd, uint wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// PostMessage queues the message and returns at once, so the panel never waits on the
        /// bridge window.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int PostMessage(IntPtr hwnd, uint wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Every process that registers the same string gets the same message number in the
        /// session, which is how this panel, the application and the bridge agree on message IDs.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint RegisterWindowMessage([MarshalAs(UnmanagedType.LPWStr)] string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool SetWindowText(IntPtr hwnd, [MarshalAs(UnmanagedType.LPWStr)] string lpString);

        /// <summary>
        /// Numbered 1 to 4 and passed as the target argument of KSSLS2S by the send handlers.
        /// </summary>
        private enum SCALDLL_TARGET
        {
            kSCALDLL_TARGET_SCAL5 = 1,
            kSCALDLL_TARGET_SCAL5PRO,
            kSCALDLL_TARGET_SCAL6,
            kSCALDLL_TARGET_SCAL6PRO,
        };

        /// <summary>
        /// Numbered 0 to 2 and passed to KSSLSDU before the cutter settings window opens.
        /// </summary>
        private enum SCALDLL_UNITS
        {
            kSCALDLL_UNITS_INCH = 0,
            kSCALDLL_UNITS_MM,
            kSCALDLL_UNITS_CM
        };

        /// <summary>
        /// In WndProcHook a wParam below this value is handed to KSSLLPRFRCCS along with lParam. A
        /// wParam equal to the cutter-change value reloads the cutters. Both constants are 10000,
        /// so a wParam of 10000 takes the reload branch, and anything above it does nothing but is
        /// still marked handled.
        /// </summary>
        public static int kSCAL_STATICLIB_NOTIFICATION_EVENT_CUSTOM_ID = 10000;
        public static int kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID = 10000;

        // messages callback from the App and Bridge

        public static uint m_RegisterMessageFromApp;
        /// <summary>
        /// These message IDs are static and shared by every instance, and they stay zero until
        /// UserControl_Loaded registers them.
        /// </summary>
        public static uint m_RegisterMessageFromBridge;
        public static uint m_RegisterMessageToBridge;

        public static uint m_RegisterMessageFromPluginAi;
        public static uint m_RegisterMessageFromPluginCorel;

        // originally this was instancing the static lib independantly for selected cutter and having the actual cutter
        // defined in greatcut lib its self.
        // this breaks down when dealing with user made cutters so we just take the static lib is handle 0 basis
        // the fact that we now use 0 more more is merely due to trying to keep static version having to change
        // all that much
        private long m_call = 27; // Adobe CD
        Corel.Interop.VGCore.Application corelApp;

        Styles.StylesController stylesController;


        /// <summary>
        /// Passed together with m_call to KSSLCP when the native instance is created.
        /// </summary>
        private long m_scal = 0; // 0 is primary in this context

        // ******DLL***********************************************************************
        private SCALDLL m_ScalDll = new SCALDLL();
        /// <summary>
        /// The handle is static, so there is one native instance per process. Loaded creates it
        /// only while it is still zero, which lets later controls reuse it. Every native call in
        /// this class takes this handle.
        /// </summary>
        static private IntPtr m_ScalLibPtr = IntPtr.Zero;


        public SCALDebugLog m_ScalDebugLog;

        private SCALPrefs m_ScalPrefs = new SCALPrefs();

        /// <summary>
        /// Counts constructed controls across the process.
        /// </summary>
        static private long gAppInstanceId = 0;

        /// <summary>
        /// The `as` cast yields null for any other object instead of throwing. If building the
        /// styles controller throws, the catch shows a message and leaves stylesController null,
        /// and Loaded then calls it.
        /// </summary>
        public DockerUI(Object app)
        {
            gAppInstanceId++;

            InitializeComponent();

            try
            {
                corelApp = app as Corel.Interop.VGCore.Application;

                // create a styles controller passing along the app resource
                // so that we can migrate default styles to the appropriate
                // local ones
                stylesController = new Styles.StylesController(Resources, corelApp);
            }
            catch
            {
                System.Windows.MessageBox.Show("VGCore Erro");
            }
        }

        ~DockerUI()
        {

        }

        /// <summary>
        /// Rebuilds the cutter combo from the native instance. KSSLGTC gives the count, KSSLSCNI
        /// fills the name for each index, and KSSLGCCI gives the current index. The model list is
        /// then refreshed because it is read for the current cutter.
        /// </summary>
        private void UpdateCutterList()
        {
            comboCutter.Items.Clear();

            long numCutters = m_ScalDll.KSSLGTC(m_ScalLibPtr);

            for (long i = 0; i < numCutters; i++)
            {
                // A new 128-capacity buffer per index means each native call writes into an empty
                // buffer.
                StringBuilder vsb = new StringBuilder(128);

                m_ScalDll.KSSLSCNI(m_ScalLibPtr, i, vsb);

                String str = vsb.ToString();

                this.comboCutter.Items.Add(str);
            }

            // A negative index leaves the combo with no selection, since Items.Clear already reset
            // it to -1.
            var iSel = (int) m_ScalDll.KSSLGCCI(m_ScalLibPtr);
            if ( iSel >= 0)
            {
                this.comboCutter.SelectedIndex = iSel;
            }

            this.UpdateCutterModelList();
        }

        /// <summary>
        /// Rebuilds the model combo the same way, using KSSLGTM, KSSLGMNI and KSSLGCMI. It then
        /// shows or hides the settings button from the capability flags of the current cutter.
        /// </summary>
        private void UpdateCutterModelList()
        {
            comboModel.Items.Clear();

            long numModels = m_ScalDll.KSSLGTM(m_ScalLibPtr);

            for (long i = 0; i < numModels; i++)
            {
                StringBuilder vsb = new StringBuilder(128);

                m_ScalDll.KSSLGMNI(m_ScalLibPtr, i, vsb);

                String str = vsb.ToString();

                this.comboModel.Items.Add(str);
            }

            var iSel = (int)m_ScalDll.KSSLGCMI(m_ScalLibPtr);
            if (iSel >= 0)
            {
                this.comboModel.SelectedIndex = iSel;
            }

            int cutFlags = 0;
            int modFlags = 0;
            // KSSLGCCAC fills both flag words through ref, so they must be initialised before the
            // call.
            m_ScalDll.KSSLGCCAC(m_ScalLibPtr, ref cutFlags, ref modFlags);

            int settingsWindowFlag = 0x40000;

            // With cutFlags 0x40001 the AND gives 0x40000, so the button is shown. With 0x1 it
            // gives 0, so the button is hidden. Hidden still reserves layout space, unlike
            // Collapsed.
            if ( (cutFlags & settingsWindowFlag) == 0)
            {
                this.buttonCutterSettings.Visibility = Visibility.Hidden;
            }
            else
            {
                this.buttonCutterSettings.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Invoked by the native library through the delegate registered with KSSLLSDRWTOCLL in
        /// Loaded. It draws temporary objects honouring the selection-only preference and shows any
        /// extraction error.
        /// </summary>
        private void OnDrawTempObjectsCallback(IntPtr plugin)
        {
            System.Diagnostics.Debug.WriteLine("OnDrawTempObjectsCallback");

            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;

            if (!dx.DrawTempObjects(corelApp, m_ScalDll, m_ScalLibPtr, 1))
            {
                DisplayError(dx.m_LastError);
                return;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            // Apply light or dark theme based on saved preference
            stylesController.LoadThemeFromPreference();

            String path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            path += "\\DoSCALBridgeLog.txt";


            // A trigger file on the Desktop turns on logging for this load. Deleting it means
            // logging stays off on the next load unless the file is created again. The log itself
            // goes to a second Desktop file.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
                // logging is now enabled
                m_ScalDebugLog = new SCALDebugLog();

                path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                path += "\\SCALBridgeLog.txt";
                bool bInit = m_ScalDebugLog.Init(path);
                if (!bInit)
                {
                    System.Windows.MessageBox.Show("Logging failed to init");
                    // Clearing the field makes every later null check skip logging.
                    m_ScalDebugLog = null;
                }
                else
                {
                    System.Windows.MessageBox.Show("Log file SCALBridgeLog.txt will be created on the Desktop");
                }

            }



            // With m_call 27 the name ends in "_27". It is logged and used as the preferences key.
            String sName = String.Format("GreatCutBridgeCorelDraw_{0}", m_call);

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage(sName);
            }

            // Init must come before ReadPrefs so the preferences are read under this name.
            m_ScalPrefs.Init(sName);

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Read Prefs");
            }

            m_ScalPrefs.ReadPrefs();


            // Load DLL


            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Load DLL");
                // The log is given to the wrapper before LoadScalDll so the load itself can be
                // logged.
                m_ScalDll.m_ScalDebugLog = m_ScalDebugLog;
            }
            m_ScalDll.LoadScalDll();


            // Get Application Instance

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Get Module 0");
            }

            // A null module name returns the handle of the host process executable.
            IntPtr hInst0 = NativeMethods.GetModuleHandle(null);

            // This is the module handle of the assembly containing SCALDLL, passed to the library
            // alongside the host handle.
            IntPtr hInst1 = Marshal.GetHINSTANCE(typeof(SCALDLL).Module);

            // Create Lib Instance

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Create");
            }

            // Only the first control in the process creates the native instance, because the
            // pointer is static.
            if (m_ScalLibPtr == IntPtr.Zero)
            {
                m_ScalLibPtr = m_ScalDll.KSSLCP(m_call, m_scal, hInst0, hInst1);
            }

            if (m_ScalLibPtr != IntPtr.Zero)
            {
                // KSSLVVV supplies the major part and KSSLVV the minor part. For example, 5 and 2
                // display "Ver: 5.2".
                long verMajor = m_ScalDll.KSSLVVV(m_ScalLibPtr);
                long verMinor = m_ScalDll.KSSLVV(m_ScalLibPtr);
                String verString = String.Format("Ver: {0}.{1}", verMajor, verMinor);

                labelVersion.Content = verString;
                if (m_ScalDebugLog != null)
                {
                    m_ScalDebugLog.LogMessage(verString);
                }

                this.UpdateCutterList();

                if (m_ScalDebugLog != null)
                {
                    m_ScalDebugLog.LogMessage("Cutter List Updated");
                }
            }
            else
            {
                if (m_ScalDebugLog != null)
                {
                    m_ScalDebugLog.LogMessage("Load Failed");
                }

                // Only a message is shown here, and the rest of the setup below still runs.
                System.Windows.MessageBox.Show("Error Loading GreatCut");
            }


            // Init UI and Menus
            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Init Menus");
            }
            menuItemHelp.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnHelp));
            menuItemSupport.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnSupport));

            // Only the first send item keeps a handler and stays in the menu, under a new header.
            // The other three items are removed from the menu.
            menuItemSendToScal5.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnSendToScal5));
            menuItemSendToScal5Pro.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(OnSendToScal5Pro));

            menuItemSendToScal5.Header = "Send to GreatCut-S";
            bridgeMenu.Items.Remove(menuItemSendToScal6);
            bridgeMenu.Items.Remove(menuItemSendToScal6Pro);
            bridgeMenu.Items.Remove(menuItemSendToScal5Pro);

            // register the callback after we create the DLL
            m_ScalDll._ScalStaticLib_DrawTempObjectsCallback += OnDrawTempObjectsCallback;
            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Set Draw CB");
            }
            m_ScalDll.KSSLLSDRWTOCLL(m_ScalLibPtr, m_ScalDll._ScalStaticLib_DrawTempObjectsCallback);

            // Welds
            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Init UI W");
            }
            comboWeld.Items.Clear();
            comboWeld.Items.Add("Keep original");
            comboWeld.Items.Add("Delete original");
            comboWeld.Items.Add("Hide original");

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Init UI O");
            }
            // Orientation
            comboOrientation.Items.Clear();
            comboOrientation.Items.Add("Horizontal (Landscape");
            comboOrientation.Items.Add("Vertical (Portrait)");


            // Registered here, before the hook is added, so WndProcHook compares against real IDs
            // rather than zero.
            m_RegisterMessageFromApp = RegisterWindowMessage("com.elvibex.greatcut.events");
            m_RegisterMessageFromBridge = RegisterWindowMessage("com.elvibex.greatcutbridge.events");

            // Plugin Ai
            m_RegisterMessageFromPluginAi = RegisterWindowMessage("com.elvibex.greatcut.plugin.ai.events");

            // Plugin Corel
            m_RegisterMessageFromPluginCorel = RegisterWindowMessage("com.elvibex.greatcut.plugin.cd.events");


            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Get WND");
            }

            // The control is connected to a window only once Loaded fires, which is why this
            // lookup and the hook setup happen here rather than in the constructor.
            var realWnd = (HwndSource)PresentationSource.FromVisual(this);
            var handle = realWnd.Handle;

            // give the plugin window a known title so that it can be found
            // with FindWindow and its id passed on to the bridge
            SetWindowText(handle, "GREATCUTBRIDGE_CORELPLUGIN_WINDOW");

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("Hook");
            }
            // Every message to the host window now passes through WndProcHook first.
            realWnd.AddHook(WndProcHook);

            if (m_ScalDebugLog != null)
            {
                m_ScalDebugLog.LogMessage("UI Set Data");
            }

            // Set data

            checkUseSelection.IsChecked = m_ScalPrefs.m_bSelectionOnly;
            comboWeld.SelectedIndex = (int)m_ScalPrefs.m_WeldOption;
            comboOrientation.SelectedIndex = m_ScalPrefs.m_OrientationOption;

        }

        /// <summary>
        /// Dispatches registered messages from the application, the bridge and the other plugin.
        /// The command ID is in wParam and an argument is in lParam. Messages posted with this
        /// panel's own ID are not matched here and fall through as unhandled.
        /// </summary>
        private IntPtr WndProcHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            int myUniqueMessage_from_app = (int)m_RegisterMessageFromApp;
            int myUniqueMessage_from_bridge = (int)m_RegisterMessageFromBridge;
            int myUniqueMessage_from_plugin_ai = (int)m_RegisterMessageFromPluginAi;
            int myUniqueMessage_from_plugin_corel = (int)m_RegisterMessageFromPluginCorel;

            // Registered IDs are uint but arrive as int, so each is cast before comparing.
            if ( myUniqueMessage_from_bridge == msg || myUniqueMessage_from_app == msg)
            {
                var p = wParam.ToInt32();
                var p2 = lParam.ToInt32();

                if (p < kSCAL_STATICLIB_NOTIFICATION_EVENT_CUSTOM_ID)
                {
                    m_ScalDll.KSSLLPRFRCCS(m_ScalLibPtr, p, p2);
                }
                else if (p == kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID)
                {
                    m_ScalDll.KSSLLPRFRCC(m_ScalLibPtr);

                    this.UpdateCutterList();
                }
                // Marking the message handled stops WPF from passing it on; the return value is
                // then the message result.
                handled = true;
            }
            else if (myUniqueMessage_from_plugin_ai == msg)
            {
                var p = wParam.ToInt32();
                var p2 = lParam.ToInt32();

                if (p < kSCAL_STATICLIB_NOTIFICATION_EVENT_CUSTOM_ID)
                {
                    m_ScalDll.KSSLLPRFRCCS(m_ScalLibPtr, p, p2);
                }
                else if (p == kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID)
                {
                    m_ScalDll.KSSLLPRFRCC(m_ScalLibPtr);

                    this.UpdateCutterList();
                }
                handled = true;
            }
            else
            {
                handled = false;
            }



            return IntPtr.Zero;

        }

        private void OnButtonManageCutters(object sender, RoutedEventArgs e)
        {
            // KSSLLMCW opens the cutter management window with no owner. The list is reloaded
            // afterwards since cutters may have been added or removed, and the bridge is told so
            // it can reload too.
            m_ScalDll.KSSLLMCW(m_ScalLibPtr, IntPtr.Zero);

            this.UpdateCutterList();

            this.SendNotificationToBridge( kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID);
        }

        /// <summary>
        /// Before KSSLLCSW opens the cutter settings window, the library is set to the document's
        /// horizontal ruler unit. With no active document the units are left unchanged, but the
        /// window still opens.
        /// </summary>
        private void OnButtonCutterSettings(object sender, RoutedEventArgs e)
        {
            // set our dll up with the current units the user is in

            var doc = corelApp.ActiveDocument;

            if (doc != null)
            {
                var rulers = doc.Rulers;

                // Any other ruler unit, such as points, falls back to inches (0).
                var targetUnits = SCALDLL_UNITS.kSCALDLL_UNITS_INCH;

                if (rulers.HUnits == Corel.Interop.VGCore.cdrUnit.cdrInch)
                {
                    targetUnits = SCALDLL_UNITS.kSCALDLL_UNITS_INCH;
                }
                else if (rulers.HUnits == Corel.Interop.VGCore.cdrUnit.cdrMillimeter)
                {
                    targetUnits = SCALDLL_UNITS.kSCALDLL_UNITS_MM;
                }
                else if (rulers.HUnits == Corel.Interop.VGCore.cdrUnit.cdrCentimeter)
                {
                    targetUnits = SCALDLL_UNITS.kSCALDLL_UNITS_CM;
                }

                m_ScalDll.KSSLSDU(m_ScalLibPtr, (int) targetUnits);
            }


            m_ScalDll.KSSLLCSW(m_ScalLibPtr, IntPtr.Zero);
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.cutter-support.example/");
        }

        private void OnSupport(object sender, RoutedEventArgs e)
        {
            Process.Start("http://www.cutter-support.example/");
        }

        private void OnSettings(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Exports the artwork, honouring the selection-only preference, to the given path as SVG.
        /// On failure it shows the error and returns false.
        /// </summary>
        private bool ExportSVG(string path)
        {
            CorelDrawExtract dx = new CorelDrawExtract();

            dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;

            bool bSuccess = dx.ExportSvg(corelApp, path);
            if (!bSuccess)
            {
                DisplayError(dx.m_LastError);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the temp-folder path for the exported SVG. GetTempPath ends with a separator, so
        /// a document named Logo gives "&lt;temp&gt;Logo.svg" and a missing name gives
        /// "&lt;temp&gt;Corel.svg". The same document always reuses the same file.
        /// </summary>
        private String GetCorelSvgPath()
        {
            var path = System.IO.Path.GetTempPath();

            CorelDrawExtract dx = new CorelDrawExtract();

            string name = dx.GetDocName(corelApp);
            if (name == null)
            {
                name = "Corel";
            }

            path += name;

            path += ".svg";
            return path;
        }

        /// <summary>
        /// Exports the SVG and sends it with target 1. The three handlers below differ only in the
        /// target value, 2 to 4.
        /// </summary>
        private void OnSendToScal5(object sender, RoutedEventArgs e)
        {
            String path = GetCorelSvgPath();

            if (!ExportSVG(path))
            {
                return;
            }

            bool bResult = false;
            bResult = m_ScalDll.KSSLS2S(m_ScalLibPtr, path, (int)SCALDLL_TARGET.kSCALDLL_TARGET_SCAL5);

            if (!bResult)
            {
                System.Windows.MessageBox.Show("Error sending artwork");
            }

        }
        private void OnSendToScal5Pro(object sender, RoutedEventArgs e)
        {
            String path = GetCorelSvgPath();

            if (!ExportSVG(path))
            {
                return;
            }

            bool bResult = false;
            bResult = m_ScalDll.KSSLS2S(m_ScalLibPtr, path, (int)SCALDLL_TARGET.kSCALDLL_TARGET_SCAL5PRO);

            if (!bResult)
            {
                System.Windows.MessageBox.Show("Error sending artwork");
            }
        }
        private void OnSendToScal6(object sender, RoutedEventArgs e)
        {
            String path = GetCorelSvgPath();

            if (!ExportSVG(path))
            {
                return;
            }

            bool bResult = false;
            bResult = m_ScalDll.KSSLS2S(m_ScalLibPtr, path, (int)SCALDLL_TARGET.kSCALDLL_TARGET_SCAL6);

            if (!bResult)
            {
                System.Windows.MessageBox.Show("Error sending artwork");
            }
        }

        private void OnSendToScal6Pro(object sender, RoutedEventArgs e)
        {
            String path = GetCorelSvgPath();

            if (!ExportSVG(path))
            {
                return;
            }

            bool bResult = false;
            bResult = m_ScalDll.KSSLS2S(m_ScalLibPtr, path, (int)SCALDLL_TARGET.kSCALDLL_TARGET_SCAL6PRO);

            if (!bResult)
            {
                System.Windows.MessageBox.Show("Error sending artwork");
            }
        }


        /// <summary>
        /// Opens the button's context menu on an ordinary click. Setting Handled stops the click
        /// from routing further.
        /// </summary>
        private void OnButtonMenu(object sender, RoutedEventArgs e)
        {
            var menu = this.buttonMenu.ContextMenu;
            menu.PlacementTarget = buttonMenu;
            menu.IsOpen = true;
            e.Handled = true;

        }

        /// <summary>
        /// Builds the bridge executable path under Program Files and reports whether that file
        /// exists. The path is filled through ref even when the file is missing.
        /// </summary>
        private bool GetBridgeExePath(ref string path)
        {
            path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            path = path + @"\GCC\GreatCut-S\GreatCut-S Bridge.exe";
            if (System.IO.File.Exists(path))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// IsChecked is a nullable bool, so the indeterminate state counts as unchecked. The
        /// preference is written at once.
        /// </summary>
        private void OnCheckUseSelection(object sender, RoutedEventArgs e)
        {

            var b = this.checkUseSelection.IsChecked;
            if (b == true)
            {
                m_ScalPrefs.m_bSelectionOnly = true;
            }
            else
            {
                m_ScalPrefs.m_bSelectionOnly = false;
            }
            m_ScalPrefs.WritePrefs();

        }


        /// <summary>
        /// Maps an extraction error to a message box. kERROR_NONE shows nothing, and unlisted
        /// values show a generic message.
        /// </summary>
        private void DisplayError(CorelDrawExtract.CDE_ERROR err)
        {
            switch (err)
            {
                case CorelDrawExtract.CDE_ERROR.kERROR_GENERAL:
                    {
                        System.Windows.MessageBox.Show("General Error");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_NO_DOC:
                    {
                        System.Windows.MessageBox.Show("No active document");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_DOC_SIZE_INVALID:
                    {
                        System.Windows.MessageBox.Show("Document size is not valid");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_NO_SHAPES:
                    {
                        System.Windows.MessageBox.Show("Nothing to cut");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_NO_PAGE:
                    {
                        System.Windows.MessageBox.Show("No activate page");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_NO_REGMARKS:
                    {
                        System.Windows.MessageBox.Show("No regmarks");
                        break;
                    }
                case CorelDrawExtract.CDE_ERROR.kERROR_NONE:
                    {
                        break;
                    }
                default:

                    {
                        System.Windows.MessageBox.Show("Unknown Error");
                        break;
                    }

            }

        }

        /// <summary>
        /// Bit flags combined by DoCut and passed to WriteProjectFile.
        /// </summary>
        public static long kWRITEPROJ_DEFAULTS = 0;
        public static long kWRITEPROJ_DIRECTCUT = 1 << 0;
        public static long kWRITEPROJ_REGMARKS = 1 << 1;


        /// <summary>
        /// Extracts the artwork into the native instance, writes a project file to the temp folder,
        /// and hands its path to KSSLLSPL. Extraction errors stop the cut before any file is
        /// written.
        /// </summary>
        private void DoCut(bool bDirect)
        {
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.SetDebugLog(m_ScalDebugLog);

            dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;
            dx.m_MatOrientation = m_ScalPrefs.m_OrientationOption;

            if (!dx.ExtractArtwork(corelApp, m_ScalDll, m_ScalLibPtr))
            {
                DisplayError(dx.m_LastError);
                return;
            }

            var path = System.IO.Path.GetTempPath();

            path += dx.m_DocName;
            // TickCount makes each name distinct, for example "<temp>Logo_123456.spl5".
            path += String.Format("_{0}.spl5", Environment.TickCount);

            long flags = kWRITEPROJ_DEFAULTS;

            // A direct cut on artwork with registration marks gives 0 | 1 | 2 = 3.
            if ( bDirect == true)
            {
                flags |= kWRITEPROJ_DIRECTCUT;
            }
            
            if ( dx.m_bHasRegMarks == true)
            {
                flags |= kWRITEPROJ_REGMARKS;
            }

            dx.WriteProjectFile(corelApp, m_ScalDll, m_ScalLibPtr, path, flags);

            m_ScalDll.KSSLLSPL(m_ScalLibPtr, path);
        }

        private void OnButtonCut(object sender, RoutedEventArgs e)
        {
            DoCut(false);
        }


        private void OnButtonCutDirect(object sender, RoutedEventArgs e)
        {
            DoCut(true);
        }

         
        /// <summary>
        /// Adds registration marks using the selection and orientation preferences, and reports any
        /// failure.
        /// </summary>
        private void OnButtonAddRegMarks(object sender, RoutedEventArgs e)
        {
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;
            dx.m_MatOrientation = m_ScalPrefs.m_OrientationOption;


            if (!dx.AddRegMarks(corelApp, m_ScalDll, m_ScalLibPtr))
            {
                DisplayError(dx.m_LastError);
            }
        }


        /// <summary>
        /// The artwork is extracted into the native instance first, so the window KSSLLSHLYW opens
        /// works on the current shapes. It opens with no owner.
        /// </summary>
        private void OnButtonAddContourOutline(object sender, RoutedEventArgs e)
        {
                CorelDrawExtract dx = new CorelDrawExtract();
                dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;
                if (!dx.ExtractArtwork(corelApp, m_ScalDll, m_ScalLibPtr))
                {
                    DisplayError(dx.m_LastError);
                    return;
                }
                m_ScalDll.KSSLLSHLYW(m_ScalLibPtr, IntPtr.Zero);
        }

        /// <summary>
        /// Welds shapes according to the weld option held in m_ScalPrefs and reports any failure.
        /// </summary>
        private void OnButtonWeld(object sender, RoutedEventArgs e)
        {
            CorelDrawExtract dx = new CorelDrawExtract();
            dx.m_bUseSelection = m_ScalPrefs.m_bSelectionOnly;
            if (!dx.Weld(corelApp, m_ScalDll, m_ScalLibPtr, m_ScalPrefs))
            {

                DisplayError(dx.m_LastError);
            }
        }

        /// <summary>
        /// The -1 index seen while the items are being cleared is skipped. Otherwise the cutter is
        /// selected in the library, its models are reloaded, the choice is persisted and the bridge
        /// is notified.
        /// </summary>
        private void ComboBoxCutter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iSel = this.comboCutter.SelectedIndex;
            if ( iSel >= 0)
            {
                m_ScalDll.KSSLSCCI(m_ScalLibPtr, iSel);
                this.UpdateCutterModelList();
                // Persist the selection
                m_ScalDll.KSSLLPRFWCC(m_ScalLibPtr);
                this.SendNotificationToBridge(kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID);

            }
        }
        /// <summary>
        /// Same as the cutter handler, but it sets only the model and needs no list reload.
        /// </summary>
        private void ComboBoxModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iSel = this.comboModel.SelectedIndex;
            if (iSel >= 0)
            {
                m_ScalDll.KSSLSCMI(m_ScalLibPtr, iSel);

                // Persist the selection
                m_ScalDll.KSSLLPRFWCC(m_ScalLibPtr);

                this.SendNotificationToBridge(kSCAL_STATICLIB_NOTIFICATION_EVENT_CUTTERCHANGE_ID);
            }
        }
        /// <summary>
        /// The combo index is stored as the orientation preference: 0 for horizontal, 1 for
        /// vertical.
        /// </summary>
        private void ComboBoxOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iSel = this.comboOrientation.SelectedIndex;
            if (iSel >= 0)
            {
                m_ScalPrefs.m_OrientationOption = iSel;
                m_ScalPrefs.WritePrefs();
            }
        }
        /// <summary>
        /// The combo index is cast straight to WELD_OPTIONS, so the item order must match that
        /// enum.
        /// </summary>
        private void ComboBoxWeld_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int iSel = this.comboWeld.SelectedIndex;
            if (iSel >= 0)
            {

                m_ScalPrefs.m_WeldOption = (SCALPrefs.WELD_OPTIONS)iSel;
                m_ScalPrefs.WritePrefs();

            }            
        }

        /// <summary>
        /// Posts the command ID in wParam, using this panel's registered message. If no window has
        /// that exact title, nothing is sent.
        /// </summary>
        private void SendNotificationToBridge(long commandId)
        {
            var handle = FindWindow( null, "GreatCut-S Bridge: " );
            if ( handle != IntPtr.Zero)
            {
                PostMessage( handle, m_RegisterMessageFromPluginCorel, (IntPtr)commandId, IntPtr.Zero);
            }
        }
    }
}

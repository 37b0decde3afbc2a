/*
 * Keeps three docker settings and loads or saves them as DWORD values under
 * HKEY_CURRENT_USER\Software\ followed by the name given to Init, which must run first.
 */
using Microsoft.Win32;

namespace WelleNex
{
    public class SCALPrefs
    {
        // in the order of the docker's weld combo
        public enum WELD_OPTIONS
        {
            kWELD_KEEP = 0,
            kWELD_DELETE = 1,
            kWELD_HIDE = 2,
        }

        public bool m_bSelectionOnly;
        public WELD_OPTIONS m_WeldOption;
        public int m_OrientationOption;

        private string m_KeyName;

        public void Init(string name)
        {
            m_KeyName = "Software\\" + name;
        }

        public void ReadPrefs()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_KeyName))
            {
                // If the key doesn't exist yet, as before the first WritePrefs, the fields keep
                // their current values.
                if (key == null)
                {
                    return;
                }

                // A missing value reads as 0, which gives false, kWELD_KEEP and orientation 0.
                m_bSelectionOnly = (int)key.GetValue("SelectionOnly", 0) != 0;
                m_WeldOption = (WELD_OPTIONS)(int)key.GetValue("WeldOption", 0);
                m_OrientationOption = (int)key.GetValue("OrientationOption", 0);
            }
        }

        public void WritePrefs()
        {
            // CreateSubKey opens the key or creates it if it is absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_KeyName))
            {
                // The bool is saved as 1 or 0, matching how ReadPrefs reads it back.
                key.SetValue("SelectionOnly", m_bSelectionOnly ? 1 : 0);
                key.SetValue("WeldOption", (int)m_WeldOption);
                key.SetValue("OrientationOption", m_OrientationOption);
            }
        }
    }
}

/*
 * Appends text lines to a file. Init opens the file in append mode and returns false if it can't
 * be opened. LogMessage writes each line and flushes it at once.
 */
using System;
using System.IO;

namespace WelleNex
{
    public class SCALDebugLog
    {
        private StreamWriter m_Writer;

        public bool Init(string path)
        {
            try
            {
                m_Writer = new StreamWriter(path, true);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public void LogMessage(string message)
        {
            m_Writer.WriteLine(message);
            m_Writer.Flush();
        }
    }
}

// Stand-in for the maker's bug reporter, which can't be had here: it sends no report and only
// shows the exception in a message box.
using System;
using System.Globalization;
using System.Windows.Forms;
using AbFlexTrans;
using AlbeLix.Enums;

namespace AbBugReporter
{
    public class BugReportManager
    {
        private readonly string m_title;

        /// <summary>
        /// The licence type, language and last flag belong to the real reporter's signature and
        /// are not used here.
        /// </summary>
        public BugReportManager(string name, float version, LicenseTypeEnum licenseType, LanguageInfo language, bool option)
        {
            m_title = name + " " + version.ToString(CultureInfo.InvariantCulture);
        }

        public void Show(Exception exception)
        {
            MessageBox.Show(exception.ToString(), m_title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

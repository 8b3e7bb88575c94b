// Stand-in for the maker's updater, which can't be had here. It downloads nothing but a plain
// text from the address stored under the key AbUpdater.InfoUrl; the text's first line is the
// newest version, such as 2.5.
using System;
using System.Globalization;
using AbFlexTrans;
using AlbeLix.Enums;
using AlbeLix.Internet;
using ZenviRio;

namespace AbUpdater
{
    public class ManualUpdateCheck
    {
        public const string INFO_URL_KEY = "AbUpdater.InfoUrl";

        private readonly float m_version;
        private readonly SettingsKeeper m_settings;
        private float? m_newestVersion;

        /// <summary>
        /// The licence type and language belong to the real updater's signature and are not used
        /// here.
        /// </summary>
        public ManualUpdateCheck(string name, float version, LicenseTypeEnum licenseType, LanguageInfo language, SettingsKeeper settings)
        {
            Name = name;
            m_version = version;
            m_settings = settings;
        }

        internal string Name { get; private set; }

        internal string NewestVersion
        {
            get { return m_newestVersion.HasValue ? m_newestVersion.Value.ToString(CultureInfo.InvariantCulture) : null; }
        }

        /// <summary>
        /// Without a stored address, or when the text can't be had or read, no newer version is
        /// known.
        /// </summary>
        public void DownloadUpdateInfo()
        {
            m_newestVersion = null;
            string url = m_settings.GetValue(INFO_URL_KEY, null);
            string info = url == null ? null : InternetTools.DownloadURL(url);
            float newest;
            if (info != null && float.TryParse(info.Split('\n')[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out newest))
                m_newestVersion = newest;
        }

        /// <summary>
        /// A newer whole-number part, such as 3.0 for 2.5.
        /// </summary>
        public bool HasMajorUpdate()
        {
            return m_newestVersion.HasValue && Math.Floor(m_newestVersion.Value) > Math.Floor(m_version);
        }

        /// <summary>
        /// A newer version with the same whole-number part, such as 2.6 for 2.5.
        /// </summary>
        public bool HasSettingsUpdate()
        {
            return m_newestVersion.HasValue && m_newestVersion.Value > m_version
                && Math.Floor(m_newestVersion.Value) == Math.Floor(m_version);
        }
    }
}

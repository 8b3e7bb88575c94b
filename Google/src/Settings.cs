/*
 * Holds the application's settings as static members stored through a SettingsKeeper. That keeper
 * uses the registry manager under the application name. The language is resolved lazily from the
 * stored choice, falling back to an automatic guess. Setting the language saves it and raises
 * LanguageChanged. The start-on-boot and balloon-tip flags are read and written by key, and
 * instance properties forward to the static ones.
 */
using System;
using System.Windows.Forms;
using AbFlexTrans;
using ZenviRio;
using ZenviRio.Managers;

namespace Google_
{
    class Settings
    {
        private static SettingsKeeper s_settings = new SettingsKeeper(ManagerType.MANAGER_TYPE_REGISTRY, ApplicationName);
        private static AbFlexTrans.AbFlexTrans m_aft = new AbFlexTrans.AbFlexTrans();
        private static AbFlexTrans.LanguageInfo s_language = null;

        public static SettingsKeeper SettingsKeeper
        {
            get { return Settings.s_settings; }
            set { Settings.s_settings = value; }
        }

        public static event EventHandler LanguageChanged;

        public static string ApplicationName
        {
            get { return "GClient"; }
        }

        public static LanguageInfo Language
        {
            get
            {
                // The resolved language is cached in s_language. Lookup runs again only while it
                // is still null.
                if (s_language == null)
                {
                    s_language = m_aft.GetLanguage(SettingsKeeper);
                    if (s_language == null)
                    {
                        s_language = m_aft.GetBestLanguageAutoGuess();
                    }
                }
                return s_language;
            }
            set 
            {
                s_language = value;
                m_aft.SaveLanguage(SettingsKeeper, s_language);
                // Listeners receive null for both sender and event args.
                if (LanguageChanged != null)
                {
                    LanguageChanged(null, null);
                }
            }
        }

        public static LanguageInfo[] GetLanguages()
        {
            return m_aft.AllLanguages.ToArray();
        }

        public static bool START_ON_BOOT
        {
            // true is passed as the fallback value for this key.
            get { return SettingsKeeper.GetValue("StartOnBoot", true); }
            set
            {
                SettingsKeeper.SetEntry("StartOnBoot", value);
                // The new flag is also handed to the autostart registration, together with the
                // executable path and an empty argument list.
                AutostartHelper.RegisterForAutostart(value, Application.ExecutablePath, new string[0]);
            }
        }

        public bool StartOnBoot
        {
            // Instance wrapper over the static setting.
            get { return START_ON_BOOT; }
            set { START_ON_BOOT = value; }
        }

        public static bool SHOW_BALLOON_TIP
        {
            // Like StartOnBoot, this falls back to true.
            get { return SettingsKeeper.GetValue("ShowBalloonTip", true); }
            set { SettingsKeeper.SetEntry("ShowBalloonTip", value); }
        }

        public bool ShowBalloonTip
        {
            get { return SHOW_BALLOON_TIP; }
            set { SHOW_BALLOON_TIP = value; }
        }
    }
}

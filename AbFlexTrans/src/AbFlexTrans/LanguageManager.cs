/*
 * A singleton that holds the active language for the process. InitializeLanguageManager must run
 * before Instance is read, otherwise Instance returns null. The constructor takes the language
 * saved in the settings. If there is none, it auto-guesses one through AbFlexTrans and saves it.
 * GetTranslation returns the caller's default whenever no language is loaded or the entry is
 * blank.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Threading;
using System.Globalization;
using ZenviRio;
using AbFlexTrans.Consts;

namespace AbFlexTrans
{
    public class LanguageManager
    {
        private AbFlexTrans aft;
        private static LanguageManager languageManager;
        private LanguageInfo language;
        private String currentLanguageName = "";

        public static void InitializeLanguageManager(SettingsKeeper settingsKeeper)
        {
            // Calling this again replaces the existing instance.
            languageManager = new LanguageManager(settingsKeeper);
        }

        private LanguageManager(SettingsKeeper settingsKeeper)
        {
            aft = new AbFlexTrans();

            //Info, at first we try to read the culture saved and if no result is found we use the default
            language = aft.GetLanguage(settingsKeeper);
            if (language is null)
            {
                language = aft.GetBestLanguageAutoGuess();

                //Info, save the culture
                aft.SaveLanguage(settingsKeeper, language);
            }
            else
            {
                // The UI culture is set only for a saved language and only on the current thread.
                // CultureInfo throws if LanguageCultureString is not a valid culture name.
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(language.LanguageCultureString);
            }

            // The auto-guess may return null, and in that case the name stays "".
            if (language != null)
            {
                currentLanguageName = language.LanguageName;
            }
        }

        public static LanguageManager Instance
        {
            get
            {
                return languageManager;
            }
        }

        public AbFlexTrans Aft
        {
            get
            {
                return aft;
            }
        }

        public LanguageInfo Language
        {
            get
            {
                return language;
            }
        }

        public List<LanguageInfo> GetSupportedLanguages()
        {
            List<LanguageInfo> returnList = new List<LanguageInfo>();
            // Copies the references into a new list, so callers cannot add to or remove from the
            // list inside aft.
            returnList.AddRange(aft.AllLanguages);
            return returnList;
        }

        public String CurrentLanguageName
        {
            get
            {
                return currentLanguageName;
            }
            set
            {
                currentLanguageName = value;
            }
        }

        public String GetTranslation(String key, String defaultValue)
        {
            if (language is null)
            {
                return defaultValue;
            }

            String value = language.GetEntry(key);

            // GetEntry returns "" for missing keys, so both missing and blank entries fall back to
            // the default here.
            if (String.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            return value;
        }

        public String GetTranslation(String key)
        {
            return GetTranslation(key, "");
        }
    }
}

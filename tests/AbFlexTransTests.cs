/*
 * Tests the translation library: finding language files in a folder and its lang subfolder,
 * merging core files, looking up entries with parameters and an English fallback, writing and
 * reading files, remembering a chosen language in a SettingsKeeper, the LanguageManager, and the
 * editor's type converters. Each test builds its own folder under the temp path through NewFolder
 * or NewTranslationsFolder, so no test sees another test's files. Tests that touch settings use a
 * fresh application name and remove its settings file in a finally block. WithUiCulture restores
 * the thread's UI culture even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using AbFlexTrans;
using Xunit;
using ZenviRio;
using ZenviRio.Managers;
using Translations = AbFlexTrans.AbFlexTrans;

namespace Tests
{
    public class AbFlexTransTests
    {
        private static string NewFolder()
        {
            // A GUID in the N format gives 32 hex digits with no hyphens, so each call gets a new
            // folder; creating the lang subfolder also creates its parent.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "lang"));
            return folder;
        }

        /// <summary>
        /// keysAndValues alternate key and value, so a call with ("greeting", "Hello %1!") adds one
        /// entry; an odd count throws when i + 1 runs past the end. The program name is fixed, and
        /// the method returns the in-memory object, not one read back from the file.
        /// </summary>
        private static LanguageInfo WriteLanguage(string file, string languageName, params string[] keysAndValues)
        {
            LanguageInfo language = new LanguageInfo();
            language.LanguageName = languageName;
            language.Program = "WinOpta";
            for (int i = 0; i < keysAndValues.Length; i += 2)
                language.Entries[keysAndValues[i]] = keysAndValues[i + 1];
            Translations.WriteToFile(language, file);
            return language;
        }

        private static void WithUiCulture(string name, Action action)
        {
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
                action();
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        /// <summary>
        /// en-US and de-DE in the folder, French in its lang folder, and a core file for de-DE.
        /// </summary>
        private static string NewTranslationsFolder()
        {
            string folder = NewFolder();
            WriteLanguage(Path.Combine(folder, "en-US.lang"), "English - United States [en-US]",
                "greeting", "Hello %1!", "farewell", "Goodbye", "pair", "%1 and %2");
            // German leaves farewell empty so the English fallback can be tested, and it defines
            // core.title so the core file's value can be seen to win.
            WriteLanguage(Path.Combine(folder, "de-DE.lang"), "German - Germany [de-DE]",
                "greeting", "Hallo %1!", "farewell", "", "core.title", "eigener Titel");
            // This file has a language code with no region and only one entry, and it is found
            // only through the lang subfolder.
            WriteLanguage(Path.Combine(folder, "lang", "fr.lang"), "French [fr]", "greeting", "Bonjour %1!");
            WriteLanguage(Path.Combine(folder, "AbCore.de-DE.lang"), "German - Germany [de-DE]",
                "core.title", "Kern-Titel", "core.only", "nur im Kern");
            // This is not a written LanguageInfo; every test that uses this folder constructs
            // Translations over it, so the constructor has to get past such a file.
            File.WriteAllText(Path.Combine(folder, "broken.lang"), "<LanguageInfo><data><count>0</count></data></LanguageInfo>");
            return folder;
        }

        [Fact]
        public void FindsLanguagesInTheFolderAndItsLangFolder()
        {
            Translations translations = new Translations(NewTranslationsFolder());

            LanguageInfo english = translations.GetStandardLanguage();
            LanguageInfo german = translations.GetLanguage("de", "DE", true);
            LanguageInfo french = translations.GetLanguage("fr", null, true);
            Assert.Equal("English - United States [en-US]", english.LanguageName);
            Assert.Equal("German - Germany [de-DE]", german.LanguageName);
            Assert.Equal("French [fr]", french.LanguageName);
            // The core file carries the same language name, yet German is listed only once.
            Assert.Single(translations.AllLanguages, l => l.LanguageName == "German - Germany [de-DE]");

            // English, the standard language, has no backup; the other two languages back up to
            // that same instance.
            Assert.Null(english.BackupLanguage);
            Assert.Same(english, german.BackupLanguage);
            Assert.Same(english, french.BackupLanguage);

            // With exact set, de-CH has no match. Without it, the culture alone picks de-DE, and
            // fr matches FR-CA whatever the letter case. Two nulls with exact set give the
            // standard language, and Italian has no file at all.
            Assert.Null(translations.GetLanguage("de", "CH", true));
            Assert.Same(german, translations.GetLanguage("de", "CH", false));
            Assert.Same(french, translations.GetLanguage("FR", "CA", false));
            Assert.Same(english, translations.GetLanguage(null, null, true));
            Assert.Null(translations.GetLanguage("it", null, false));

            WithUiCulture("de-DE", () =>
            {
                // The guess follows the thread's UI culture and falls back to English for Italian.
                Assert.Same(german, translations.GetBestLanguageAutoGuess());
                Assert.True(translations.HasLocalLanguage());
            });
            WithUiCulture("it-IT", () =>
            {
                Assert.Same(english, translations.GetBestLanguageAutoGuess());
                Assert.False(translations.HasLocalLanguage());
            });
            // fr-CA finds only the neutral fr file, and HasLocalLanguage still reports false.
            WithUiCulture("fr-CA", () => Assert.False(translations.HasLocalLanguage()));
        }

        [Fact]
        public void CoreFilesAddEntriesAndWinOnlyForTheirExactCulture()
        {
            Translations translations = new Translations(NewTranslationsFolder());
            LanguageInfo german = translations.GetLanguage("de", "DE", true);

            // Files whose names start with AbCore are merged into the language of their culture
            // rather than listed.
            Assert.DoesNotContain(translations.AllLanguages, l => l.FileName.StartsWith("AbCore"));
            Assert.Equal("nur im Kern", german.GetEntry("core.only"));
            // The core file's value replaces de-DE's own core.title. English has no core file and
            // gets nothing, because a missing key reads as an empty string.
            Assert.Equal("Kern-Titel", german.GetEntry("core.title"));
            Assert.Equal("", translations.GetStandardLanguage().GetEntry("core.only"));
        }

        [Fact]
        public void TranslatesWithParametersAndFallsBackToEnglish()
        {
            Translations translations = new Translations(NewTranslationsFolder());
            LanguageInfo german = translations.GetLanguage("de", "DE", true);

            // %1 is replaced only when a parameter is given; without one, the placeholder stays.
            Assert.Equal("Hallo Anna!", german.GetEntry("greeting", "Anna"));
            Assert.Equal("Hallo %1!", german.GetEntry("greeting"));
            // German's empty farewell falls through to the English backup.
            Assert.Equal("Goodbye", german.GetEntry("farewell"));
            Assert.Equal("Tom and Jerry", german.GetEntryWithParameter("pair", new[] { "Tom", "Jerry" }));
            // A list shorter than the placeholders leaves the rest untouched, here %2.
            Assert.Equal("Tom and %2", german.GetEntryWithListParameter("pair", new List<string> { "Tom" }));
            Assert.Equal("", german.GetEntry("nowhere"));

            // The copy gets a new LanguageId and keeps Program and the entries, but its dictionary
            // is separate: changing the copy leaves German unchanged.
            LanguageInfo copy = german.CopyEntriesToNewInstance();
            Assert.NotEqual(german.LanguageId, copy.LanguageId);
            Assert.Equal("WinOpta", copy.Program);
            Assert.Equal("Hallo %1!", copy.GetEntry("greeting"));
            copy.Entries["greeting"] = "changed";
            Assert.Equal("Hallo %1!", german.GetEntry("greeting"));

            // The copy has the same keys with empty values; once German is set as its backup, each
            // lookup falls through to German, parameters included.
            LanguageInfo keys = german.CopyKeysToNewInstance();
            Assert.Equal(german.Entries.Keys, keys.Entries.Keys);
            Assert.All(keys.Entries.Values, v => Assert.Equal("", v));
            keys.BackupLanguage = german;
            Assert.Equal("Hallo Anna!", keys.GetEntry("greeting", "Anna"));
        }

        [Fact]
        public void WritesAFileAndReadsItBackWithItsMetadata()
        {
            string folder = NewFolder();
            LanguageInfo language = new LanguageInfo();
            language.LanguageName = "German - Switzerland [de-CH]";
            language.Program = "WinOpta";
            language.TranslatedForProgramVersion = "2.5";
            language.Version = 4;
            language.DateOfTranslation = new DateTime(2011, 7, 1, 12, 30, 0);
            // A padded name and an empty one come back trimmed and without the empty entry.
            language.Translators = new[] { " Anna ", "", "Ben" };
            language.Entries["title"] = "Titel";
            language.FilePath = folder;
            language.FileName = "de-CH.lang";
            // The one-argument WriteToFile writes to FilePath combined with FileName.
            Assert.True(Translations.WriteToFile(language));

            LanguageInfo back = Translations.LoadFromFile(Path.Combine(folder, "de-CH.lang"));
            Assert.Equal(language.LanguageId, back.LanguageId);
            Assert.Equal("German - Switzerland [de-CH]", back.LanguageName);
            // The culture parts come from the bracketed code in the language name.
            Assert.Equal("de", back.LanguageCultureName);
            Assert.Equal("CH", back.LanguageSubcultureName);
            Assert.Equal("de-CH", back.LanguageCultureString);
            Assert.Equal("WinOpta", back.Program);
            Assert.Equal("2.5", back.TranslatedForProgramVersion);
            Assert.Equal(4, back.Version);
            Assert.Equal(language.DateOfTranslation, back.DateOfTranslation);
            Assert.Equal(new[] { "Anna", "Ben" }, back.Translators);
            Assert.Equal("Titel", back.GetEntry("title"));
            Assert.Equal("de-CH.lang", back.FileName);

            // A name without a bracketed code gives no culture.
            language.LanguageName = "Klingon";
            Assert.True(Translations.WriteToFile(language));
            Assert.Equal("", Translations.LoadFromFile(Path.Combine(folder, "de-CH.lang")).LanguageCultureName);

            string error = "";
            // This overload returns null for a missing file and fills in error instead of
            // throwing.
            Assert.Null(Translations.LoadFromFile(Path.Combine(folder, "missing.lang"), ref error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void RemembersTheChosenLanguage()
        {
            // A fresh application name keeps this test's settings file apart from any other; the
            // finally block removes it.
            string app = "Test" + Guid.NewGuid().ToString("N");
            try
            {
                Translations translations = new Translations(NewTranslationsFolder());
                SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
                // When nothing has been saved yet, and when the keeper is null, the result is
                // null.
                Assert.Null(translations.GetLanguage(keeper));
                Assert.Null(translations.GetLanguage((SettingsKeeper)null));

                // Only the culture part is checked under abcore.abflextrans.culture; a second
                // keeper with the same application name reads the choice back.
                translations.SaveLanguage(keeper, translations.GetLanguage("de", "DE", true));
                Assert.Equal("de", keeper.GetValue("abcore.abflextrans.culture", ""));
                Assert.Same(translations.GetLanguage("de", "DE", true),
                    translations.GetLanguage(new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app)));

                // de-AT has no exact file, so the saved choice no longer resolves and GetLanguage
                // returns null rather than de-DE.
                translations.SaveLanguage(keeper, "de", "AT");
                Assert.Null(translations.GetLanguage(keeper));
            }
            finally
            {
                SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_XML, app);
            }
        }

        /// <summary>
        /// The manager reads the program's own lang folder, which holds GClient's English file.
        /// </summary>
        [Fact]
        public void LanguageManagerUsesTheSavedChoiceOrSavesItsGuess()
        {
            string app = "Test" + Guid.NewGuid().ToString("N");
            try
            {
                SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
                WithUiCulture("it-IT", () =>
                {
                    // On the first call nothing is saved, so the guess for it-IT is English, which
                    // is saved as en and US while the UI culture is left alone. The second call
                    // finds the saved choice and switches the UI culture to en-US.
                    LanguageManager.InitializeLanguageManager(keeper);
                    Assert.Equal("en", keeper.GetValue("abcore.abflextrans.culture", ""));
                    Assert.Equal("US", keeper.GetValue("abcore.abflextrans.subculture", ""));
                    Assert.Equal("it-IT", Thread.CurrentThread.CurrentUICulture.Name);

                    LanguageManager.InitializeLanguageManager(keeper);
                    Assert.Equal("en-US", Thread.CurrentThread.CurrentUICulture.Name);
                });

                LanguageManager manager = LanguageManager.Instance;
                Assert.Equal("English - United States [en-US]", manager.CurrentLanguageName);
                Assert.Same(manager.Language, manager.Aft.GetStandardLanguage());
                Assert.Equal(manager.Language.GetEntry("msg.update.now"), manager.GetTranslation("msg.update.now"));
                Assert.NotEqual("", manager.GetTranslation("msg.update.now"));
                Assert.Equal("fallback", manager.GetTranslation("no.such.key", "fallback"));

                // The list equals AllLanguages but is a separate list: clearing it leaves
                // AllLanguages filled.
                List<LanguageInfo> supported = manager.GetSupportedLanguages();
                Assert.Equal(manager.Aft.AllLanguages, supported);
                supported.Clear();
                Assert.NotEmpty(manager.Aft.AllLanguages);
            }
            finally
            {
                SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_XML, app);
            }
        }

        [Fact]
        public void EditorOffersLanguagesAndProgramsAsClosedLists()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(LanguageInfo));

            // TypeDescriptor finds these converters through attributes on LanguageInfo's
            // properties; both lists are exclusive, so only listed values can be chosen.
            TypeConverter languages = properties["LanguageName"].Converter;
            Assert.Equal("AbFlexTransEditor.LanguageSelectionConverter", languages.GetType().FullName);
            Assert.True(languages.GetStandardValuesExclusive(null));
            Assert.Contains("German - Switzerland [de-CH]", languages.GetStandardValues(null).Cast<string>());

            TypeConverter programs = properties["Program"].Converter;
            Assert.Equal("AbFlexTransEditor.ProgramSelectionConverter", programs.GetType().FullName);
            Assert.True(programs.GetStandardValuesSupported(null));
            Assert.True(programs.GetStandardValuesExclusive(null));
            // The program list holds one name, the same one that WriteLanguage writes.
            Assert.Equal(new[] { "WinOpta" }, programs.GetStandardValues(null).Cast<string>());
        }
    }
}

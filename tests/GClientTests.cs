/*
 * Exercises the GClient Settings wrapper against its real per-user registry store. Each test
 * changes a value through a Settings instance, then checks it through a fresh instance, a static
 * field, or the registry itself. Settings keeps its state in static members, so a value written
 * through one instance is seen by every later one. The language test hooks the static
 * LanguageChanged event and unhooks it in finally.
 */
using System;
using System.Linq;
using Google_;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// These use GClient's own registry store, so they run one after another in this class.
    /// </summary>
    public class GClientSettingsTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        [Fact]
        public void StartOnBootIsStoredAndWritesTheAutostartValue()
        {
            // Makes sure the Run key exists so that the OpenSubKey calls below return a key rather
            // than null. Close releases the handle.
            Registry.CurrentUser.CreateSubKey(RunKey).Close();
            Settings settings = new Settings();

            settings.StartOnBoot = true;
            // A fresh instance reads true, which shows the value was stored and not only held on
            // the object.
            Assert.True(new Settings().StartOnBoot);
            // The autostart value is the executable path wrapped in double quotes.
            Assert.Equal("\"" + System.Windows.Forms.Application.ExecutablePath + "\"",
                Registry.CurrentUser.OpenSubKey(RunKey).GetValue("ObrotiaBackup"));

            settings.StartOnBoot = false;
            Assert.False(Settings.START_ON_BOOT);
            // Turning the option off deletes the Run value rather than leaving it empty.
            Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue("ObrotiaBackup"));
        }

        [Fact]
        public void ShowBalloonTipIsOnUntilItIsStored()
        {
            // Removing the stored entry first makes the default visible whatever earlier runs left
            // behind.
            Settings.SettingsKeeper.RemoveEntry("ShowBalloonTip");
            Assert.True(new Settings().ShowBalloonTip);

            new Settings().ShowBalloonTip = false;
            Assert.False(Settings.SHOW_BALLOON_TIP);
            // The registry store adds ".ext.value" to the key name and writes false as "0".
            Assert.Equal("0", Registry.CurrentUser.OpenSubKey(@"Software\Obrotia\GClient").GetValue("ShowBalloonTip.ext.value"));

            // Setting the static field directly is seen by a new instance, and it also restores
            // the default for later runs.
            Settings.SHOW_BALLOON_TIP = true;
            Assert.True(new Settings().ShowBalloonTip);
        }

        /// <summary>
        /// The shipped English file is the only language beside the program.
        /// </summary>
        [Fact]
        public void ChoosingALanguageStoresItAndTellsTheWindow()
        {
            // Single throws unless exactly one language is found.
            AbFlexTrans.LanguageInfo english = Settings.GetLanguages().Single();
            Assert.Equal("English - United States [en-US]", english.LanguageName);
            Assert.NotEqual("", Settings.Language.GetEntry("msg.update.now"));

            int changes = 0;
            EventHandler counter = (sender, e) => changes++;
            Settings.LanguageChanged += counter;
            try
            {
                // A different culture is stored first, so the checks below see what the Language
                // setter wrote and not leftovers.
                Settings.SettingsKeeper.SetEntry("abcore.abflextrans.culture", "xx");
                Settings.Language = english;
                Assert.Equal(1, changes);
                Assert.Same(english, Settings.Language);
                // The culture "en-US" is split into "en" and "US" and stored under two keys.
                Assert.Equal("en", Settings.SettingsKeeper.GetValue("abcore.abflextrans.culture", ""));
                Assert.Equal("US", Settings.SettingsKeeper.GetValue("abcore.abflextrans.subculture", ""));
            }
            finally
            {
                // Without this, the static event would keep counting in later tests.
                Settings.LanguageChanged -= counter;
            }
        }
    }
}

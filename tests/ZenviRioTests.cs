/*
 * Tests ZenviRio's SettingsKeeper on both working back ends, an XML file and a registry key.
 * Values are written through one keeper and read through a new one, which proves they reached the
 * store. Each test takes a fresh app name from NewAppName, so stores never collide. The tests also
 * pin where each store lives and how creating and removing behave whether or not the store exists.
 * Other cases cover entry replacement by key, typed reads that fall back to defaults, and an
 * unreadable XML file being treated as empty.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using ZenviRio;
using ZenviRio.Managers;

namespace Tests
{
    public class ZenviRioTests
    {
        private static string NewAppName()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name fits both file names
            // and registry key names.
            return "Test" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The same calls and the same answers for both kinds of store, and a new keeper reads back
        /// what the last one wrote.
        /// </summary>
        private static void KeepsSettings(ManagerType type)
        {
            string app = NewAppName();
            // A fixed value lets the stored date be compared exactly after the round trip.
            DateTime date = new DateTime(2011, 7, 1, 12, 30, 0);
            try
            {
                SettingsKeeper keeper = new SettingsKeeper(type, app);
                Assert.True(keeper.SetEntry("name", "Anna"));
                Assert.True(keeper.SetEntry("window.width", 640));
                Assert.True(keeper.SetEntry("window.maximized", true));
                Assert.True(keeper.SetEntry("ratio", 1.5));
                Assert.True(keeper.SetEntry("lastRun", date));
                // The three-argument form files the entry under the "audio" group, and it is read
                // back with the same group.
                Assert.True(keeper.SetEntry("volume", "audio", 7));
                Assert.True(keeper.SetEntry("gain", "audio", 0.25));
                Assert.True(keeper.SetEntry("device", "audio", "speaker"));
                Assert.True(keeper.SetEntry("installed", "audio", date));

                SettingsKeeper reread = new SettingsKeeper(type, app);
                Assert.Equal("Anna", reread.GetValue("name", "none"));
                Assert.Equal(640, reread.GetValue("window.width", 0));
                Assert.True(reread.GetValue("window.maximized", false));
                // Doubles come back as text, so the expected value uses the same ToString
                // formatting instead of a literal.
                Assert.Equal(1.5.ToString(), reread.GetEntry("ratio").Value);
                Assert.Equal(date, reread.GetEntry("lastRun").DateValue);
                Assert.Equal("7", reread.GetEntry("volume", "audio").Value);
                Assert.Equal("speaker", reread.GetEntry("device", "audio").Value);
                Assert.Equal(date, reread.GetEntry("installed", "audio").DateValue);
                // The prefix match returns both "window." entries. Keys are sorted because store
                // order is not part of the contract being tested.
                Assert.Equal(new[] { "window.maximized", "window.width" },
                    reread.GetEntriesThatStartWith("window.").Select(se => se.Key).OrderBy(k => k));
                Assert.Equal(new[] { "device", "gain", "installed", "volume" },
                    reread.GetAllEntries("audio").Select(se => se.Key).OrderBy(k => k));
                // Nine entries were written, five without a group and four in "audio". The
                // no-argument GetAllEntries counts all of them.
                Assert.Equal(9, reread.GetAllEntries().Count);

                Assert.True(reread.RemoveEntry("name"));
                // The removal is checked through a new keeper, and the next line checks that the
                // existing keeper now returns the default.
                Assert.Null(new SettingsKeeper(type, app).GetEntry("name"));
                Assert.Equal("none", reread.GetValue("name", "none"));

                Assert.True(reread.ClearAllEntries());
                Assert.Empty(new SettingsKeeper(type, app).GetAllEntries());
            }
            finally
            {
                // Removing the store in finally means a failed assertion leaves no file or key
                // behind.
                SettingsKeeper.RemoveSettingsFile(type, app);
            }
        }

        [Fact]
        public void XmlKeeperKeepsSettingsInTheAppsFile()
        {
            KeepsSettings(ManagerType.MANAGER_TYPE_XML);
        }

        [Fact]
        public void RegistryKeeperKeepsSettingsUnderTheAppsKey()
        {
            KeepsSettings(ManagerType.MANAGER_TYPE_REGISTRY);
        }

        [Fact]
        public void XmlStoreLivesInLocalAppData()
        {
            string app = NewAppName();
            SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
            keeper.SetEntry("key", "value");

            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Obrotia", app);
            string file = Path.Combine(folder, app + ".settings.xml");
            Assert.True(File.Exists(file));
            // Separators are turned into '/' and both sides normalised, so the paths compare
            // equal. Passing false gives the file, and true gives its folder with a trailing
            // separator.
            Assert.Equal(Path.GetFullPath(file), Path.GetFullPath(keeper.GetSettingLocation(false).Replace('\\', '/')));
            Assert.Equal(Path.GetFullPath(folder + "/"), Path.GetFullPath(keeper.GetSettingLocation(true).Replace('\\', '/')));

            // Passing false keeps the existing file, while true deletes it. RemoveSettingsFile
            // still succeeds afterwards.
            Assert.True(SettingsKeeper.CreateNewSettingsFile(ManagerType.MANAGER_TYPE_XML, app, false));
            Assert.True(File.Exists(file));
            Assert.True(SettingsKeeper.CreateNewSettingsFile(ManagerType.MANAGER_TYPE_XML, app, true));
            Assert.False(File.Exists(file));
            Assert.True(SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_XML, app));
        }

        [Fact]
        public void RegistryStoreIsCreatedAndRemovedWhetherOrNotTheKeyExists()
        {
            string app = NewAppName();
            string key = @"Software\Obrotia\" + app;

            // Creating with true succeeds even though the key does not exist yet.
            Assert.True(SettingsKeeper.CreateNewSettingsFile(ManagerType.MANAGER_TYPE_REGISTRY, app, true));
            Assert.NotNull(Registry.CurrentUser.OpenSubKey(key));

            SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_REGISTRY, app);
            keeper.SetEntry("key", "value");
            Assert.Equal("value", Registry.CurrentUser.OpenSubKey(key).GetValue("key.ext.value"));
            // The registry location is the key path relative to CurrentUser.
            Assert.Equal(key, keeper.GetSettingLocation(true));

            // Creating again with true over an existing key leaves it with no entries.
            Assert.True(SettingsKeeper.CreateNewSettingsFile(ManagerType.MANAGER_TYPE_REGISTRY, app, true));
            Assert.Empty(new SettingsKeeper(ManagerType.MANAGER_TYPE_REGISTRY, app).GetAllEntries());

            Assert.True(SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_REGISTRY, app));
            Assert.Null(Registry.CurrentUser.OpenSubKey(key));
            // Removing a key that is already gone still returns true.
            Assert.True(SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_REGISTRY, app));
        }

        [Fact]
        public void AccessAndIniStoresAreNotImplemented()
        {
            // The MSACCESS type fails in the constructor and the INI type fails in
            // CreateNewSettingsFile.
            Assert.Throws<NotImplementedException>(() => new SettingsKeeper(ManagerType.MANAGER_TYPE_MSACCESS, NewAppName()));
            Assert.Throws<NotImplementedException>(() => SettingsKeeper.CreateNewSettingsFile(ManagerType.MANAGER_TYPE_INI, NewAppName(), true));
        }

        [Fact]
        public void EntriesAreReplacedByKeyAndReadByTheirRules()
        {
            string app = NewAppName();
            try
            {
                SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
                keeper.SetEntry("size", "small", "10");
                // The same key with a different second argument replaces the first entry, so the
                // old pair is no longer found.
                keeper.SetEntry("size", "big", "20");
                Assert.Single(keeper.GetAllEntries());
                Assert.Null(keeper.GetEntry("size", "small"));
                Assert.Equal("20", keeper.GetEntry("size", "big").Value);

                keeper.SetEntry("count", "many");
                // "many" does not read as an int, so the default 3 comes back.
                Assert.Equal(3, keeper.GetValue("count", 3));
                keeper.SetEntry("flag", "true");
                // The stored text "true" reads back as false, while an unset key returns its
                // default true.
                Assert.False(keeper.GetValue("flag", true));
                Assert.True(keeper.GetValue("unset", true));

                // Removing an entry that does not exist returns false.
                Assert.False(keeper.RemoveEntry(new SettingEntry("missing", null)));
            }
            finally
            {
                SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_XML, app);
            }
        }

        [Fact]
        public void UnreadableXmlFileStartsEmptyAndIsRewritten()
        {
            string app = NewAppName();
            SettingsKeeper first = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
            // The location is converted to '/' form so the file can be overwritten with text that
            // is not XML.
            string file = first.GetSettingLocation(false).Replace('\\', '/');
            File.WriteAllText(file, "not xml");

            // A keeper opened on the corrupt file starts empty, and its next write replaces the
            // file with readable content.
            SettingsKeeper keeper = new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app);
            Assert.Empty(keeper.GetAllEntries());
            keeper.SetEntry("key", "value");
            Assert.Equal("value", new SettingsKeeper(ManagerType.MANAGER_TYPE_XML, app).GetValue("key", ""));
            SettingsKeeper.RemoveSettingsFile(ManagerType.MANAGER_TYPE_XML, app);
        }
    }
}

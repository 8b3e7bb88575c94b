/*
 * Keeps all settings of one application in an in-memory list, which is loaded once from an XML
 * file under the local application data folder and written back in full after every change. Init
 * fixes the folder from the application name, creates it, and loads the file if it exists.
 * SetEntry and RemoveEntry replace list items by SettingEntry equality, which compares keys only,
 * and then call Save. Reads never touch the file, so changes made to it after Init are not seen.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

using AlbeLix.Serialization;

using log4net;

namespace ZenviRio.Managers.Impl
{
    internal class XmlManager : IManager
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private string applicationName;
        private string appDataFolder;

        /// <summary>
        /// Every getter answers from this list, and Save serialises it whole.
        /// </summary>
        private List<SettingEntry> entries = new List<SettingEntry>();


        public bool Init(string appName, SettingsKeeper instance)
        {
            applicationName = appName;
            appDataFolder = GetAppDataFolder();

            InitFolderIfNecessary();

            // Init returns Load's result, which is false only when an existing file cannot be read
            // back; the list then stays as it was.
            return Load();
        }

        public bool RemoveSettingsFile(string appName)
        {
            // A fresh instance from the static SettingsKeeper calls has no name yet, so the paths
            // are derived here; after Init the argument is ignored.
            if(applicationName == null)
            {
                applicationName = appName;
                appDataFolder = GetAppDataFolder();
            }

            String sFile = GetFileName();
            try
            {
                if(File.Exists(sFile)) { File.Delete(sFile); }
                // Success means the file is gone, so a file that never existed also yields true.
                return !File.Exists(sFile);
            }
            catch(Exception e)
            {
                logger.Warn("Unable to remove settings file '" + sFile + "': " + e, e);
            }

            return false;
        }

        public bool CreateNewSettingsFile(string appName, bool overwriteExistingFile)
        {
            // Without overwrite nothing is created; the file first appears on the first Save. With
            // it, loaded entries are dropped too, so the next Save does not write them back.
            if(overwriteExistingFile) { entries = new List<SettingEntry>(); }
            return overwriteExistingFile ? RemoveSettingsFile(appName) : true;
        }

        public SettingEntry GetEntry(string key, string category)
        {
            // A null key finds nothing. A null category matches entries in any category, and the
            // first key match in list order wins.
            if(key == null) { return null; }

            foreach(SettingEntry se in entries)
            {
                if(se.Key != null)
                {
                    if(category == null)
                    {
                        if(se.Key.Equals(key)) { return se; }
                    }
                    else
                    {
                        if(se.Category != null && se.Category.Equals(category) && se.Key.Equals(key))
                        {
                            return se;
                        }
                    }
                }
            }

            return null;
        }

        public List<SettingEntry> GetEntriesThatStartWith(string pattern, string category)
        {
            List<SettingEntry> result = new List<SettingEntry>();

            foreach(SettingEntry se in entries)
            {
                if(se.Key != null)
                {
                    if(category == null)
                    {
                        // A null pattern selects every entry, filtered only by category.
                        if(pattern == null || se.Key.StartsWith(pattern))
                        {
                            result.Add(se);
                        }
                    }
                    else
                    {
                        if(se.Category != null && se.Category.Equals(category))
                        {
                            if(pattern == null || se.Key.StartsWith(pattern))
                            {
                                result.Add(se);
                            }
                        }
                    }
                }
            }

            return result;
        }

        public List<SettingEntry> GetAllEntries(string category)
        {
            List<SettingEntry> result = new List<SettingEntry>();

            foreach(SettingEntry se in entries)
            {
                // The returned list is new, but its items are the stored objects, so changing one
                // changes the in-memory settings without saving them.
                if(category == null || (se.Category != null && se.Category.Equals(category)))
                {
                    result.Add(se);
                }
            }

            return result;
        }

        public bool SetEntry(SettingEntry se)
        {
            // Equality is by key only, so an entry with the same key is dropped even if its
            // category differs. The removal saves once and the add saves again, so each call
            // writes the file twice, and only the second write decides the result.
            RemoveEntry(se);
            entries.Add(se);

            return Save();
        }

        public bool RemoveEntry(SettingEntry se)
        {
            bool retval = false;

            List<SettingEntry> newList = new List<SettingEntry>();

            // The list is rebuilt rather than changed in place, and every item equal to se is
            // dropped, so duplicates of a key go too.
            foreach(SettingEntry se2 in entries)
            {
                if(se2.Equals(se) == false)
                {
                    newList.Add(se2);
                }

                if(se2.Equals(se))
                {
                    retval = true;
                }
            }

            entries = newList;

            // False when no entry matched, even if the save succeeded; Save runs either way.
            return Save() && retval;
        }

        public string GetSettingsFileLocation(bool pathOnly)
        {
            return pathOnly ? GetFolderName() : GetFileName();
        }


        #region Private methods

        private bool Load()
        {
            string sFile = GetFileName();

            if(File.Exists(sFile))
            {
                try
                {
                    // Read back by the list's runtime type, so the file must hold a serialised
                    // List<SettingEntry>.
                    entries = (List<SettingEntry>)SerializationHelper.Deserialize(entries.GetType(), sFile);
                }
                catch(Exception e)
                {
                    logger.Error("Error when reading setting values for " + applicationName + ": " + e, e);
                    return false;
                }
            }

            return true;
        }        

        private bool Save()
        {
            Exception ex = null;

            // Only an exception triggers a retry. There are up to four attempts one second apart,
            // so a lasting failure blocks the caller for about four seconds; a false return from
            // Serialize is passed on at once.
            for(int i = 0; i < 4; i++)
            {
                try
                {
                    return SerializationHelper.Serialize(entries, GetFileName());
                }
                catch(Exception e)
                {
                    ex = e;
                    System.Threading.Thread.Sleep(1000);
                }
            }

            logger.Error("Error when saving setting values: " + ex, ex);
            return false;
        }

        private static string GetAppDataFolder()
        {
            String result = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if(String.IsNullOrEmpty(result))
            {
                // There is no fallback location, so without this folder Init, and with it the
                // SettingsKeeper constructor, throws.
                throw new Exception("Cannot find settings folder.");
            }

            // Adds a separator for the concatenations in GetFolderName; a path ending in "Local"
            // becomes "Local\".
            if(!result.EndsWith("\\")) { result += "\\"; }
            return result;
        }

        string GetFileName()
        {
            // For application "Demo" this is Demo.settings.xml inside the folder from
            // GetFolderName, which ends in "\Demo\".
            return GetFolderName() + applicationName + ".settings.xml";
        }

        string GetFolderName()
        {
            return appDataFolder + @"Obrotia\" + applicationName + @"\";
        }

        /// <summary>
        /// Creates &lt;LocalAppData&gt;\Obrotia\&lt;appName&gt;. CreateDirectory would also create
        /// missing parents, so the two steps only mirror the path layout.
        /// </summary>
        bool InitFolderIfNecessary()
        {
            string folder = appDataFolder;
            folder += @"Obrotia";

            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            folder += "\\" + applicationName;

            if(!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return true;
        }


        #endregion
    }
}

/*
 * Stores settings as string values under a per-application subkey of the current user's registry
 * hive, and keeps nothing cached in memory. Each SettingEntry is spread over up to three values,
 * each named by the entry's key plus a suffix for text, date or category. GetAllEntries rebuilds
 * entries by grouping value names on the stripped key, and GetEntry and GetEntriesThatStartWith
 * filter that result. The entry methods read keyname, which only Init or the two file-level
 * methods set; those fall back to the passed name when Init has not run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Win32;

using log4net;

namespace ZenviRio.Managers.Impl
{
    internal class RegistryManager : IManager
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Suffixes appended to an entry key to form its value names: for key "width" the text goes
        /// to "width.ext.value", the date to "width.ext.dateValue" and the category to
        /// "width.ext.category".
        /// </summary>
        private const string DATE_VALUE_EXTENSION = ".ext.dateValue";
        private const string TEXT_VALUE_EXTENSION = ".ext.value";
        private const string CATEGORY_EXTENSION = ".ext.category";

        private string applicationName;

        /// <summary>
        /// Subkey path below the current-user hive, null until Init, RemoveSettingsFile or
        /// CreateNewSettingsFile sets it; every entry method opens this path again on each call.
        /// </summary>
        private string keyname;


        /// <summary>
        /// Opens and creates HKCU\Software\Obrotia\&lt;appName&gt;. It always returns true; a
        /// failure to create the key throws instead.
        /// </summary>
        public bool Init(string appName, SettingsKeeper instance)
        {
            applicationName = appName;
            keyname = "Software\\Obrotia\\" + applicationName;

            // CreateSubKey runs only when the read-only open returns null, so an existing key and
            // its values are left as they are.
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname);
            if(rkey == null)
            {
                rkey = Registry.CurrentUser.CreateSubKey(keyname);
            }
            rkey.Close();

            return true;
        }

        public bool RemoveSettingsFile(string appName)
        {
            // Set only when Init never ran, as on a fresh instance from the static SettingsKeeper
            // calls; on an initialised instance the appName argument is ignored.
            if(keyname == null) { keyname = "Software\\Obrotia\\" + appName; }

            // A missing key is not an error, so removing twice also returns true.
            Registry.CurrentUser.DeleteSubKeyTree(keyname, false);
            return true;
        }

        public bool CreateNewSettingsFile(string appName, bool overwriteExistingFile)
        {
            if(keyname == null) { keyname = "Software\\Obrotia\\" + appName; }

            if(overwriteExistingFile)
            {
                // Deleting the whole subtree first means the key below is recreated empty,
                // dropping every stored entry.
                RemoveSettingsFile(appName);
            }

            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname);
            if(rkey == null)
            {
                rkey = Registry.CurrentUser.CreateSubKey(keyname);
            }
            rkey.Close();

            return true;
        }

        public string GetSettingsFileLocation(bool pathOnly)
        {
            // pathOnly makes no difference here: the result is the subkey path relative to the
            // current-user hive, not a file path, and null before any call sets it.
            return keyname;
        }

        public bool RemoveEntry(SettingEntry se)
        {
            try
            {
                // A null entry counts as removed.
                if(se == null) { return true; }

                // Opened writable because DeleteValue needs write access; a missing subkey means
                // nothing to delete and still returns true.
                RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname, true);
                if(rkey != null)
                {
                    // throwOnMissingValue is false, so an entry that had only some of its three
                    // values is removed without error.
                    rkey.DeleteValue(se.Key + TEXT_VALUE_EXTENSION, false);
                    rkey.DeleteValue(se.Key + DATE_VALUE_EXTENSION, false);
                    rkey.DeleteValue(se.Key + CATEGORY_EXTENSION, false);
                    rkey.Close();
                }

                return true;

            }
            catch(Exception e)
            {
                logger.Error("Error when removing entry from registry: " + e, e);                
            }

            // Reached only after an exception has been logged.
            return false;
        }

        public bool SetEntry(SettingEntry se)
        {
            try
            {
                if(se == null) { return true; }

                // Clearing first matters: if the old entry had a date or category and the new one
                // has none, the stale values would survive and be read back into the entry. The
                // result of the removal is ignored.
                RemoveEntry(se);

                RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname, true);
                if(rkey == null)
                {
                    rkey = Registry.CurrentUser.CreateSubKey(keyname);
                }

                if(rkey != null)
                {
                    // A null Value, a missing date, or a null or empty category writes no value,
                    // so each reads back as null; an entry with none of them leaves nothing in the
                    // registry.
                    if(se.Value != null)
                    {
                        rkey.SetValue(se.Key + TEXT_VALUE_EXTENSION, se.Value);
                    }

                    if(se.DateValue.HasValue)
                    {
                        // The sortable format reads back with DateTime.Parse under any culture.
                        rkey.SetValue(se.Key + DATE_VALUE_EXTENSION, se.DateValue.Value.ToString("s"));
                    }

                    if(se.Category != null && se.Category.Length > 0)
                    {
                        rkey.SetValue(se.Key + CATEGORY_EXTENSION, se.Category);
                    }

                    rkey.Close();
                }

                return true;

            }
            catch(Exception e)
            {
                logger.Error("Error when setting entry in registry: " + e, e);
            }

            return false;
        }

        public SettingEntry GetEntry(string key, string category)
        {
            // Each lookup re-reads the whole subkey and then scans the result; the key comparison
            // is exact and case-sensitive, and a null category means any category.
            List<SettingEntry> result = GetAllEntries(category);

            foreach(SettingEntry se in result)
            {
                if(se.Key.Equals(key))
                {
                    return se;
                }
            }

            return null;
        }

        public List<SettingEntry> GetEntriesThatStartWith(string pattern, string category)
        {
            List<SettingEntry> result = new List<SettingEntry>();

            List<SettingEntry> allEntries = GetAllEntries(category);

            foreach(SettingEntry se in allEntries)
            {
                if(se.Key.StartsWith(pattern))
                {
                    result.Add(se);
                }
            }

            return result;
        }

        public List<SettingEntry> GetAllEntries(string category)
        {
            List<SettingEntry> result = new List<SettingEntry>();
            // Groups value names by their stripped key, so the up to three values of one key fill
            // a single SettingEntry.
            Dictionary<string, SettingEntry> dict = new Dictionary<string, SettingEntry>();

            // using accepts a null key, so a missing subkey yields an empty list instead of an
            // exception.
            using(RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname))
            if(rkey != null)
            {
                String[] allValues = rkey.GetValueNames();

                foreach(String s in allValues)
                {
                    if(IsSettingEntry(s))
                    {
                        // "width.ext.category" gives key "width"; the first of its values creates
                        // the entry, and later ones only add fields to it.
                        String key = ExtractKey(s);

                        if(dict.ContainsKey(key) == false)
                        {
                            SettingEntry se = new SettingEntry();
                            se.Key = key;
                            dict.Add(key, se);
                        }

                        SettingEntry se2 = dict[key];

                        if(s.EndsWith(TEXT_VALUE_EXTENSION))
                        {
                            se2.Value = (string)rkey.GetValue(s);
                        }

                        if(s.EndsWith(CATEGORY_EXTENSION))
                        {
                            se2.Category = (string)rkey.GetValue(s);
                        }

                        try
                        {
                            // A date that DateTime.Parse rejects is only logged as a warning; the
                            // entry keeps its text and category with DateValue left null.
                            if(s.EndsWith(DATE_VALUE_EXTENSION))
                            {
                                se2.DateValue = DateTime.Parse((string)rkey.GetValue(s));
                            }
                        }
                        catch(Exception e)
                        {
                            logger.Warn("Error when parsind date value: " + e, e);
                        }
                    }
                }

            }

            // Dictionary.Values has no defined order, so callers get entries in no particular
            // order.
            result.AddRange(dict.Values);

            // A null or empty category means no filter; otherwise entries without a stored
            // category are dropped, and the match is exact.
            if(category != null && category.Length > 0)
            {
                List<SettingEntry> resultFiltered = new List<SettingEntry>();

                foreach(SettingEntry se in result)
                {
                    if(se.Category != null && se.Category.Equals(category))
                    {
                        resultFiltered.Add(se);
                    }
                }

                result = resultFiltered;
            }

            return result;
        }

        /// <summary>
        /// Value names without one of the three suffixes are not treated as entries and are
        /// skipped.
        /// </summary>
        private static bool IsSettingEntry(String s)
        {
            if(s == null) { return false; }

            return s.EndsWith(TEXT_VALUE_EXTENSION) ||
                   s.EndsWith(DATE_VALUE_EXTENSION) ||
                   s.EndsWith(CATEGORY_EXTENSION);
        }

        /// <summary>
        /// Strips whichever suffix matches. The final empty string is never reached from
        /// GetAllEntries, which calls IsSettingEntry first.
        /// </summary>
        private static String ExtractKey(String s)
        {
            if(s == null) { return s; }

            if(s.EndsWith(TEXT_VALUE_EXTENSION))
            {
                return s.Substring(0, s.Length - TEXT_VALUE_EXTENSION.Length);
            }

            if(s.EndsWith(DATE_VALUE_EXTENSION))
            {
                return s.Substring(0, s.Length - DATE_VALUE_EXTENSION.Length);
            }

            if(s.EndsWith(CATEGORY_EXTENSION))
            {
                return s.Substring(0, s.Length - CATEGORY_EXTENSION.Length);
            }

            return "";
        }
    }
}

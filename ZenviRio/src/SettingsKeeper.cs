/*
 * Public entry point that wraps one storage backend, chosen by ManagerType at construction, and
 * turns typed values into SettingEntry objects. Each call that reaches the backend runs under one
 * private lock, so calls on a shared instance are serialised. Numbers and booleans are stored as
 * text and parsed back by the GetValue overloads. The static file methods work on a separate,
 * uninitialised backend rather than on this instance.
 */
using System;
using System.Collections.Generic;

using ZenviRio.Managers;

namespace ZenviRio
{
    public class SettingsKeeper
    {
        public const String COMPANY_NAME = "Obrotia";

        
        private string _appName = COMPANY_NAME;

        public string AppName
        {
            get { return _appName; }
        }

        private readonly Object _syncLock = new Object();
        private readonly IManager _manager;

        public SettingsKeeper(ManagerType type, String appName)
        {
            lock(_syncLock)
            {
                _manager = ManagerFactory.CreateManager(type, appName);

                _appName = appName;
                // Init's result is ignored: for the XML store, a file that fails to load gives an
                // instance that starts empty instead of a constructor failure.
                _manager.Init(_appName, this);
            }
        }
        
        public string GetSettingLocation(bool pathOnly)
        {
            lock(_syncLock)
            {
                return _manager.GetSettingsFileLocation(pathOnly);
            }
        }

        public bool SetEntry(String key, String value)
        {
            return SetEntry(key, null, value);
        }

        public bool SetEntry(String key, int value)
        {
            return SetEntry(key, value.ToString());
        }

        public bool SetEntry(String key, bool value)
        {
            // Stored as "1" or "0"; the bool GetValue reads only "1" as true.
            return SetEntry(key, value ? "1" : "0");
        }

        public bool SetEntry(String key, double value)
        {
            // Formatted with the current culture, so 1.5 may be stored as "1,5"; no GetValue
            // overload reads a double back.
            return SetEntry(key, value.ToString());
        }

        public bool SetEntry(String key, DateTime value)
        {
            return SetEntry(key, null, value);
        }


        public bool SetEntry(String key, String category, int value)
        {
            return SetEntry(key, category, value.ToString());
        }

        public bool SetEntry(String key, String category, double value)
        {
            return SetEntry(key, category, value.ToString());
        }


        public bool ClearAllEntries()
        {
            bool result = true;

            // GetAllEntries returns a new list, so removing entries while looping over it does not
            // disturb the loop.
            List<SettingEntry> allEntries = GetAllEntries();

            foreach(SettingEntry se in allEntries)
            {
                result = result && RemoveEntry(se);
            }

            return result;
        }

        public static bool RemoveSettingsFile(ManagerType type, String appName)
        {
            // The throwaway backend never gets Init, so it derives its paths from appName.
            return ManagerFactory.CreateManager(type, appName).RemoveSettingsFile(appName);
        }

        public static bool CreateNewSettingsFile(ManagerType type, String appName, bool overwriteExistingFile)
        {
            return ManagerFactory.CreateManager(type, appName).CreateNewSettingsFile(appName, overwriteExistingFile);
        }

        public SettingEntry GetEntry(String key)
        {
            // With no category, the key matches in any category in both stores.
            return GetEntry(key, null);
        }

        public List<SettingEntry> GetEntriesThatStartWith(string pattern)
        {
            return GetEntriesThatStartWith(pattern, null);
        }

        public List<SettingEntry> GetAllEntries()
        {
            return GetAllEntries(null);
        }

        //WITH CATEGORY
        public SettingEntry GetEntry(String key, String category)
        {
            lock(_syncLock)
            {
                return _manager.GetEntry(key, category);
            }
        }

        public List<SettingEntry> GetEntriesThatStartWith(String pattern, string category)
        {
            lock(_syncLock)
            {
                return _manager.GetEntriesThatStartWith(pattern, category);
            }
        }

        public List<SettingEntry> GetAllEntries(string category)
        {
            lock(_syncLock)
            {
                return _manager.GetAllEntries(category);
            }
        }


        public bool SetEntry(String key, String category, DateTime value)
        {
            SettingEntry se = new SettingEntry(key, category, null, value);
            return SetEntry(se);
        }

        public bool SetEntry(String key, String category, string value)
        {
            SettingEntry se = new SettingEntry(key, category, value, null);
            return SetEntry(se);
        }

        public bool SetEntry(SettingEntry se)
        {
            lock(_syncLock)
            {
                return _manager.SetEntry(se);
            }
        }

        public bool RemoveEntry(string key)
        {
            lock(_syncLock)
            {
                // GetEntry takes the same lock again, which C#'s re-entrant lock allows on the
                // same thread. For a missing key null is passed on: the registry store returns
                // true for it and the XML store false.
                return _manager.RemoveEntry(GetEntry(key));

            }
        }

        public bool RemoveEntry(SettingEntry se)
        {
            lock(_syncLock)
            {
                return _manager.RemoveEntry(se);
            }
        }

        public int GetValue(String key, int defaultValue)
        {
            SettingEntry se = GetEntry(key);
            if(se != null)
            {
                Int32 i;
                // A missing entry, a null Value or non-integer text all give defaultValue: "abc"
                // yields the default, "42" yields 42.
                if(Int32.TryParse(se.Value, out i)) { return i; }
            }
            return defaultValue;
        }

        public bool GetValue(String key, bool defaultValue)
        {
            SettingEntry se = GetEntry(key);
            if(se != null)
            {
                // Once the entry exists, the default is not used: any text but "1", null included,
                // gives false.
                return se.Value == "1";
            }
            return defaultValue;
        }

        public string GetValue(String key, string defaultValue)
        {
            SettingEntry se = GetEntry(key);
            if(se != null)
            {
                // A found entry with only a date returns null here rather than the default.
                return se.Value;
            }
            return defaultValue;
        }
    }
}

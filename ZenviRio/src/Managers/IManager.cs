/*
 * Declares the storage contract that SettingsKeeper hands its work to: setting up for an
 * application name, removing or recreating the whole store, and reading, writing and deleting
 * SettingEntry objects, optionally filtered by category.
 */
namespace ZenviRio.Managers
{
    internal interface IManager
    {
        bool Init(string appName, SettingsKeeper instance);

        bool RemoveSettingsFile(string appName);

        bool CreateNewSettingsFile(string appName, bool overwriteExistingFile);

        SettingEntry GetEntry(string key, string category);

        System.Collections.Generic.List<SettingEntry> GetEntriesThatStartWith(string pattern, string category);

        System.Collections.Generic.List<SettingEntry> GetAllEntries(string category);

        bool SetEntry(SettingEntry se);

        bool RemoveEntry(SettingEntry se);        

        string GetSettingsFileLocation(bool pathOnly);     
    }
}

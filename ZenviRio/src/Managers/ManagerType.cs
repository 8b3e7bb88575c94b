namespace ZenviRio.Managers
{
    public enum ManagerType
    {
        MANAGER_TYPE_XML,           //Stores all settings in a XML file in %localappdata%\
        MANAGER_TYPE_REGISTRY,      //Stores all settings in the Registry in /Software/Obrotia/...            
        /// <summary>
        /// CreateManager throws NotImplementedException for this value and for MANAGER_TYPE_INI.
        /// </summary>
        MANAGER_TYPE_MSACCESS,      //Not implemented
        MANAGER_TYPE_INI            //Not implemented
    };
}

/*
 * Maps a ManagerType to a new, uninitialised storage backend, either the XML file store or the
 * registry store; the other members reach the default branch and throw NotImplementedException.
 */
using System;

namespace ZenviRio.Managers
{
    internal class ManagerFactory
    {
        public static IManager CreateManager(ManagerType type, string appName)
        {
            switch(type)
            {
                case ManagerType.MANAGER_TYPE_XML:
                    return new Impl.XmlManager();
                case ManagerType.MANAGER_TYPE_REGISTRY:
                    return new Impl.RegistryManager();
                default:
                    throw new NotImplementedException("Not implemented yet. - Please select another storage mechanism.");
            }
        }
    }
}

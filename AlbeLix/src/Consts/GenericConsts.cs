/*
 * Two URL constants, named as targets for an online check.
 */
namespace AlbeLix.Consts
{
    class GenericConsts
    {
        public const string ONLINE_CHECK1 = "http://www.vendorsite.example";
        public const string ONLINE_CHECK2 = "http://www.vendorsite-net.example";
    }
}

/*
 * License tiers as numbered values; Request takes 1001, after INTERNAL.
 */
namespace AlbeLix.Enums
{
    public enum LicenseTypeEnum
    {
        FREE = 100,
        TEST = 200,
        LITE = 300,
        FULL = 400,
        PLATINUM = 500,
        INTERNAL = 1000,
        Request
    }
}

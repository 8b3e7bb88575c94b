/*
 * Defines the setting keys under which the chosen culture and subculture are stored.
 */
using System;

namespace AbFlexTrans.Consts
{
    class Constants
    {
        public const String SETTINGS_ABFLEXTRANS_CULTUREKEY = "abcore.abflextrans.culture";
        public const String SETTINGS_ABFLEXTRANS_SUBCULTUREKEY = "abcore.abflextrans.subculture";
    }
}

/*
 * Defines reserved entry keys for translation metadata: five translator slots plus the language's
 * id, name, culture, subculture, version, date, program and program version.
 */
using System;

namespace AbFlexTrans
{
    class LanguageInfoKeyConstants
    {
        // Info: these are constans for other variables
        public const String KEY_TRANSLATOR1 = "AbFlexTrans.SpecialInfo.Translator1";
        public const String KEY_TRANSLATOR2 = "AbFlexTrans.SpecialInfo.Translator2";
        public const String KEY_TRANSLATOR3 = "AbFlexTrans.SpecialInfo.Translator3";
        public const String KEY_TRANSLATOR4 = "AbFlexTrans.SpecialInfo.Translator4";
        public const String KEY_TRANSLATOR5 = "AbFlexTrans.SpecialInfo.Translator5";

        /// <summary>
        /// Every key here shares the "AbFlexTrans.SpecialInfo." prefix used by the translator keys
        /// above.
        /// </summary>
        public const String KEY_LANGUAGE_ID = "AbFlexTrans.SpecialInfo.Language.ID";
        public const String KEY_LANGUAGE_NAME = "AbFlexTrans.SpecialInfo.Language.Name";
        public const String KEY_LANGUAGE_CULTURE_NAME = "AbFlexTrans.SpecialInfo.Language.Culture.Name";
        public const String KEY_LANGUAGE_SUBCULTURE_NAME = "AbFlexTrans.SpecialInfo.Language.Subculture.Name";
        public const String KEY_LANGUAGE_VERSION = "AbFlexTrans.SpecialInfo.Language.Version";
        public const String KEY_LANGUAGE_DATE = "AbFlexTrans.SpecialInfo.Language.Date";
        public const String KEY_LANGUAGE_PROGRAM = "AbFlexTrans.SpecialInfo.Language.Program";
        public const String KEY_LANGUAGE_PROGRAM_VERSION = "AbFlexTrans.SpecialInfo.Language.Program.Version";
    }
}

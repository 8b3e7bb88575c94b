/*
 * Holds one language choice as three linked values: a culture code, a region code and a display
 * string of the form "Name - Region [code]". ExtractCulture and ExtractSubCulture parse display
 * strings or bare names into the two codes. GetLanguageFor maps a code pair back to a display
 * string by scanning the fixed list in order. The constructors and
 * SetLanguageFromCurrentUserSetting fill all three fields together, while the property setters
 * change one field at a time.
 */
using System;
using System.Linq;
using System.Threading;

namespace AlbeLix.Language
{
    public class LanguageSelection
    {
        public const string LANGUAGE_DEFAULT = "English - United States [en-US]";
        public const string CULTURE_DEFAULT = "en";
        public const string SUBCULTURE_DEFAULT = "US";

        /// <summary>
        /// GetLanguageFor depends on the order of this list: without a region match it takes the
        /// first entry of the culture, so "de" alone gives "German [de]", while "zh" gives "Chinese
        /// - Hong Kong SAR [zh-HK]", the first zh entry.
        /// </summary>
        private string[] possibleLanguages = { "Afrikaans [af]", "Afrikaans - South Africa [af-ZA]", "Albanian [sq]", "Albanian - Albania [sq-AL]", "Arabic [ar]", "Arabic - Algeria [ar-DZ]", "Arabic - Bahrain [ar-BH]", "Arabic - Egypt [ar-EG]", "Arabic - Iraq [ar-IQ]", "Arabic - Jordan [ar-JO]", "Arabic - Kuwait [ar-KW]", "Arabic - Lebanon [ar-LB]", "Arabic - Libya [ar-LY]", "Arabic - Morocco [ar-MA]", "Arabic - Oman [ar-OM]", "Arabic - Qatar [ar-QA]", "Arabic - Saudi Arabia [ar-SA]", "Arabic - Syria [ar-SY]", "Arabic - Tunisia [ar-TN]", "Arabic - United Arab Emirates [ar-AE]", "Arabic - Yemen [ar-YE]", "Armenian [hy]", "Armenian - Armenia [hy-AM]", "Azeri [az]", "Azeri (Cyrillic) - Azerbaijan [az-AZ-Cyrl]", "Azeri (Latin) - Azerbaijan [az-AZ-Latn]", "Basque [eu]", "Basque - Basque [eu-ES]", "Belarusian [be]", "Belarusian - Belarus [be-BY]", "Bulgarian [bg]", "Bulgarian - Bulgaria [bg-BG]", "Catalan [ca]", "Catalan - Catalan [ca-ES]", "Chinese - Hong Kong SAR [zh-HK]", "Chinese - Macao SAR [zh-MO]", "Chinese - China [zh-CN]", "Chinese (Simplified) [zh-CHS]", "Chinese - Singapore [zh-SG]", "Chinese - Taiwan [zh-TW]", "Chinese (Traditional) [zh-CHT]", "Croatian [hr]", "Croatian - Croatia [hr-HR]", "Czech [cs]", "Czech - Czech Republic [cs-CZ]", "Danish [da]", "Danish - Denmark [da-DK]", "Dhivehi [div]", "Dhivehi - Maldives [div-MV]", "Dutch [nl]", "Dutch - Belgium [nl-BE]", "Dutch - The Netherlands [nl-NL]", "English [en]", "English - Australia [en-AU]", "English - Belize [en-BZ]", "English - Canada [en-CA]", "English - Caribbean [en-CB]", "English - Ireland [en-IE]", "English - Jamaica [en-JM]", "English - New Zealand [en-NZ]", "English - Philippines [en-PH]", "English - South Africa [en-ZA]", "English - Trinidad and Tobago [en-TT]", "English - United Kingdom [en-GB]", "English - United States [en-US]", "English - Zimbabwe [en-ZW]", "Estonian [et]", "Estonian - Estonia [et-EE]", "Faroese [fo]", "Faroese - Faroe Islands [fo-FO]", "Farsi [fa]", "Farsi - Iran [fa-IR]", "Finnish [fi]", "Finnish - Finland [fi-FI]", "French [fr]", "French - Belgium [fr-BE]", "French - Canada [fr-CA]", "French - France [fr-FR]", "French - Luxembourg [fr-LU]", "French - Monaco [fr-MC]", "French - Switzerland [fr-CH]", "Galician [gl]", "Galician - Galician [gl-ES]", "Georgian [ka]", "Georgian - Georgia [ka-GE]", "German [de]", "German - Austria [de-AT]", "German - Germany [de-DE]", "German - Liechtenstein [de-LI]", "German - Luxembourg [de-LU]", "German - Switzerland [de-CH]", "Greek [el]", "Greek - Greece [el-GR]", "Gujarati [gu]", "Gujarati - India [gu-IN]", "Hebrew [he]", "Hebrew - Israel [he-IL]", "Hindi [hi]", "Hindi - India [hi-IN]", "Hungarian [hu]", "Hungarian - Hungary [hu-HU]", "Icelandic [is]", "Icelandic - Iceland [is-IS]", "Indonesian [id]", "Indonesian - Indonesia [id-ID]", "Italian [it]", "Italian - Italy [it-IT]", "Italian - Switzerland [it-CH]", "Japanese [ja]", "Japanese - Japan [ja-JP]", "Kannada [kn]", "Kannada - India [kn-IN]", "Kazakh [kk]", "Kazakh - Kazakhstan [kk-KZ]", "Konkani [kok]", "Konkani - India [kok-IN]", "Korean [ko]", "Korean - Korea [ko-KR]", "Kyrgyz [ky]", "Kyrgyz - Kyrgyzstan [ky-KG]", "Latvian [lv]", "Latvian - Latvia [lv-LV]", "Lithuanian [lt]", "Lithuanian - Lithuania [lt-LT]", "Macedonian [mk]", "Macedonian - Former Yugoslav Republic of Macedonia [mk-MK]", "Malay [ms]", "Malay - Brunei [ms-BN]", "Malay - Malaysia [ms-MY]", "Marathi [mr]", "Marathi - India [mr-IN]", "Mongolian [mn]", "Mongolian - Mongolia [mn-MN]", "Norwegian [no]", "Norwegian (Bokmål) - Norway [nb-NO]", "Norwegian (Nynorsk) - Norway [nn-NO]", "Polish [pl]", "Polish - Poland [pl-PL]", "Portuguese [pt]", "Portuguese - Brazil [pt-BR]", "Portuguese - Portugal [pt-PT]", "Punjabi [pa]", "Punjabi - India [pa-IN]", "Romanian [ro]", "Romanian - Romania [ro-RO]", "Russian [ru]", "Russian - Russia [ru-RU]", "Sanskrit [sa]", "Sanskrit - India [sa-IN]", "Serbian (Cyrillic) - Serbia [sr-SP-Cyrl]", "Serbian (Latin) - Serbia [sr-SP-Latn]", "Slovak [sk]", "Slovak - Slovakia [sk-SK]", "Slovenian [sl]", "Slovenian - Slovenia [sl-SI]", "Spanish [es]", "Spanish - Argentina [es-AR]", "Spanish - Bolivia [es-BO]", "Spanish - Chile [es-CL]", "Spanish - Colombia [es-CO]", "Spanish - Costa Rica [es-CR]", "Spanish - Dominican Republic [es-DO]", "Spanish - Ecuador [es-EC]", "Spanish - El Salvador [es-SV]", "Spanish - Guatemala [es-GT]", "Spanish - Honduras [es-HN]", "Spanish - Mexico [es-MX]", "Spanish - Nicaragua [es-NI]", "Spanish - Panama [es-PA]", "Spanish - Paraguay [es-PY]", "Spanish - Peru [es-PE]", "Spanish - Puerto Rico [es-PR]", "Spanish - Spain [es-ES]", "Spanish - Uruguay [es-UY]", "Spanish - Venezuela [es-VE]", "Swahili [sw]", "Swahili - Kenya [sw-KE]", "Swedish [sv]", "Swedish - Finland [sv-FI]", "Swedish - Sweden [sv-SE]", "Syriac [syr]", "Syriac - Syria [syr-SY]", "Tamil [ta]", "Tamil - India [ta-IN]", "Tatar [tt]", "Tatar - Russia [tt-RU]", "Telugu [te]", "Telugu - India [te-IN]", "Thai [th]", "Thai - Thailand [th-TH]", "Turkish [tr]", "Turkish - Turkey [tr-TR]", "Ukrainian [uk]", "Ukrainian - Ukraine [uk-UA]", "Urdu [ur]", "Urdu - Pakistan [ur-PK]", "Uzbek [uz]", "Uzbek (Cyrillic) - Uzbekistan [uz-UZ-Cyrl]", "Uzbek (Latin) - Uzbekistan [uz-UZ-Latn]", "Vietnamese [vi]", "Vietnamese - Vietnam [vi-VN]" };

        /// <summary>
        /// Returns this same array instance, not a copy, so a caller's edits change what
        /// GetLanguageFor searches.
        /// </summary>
        public string[] PossibleLanguages
        {
            get { return possibleLanguages; }
        }

        private string culture = CULTURE_DEFAULT;
        /// <summary>
        /// None of the three setters checks its value against the list or updates the other two
        /// fields, so setting Culture to "fr" leaves Language at its old display string.
        /// </summary>
        public string Culture
        {
            get { return culture; }
            set { this.culture = value; }
        }

        private string language = LANGUAGE_DEFAULT;
        public string Language
        {
            get { return language; }
            set { this.language = value; }
        }

        private string subculture = SUBCULTURE_DEFAULT;
        public string Subculture
        {
            get { return subculture; }
            set { this.subculture = value; }
        }

        /// <summary>
        /// The field initializers set the en-US defaults first, then this call replaces all three
        /// fields from the current thread's UI culture.
        /// </summary>
        public LanguageSelection()
        {
            this.SetLanguageFromCurrentUserSetting();
        }

        /// <summary>
        /// Stores the three values as given, with no check that they agree with each other.
        /// </summary>
        public LanguageSelection(string culture, string language, string subculture)
        {
            this.culture = culture;
            this.language = language;
            this.subculture = subculture;
        }

        /// <summary>
        /// Derives both codes from a display string: "French - Canada [fr-CA]" gives culture "fr"
        /// and subculture "CA", while unparseable text leaves culture "en" and subculture "".
        /// </summary>
        public LanguageSelection(string language)
        {
            this.language = language;
            this.culture = ExtractCulture(language);
            this.subculture = ExtractSubCulture(language);
        }

        /// <summary>
        /// Language is null when no list entry has this culture; subculture must not be null,
        /// because GetLanguageFor reads its Length on every iteration.
        /// </summary>
        public LanguageSelection(string culture, string subculture)
        {
            this.culture = culture;
            this.subculture = subculture;

            this.language = GetLanguageFor(culture, subculture);
        }

        /// <summary>
        /// The UI culture name has no brackets: "fr-CA" gives culture "fr", subculture "CA" and
        /// language "French - Canada [fr-CA]". The invariant culture's empty name makes Substring
        /// throw, so the result is culture "en", subculture "" and language "English [en]".
        /// </summary>
        public void SetLanguageFromCurrentUserSetting()
        {
            this.culture = ExtractCulture(Thread.CurrentThread.CurrentUICulture.Name);
            this.subculture = ExtractSubCulture(Thread.CurrentThread.CurrentUICulture.Name);

            this.language = GetLanguageFor(culture, subculture);
        }

        #region langauge code helpers

        /// <summary>
        /// Without a "[", the first two characters are the culture ("de-DE" gives "de"). With a "["
        /// but no hyphen anywhere in the string, it takes the two characters after "[" ("English
        /// [en]" gives "en"). Any exception, such as from null or a string shorter than two
        /// characters, is swallowed and "en" is returned.
        /// </summary>
        private string ExtractCulture(string language)
        {
            try
            {
                if (!language.Contains("["))
                {
                    return language.Substring(0, 2);
                }
                else
                {
                    if (!language.Contains("-"))
                    {
                        return language.Split('[')[1].Substring(0, 2);
                    }
                    else
                    {
                        // The code in brackets up to its first '-': "English - United States
                        // [en-US]" gives "en", and "Azeri (Cyrillic) - Azerbaijan [az-AZ-Cyrl]"
                        // gives "az".
                        return language.Split('[')[1].Split('-')[0];
                    }
                }
            }
            catch (Exception)
            { }

            return CULTURE_DEFAULT;
        }

        /// <summary>
        /// Takes the first two characters of the last hyphen-separated piece: "English - United
        /// States [en-US]" splits into "English ", " United States [en" and "US]", giving "US". A
        /// string with no hyphen gives "". Null, or a last piece shorter than two characters as in
        /// "en-", throws inside and also gives "".
        /// </summary>
        private string ExtractSubCulture(string language)
        {
            try
            {
                if (!language.Contains("-"))
                {
                    return "";
                }
                else
                {
                    string[] subculture = language.Split('-');

                    return subculture[subculture.Length - 1].Substring(0, 2);
                }
            }
            catch (Exception)
            { }

            return "";
        }

        /// <summary>
        /// Keeps the first entry whose culture matches, and any later entry matching both culture
        /// and subculture replaces it. For ("de", "AT"), "German [de]" is taken first, then "German
        /// - Austria [de-AT]" replaces it. ("de", "XX") stays "German [de]", and a culture found in
        /// no entry returns null.
        /// </summary>
        private string GetLanguageFor(string culture, string subculture)
        {
            string language = null;

            foreach (string l in possibleLanguages)
            {
                string cult = ExtractCulture(l);
                string subcult = ExtractSubCulture(l);

                //get best culture match
                if (language == null && cult.Equals(culture))
                {
                    language = l;
                }

                // An empty subculture skips this branch, so only the first culture match can be
                // chosen.
                if (subculture.Length > 0 && cult.Equals(culture) && subcult.Equals(subculture))
                {
                    language = l;
                }
            }

            return language;
        }

        #endregion

        /// <summary>
        /// Null when the two-code constructor found no entry for its culture.
        /// </summary>
        public override string ToString()
        {
            return this.language;
        }
    }
}

/*
 * Holds one translation: descriptive metadata plus a dictionary from keys to translated texts.
 * Lookups go GetEntry → GetEntryWithListParameter → GetEntryWithParameter, which falls back
 * through a chain of backup LanguageInfo objects when a key is missing or blank, then fills %1,
 * %2… placeholders. The culture and subculture can be derived from a display name such as "Deutsch
 * [de-CH]" by FillCultureByName and joined again by LanguageCultureString. XML serialization
 * through IXmlSerializable writes and reads only the entries, not the metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

namespace AbFlexTrans
{
    public class LanguageInfo : IXmlSerializable
    {
        //Info: generated id of this translation
        private String languageId;

        //Info: for example: english/deutsch
        private String languageName;

        //Info: for example: "de" or "en"
        private String languageCultureName;

        //Info: for example: CH for switzerland (maybe null)
        private String languageSubcultureName;

        //Info: array of strings of the translater
        private String[] translators = new String[0];

        //Info: the version number of the file
        private int version = 1;

        //Info: date/time of the translation
        private DateTime dateOfTranslation;

        //Info: name of the program
        private String program;

        //Info: the program version this translation is made for
        private String translatedForProgramVersion;

        /// <summary>
        /// ReadXml adds into this dictionary without clearing it, so a key that is already present
        /// makes the read throw.
        /// </summary>
        private Dictionary<String, String> entries =
            new Dictionary<string, string>();

        private String fileName;

        private String filePath;

        //Info: the language used when an entry is missing here
        private LanguageInfo backupLanguage;


        /// <summary>
        /// The id is "v", then the current time as a file time, then "-" and a random number from
        /// 100 to 999998, since the upper bound of Next is exclusive. A null backup makes lookups
        /// end at this instance.
        /// </summary>
        public LanguageInfo(LanguageInfo backupLang)
        {
            backupLanguage = backupLang;
            Random rnd = new Random();
            //Info, Example: v131598789405923451-123456
            this.languageId = "v" + DateTime.Now.ToFileTime() + "-" + rnd.Next(100, 999999);

            this.dateOfTranslation = DateTime.Now;
        }

        public LanguageInfo()
        {
            backupLanguage = null;
            Random rnd = new Random();
            //Info, Example: v131598789405923451-123456
            this.languageId = "v" + DateTime.Now.ToFileTime() + "-" + rnd.Next(100, 999999);

            this.dateOfTranslation = DateTime.Now;
        }

        [ReadOnly(true)]
        public String LanguageId
        {
            get { return languageId; }
            set { languageId = value; }
        }

        /// <summary>
        /// The converter offers the selectable names; FillCultureByName reads the culture out of
        /// this value.
        /// </summary>
        [TypeConverter(typeof(AbFlexTransEditor.LanguageSelectionConverter))]
        public String LanguageName
        {
            get { return languageName; }
            set { languageName = value; }
        }

        [Browsable(false)]
        public String LanguageCultureName
        {
            get { return languageCultureName; }
            set { languageCultureName = value; }
        }

        [Browsable(false)]
        public String LanguageSubcultureName
        {
            get { return languageSubcultureName; }
            set { languageSubcultureName = value; }
        }

        /// <summary>
        /// A subculture is appended only when it has exactly two characters: "de" and "CH" give
        /// "de-CH", while "de" with null or "" gives "de". A null culture name gives an empty
        /// StringBuilder, so the result then starts with "".
        /// </summary>
        [Browsable(false)]
        public String LanguageCultureString
        {
            get
            {
                StringBuilder builder = new StringBuilder(LanguageCultureName);

                if (LanguageSubcultureName != null && LanguageSubcultureName.Length == 2)
                {
                    builder.Append("-");
                    builder.Append(LanguageSubcultureName);
                }

                return builder.ToString();
            }
        }

        public String[] Translators
        {
            get { return translators; }
            set { translators = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public DateTime DateOfTranslation
        {
            get { return dateOfTranslation; }
            set { dateOfTranslation = value; }
        }

        [TypeConverter(typeof(AbFlexTransEditor.ProgramSelectionConverter))]
        public String Program
        {
            get { return program; }
            set { program = value; }
        }

        public String TranslatedForProgramVersion
        {
            get { return translatedForProgramVersion; }
            set { translatedForProgramVersion = value; }
        }

        [Browsable(false)]
        public Dictionary<String, String> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        [Browsable(false)]
        public LanguageInfo BackupLanguage
        {
            get { return backupLanguage; }
            set { backupLanguage = value; }
        }

        [Browsable(false)]
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        [Browsable(false)]
        public String FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        /// <summary>
        /// Parses the part after the first '['. For "Deutsch [de-CH]" this is "de-CH]", which
        /// splits on '-' and ']' into "de", "CH", "", giving culture "de" and subculture "CH". For
        /// "English [en]" the parts are "en" and "", so the subculture becomes "" rather than null.
        /// </summary>
        public void FillCultureByName()
        {
            // Reset first, so names shorter than 4 characters or without a '[' leave culture "" and
            // subculture null rather than old values.
            languageCultureName = "";
            languageSubcultureName = null;

            if (languageName is null || languageName.Length < 4 || languageName.IndexOf('[') < 0)
            {
                return;
            }

            // With several '[' only the text between the first and second one is used.
            String resultString = languageName.Split('[')[1];

            string[] realResult = resultString.Split('-', ']');
            if (realResult.Length > 0)
            {
                languageCultureName = realResult[0];
            }

            if (realResult.Length > 1)
            {
                languageSubcultureName = realResult[1];
            }
        }

        /// <summary>
        /// Returns a new instance with a fresh id, the current time, the same program and program
        /// version, and its own dictionary holding all key/value pairs. Name, culture, translators,
        /// version and backup are not copied and keep their constructor defaults.
        /// </summary>
        public LanguageInfo CopyEntriesToNewInstance()
        {
            LanguageInfo returnLI = new LanguageInfo();
            returnLI.dateOfTranslation = DateTime.Now;
            returnLI.program = program;
            returnLI.translatedForProgramVersion = TranslatedForProgramVersion;

            //Info: copy entries
            returnLI.entries = new Dictionary<string, string>();

            //Info: create new Id
            Random rnd = new Random();
            returnLI.languageId = "v" + DateTime.Now.ToFileTime() + "-" + rnd.Next(100, 999999);

            foreach (KeyValuePair<String, String> pair in entries)
            {
                returnLI.entries.Add(pair.Key, pair.Value);
            }

            return returnLI;
        }

        /// <summary>
        /// Same as CopyEntriesToNewInstance, but every value is "", which gives a blank template
        /// with all keys. Because the values are empty, lookups in the copy go to a backup language
        /// until they are filled in.
        /// </summary>
        public LanguageInfo CopyKeysToNewInstance()
        {
            LanguageInfo returnLI = new LanguageInfo();
            returnLI.dateOfTranslation = DateTime.Now;
            returnLI.program = program;
            returnLI.translatedForProgramVersion = TranslatedForProgramVersion;

            //Info: copy entries
            returnLI.entries = new Dictionary<string, string>();

            //Info: create new Id
            Random rnd = new Random();
            returnLI.languageId = "v" + DateTime.Now.ToFileTime() + "-" + rnd.Next(100, 999999);

            foreach (KeyValuePair<String, String> pair in entries)
            {
                returnLI.entries.Add(pair.Key, "");
            }

            return returnLI;
        }

        /// <summary>
        /// A missing key or a null id throws inside the try and leaves the result null. A null or
        /// empty result goes to the backup chain, and each backup applies the same rules. Then %1
        /// is replaced by parameters[0], %2 by parameters[1] and so on. For example, "hi %1! you
        /// age is %2" with "A" and "7" gives "hi A! you age is 7".
        /// </summary>
        public String GetEntryWithParameter(String id, String[] parameters)
        {
            String returnString = null;

            //Info: first we look in our entries
            try
            {
                returnString = entries[id];
            }
            catch (Exception)
            { }

            //Info, if no result was found
            if (returnString is null || returnString.Length == 0)
            {
                if (this.backupLanguage != null)
                {
                    returnString = this.backupLanguage.GetEntryWithParameter(id, parameters);
                }

                // Null is reached here only when there is no backup. An empty own value without a
                // backup stays "" and is returned after the replacement step.
                if (returnString is null)
                {
                    return "";
                }
            }

            if (!(parameters is null))
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    //Info, example for placeholder we use are: %1 , hi %1! you age is %2
                    returnString = returnString.Replace("%" + (i + 1), parameters[i]);
                }
            }

            return returnString;
        }

        /// <summary>
        /// A null list goes through GetEntry(id), which calls back here with an empty list. That
        /// empty list becomes a zero-length array, so nothing is replaced and there is no endless
        /// recursion.
        /// </summary>
        public String GetEntryWithListParameter(String id, List<String> parameters)
        {
            if (!(parameters is null))
            {
                return GetEntryWithParameter(id, parameters.ToArray());
            }
            else
            {
                return GetEntry(id);
            }
        }

        /// <summary>
        /// The single parameter fills %1. A null parameter gives an empty list, so no placeholders
        /// are replaced.
        /// </summary>
        public String GetEntry(String id, String parameter)
        {
            List<String> parameters = new List<string>();
            if (!(parameter is null))
            {
                parameters.Add(parameter);
            }

            return GetEntryWithListParameter(id, parameters);
        }

        public String GetEntry(String id)
        {
            return GetEntry(id, null);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by the caller affect later
        /// lookups.
        /// </summary>
        public Dictionary<String, String> GetAllEntries()
        {
            return entries;
        }

        /// <summary>
        /// Writes &lt;data&gt;&lt;count&gt;N&lt;/count&gt;&lt;element key="…"
        /// value="…"/&gt;…&lt;/data&gt;. The outer element around it comes from the caller, for
        /// example XmlSerializer.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("data");

            writer.WriteStartElement("count");
            writer.WriteString(entries.Count.ToString());
            writer.WriteEndElement();

            foreach (String key in entries.Keys)
            {
                writer.WriteStartElement("element");
                writer.WriteAttributeString("key", key);
                writer.WriteAttributeString("value", entries[key]);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// IXmlSerializable expects null here.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The first ReadStartElement consumes the outer element that the caller is positioned on.
        /// The number in &lt;count&gt; drives the loop, so it must match the number of
        /// &lt;element&gt; children, and int.Parse throws on anything that is not a number. Each
        /// element is read as self-closing, the form WriteXml produces, which is why no end tag is
        /// read per element.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement();

            reader.ReadStartElement("data");

            reader.ReadStartElement("count");
            int count = int.Parse(reader.ReadString());
            reader.ReadEndElement();

            for (int i = 0; i < count; i++)
            {
                // Skips whitespace so that GetAttribute reads from the element itself.
                reader.MoveToContent();
                entries.Add(reader.GetAttribute("key"), reader.GetAttribute("value"));
                reader.ReadStartElement("element");
            }

            reader.ReadEndElement();

            reader.ReadEndElement();
        }

        /// <summary>
        /// Returns the display name, which may be null.
        /// </summary>
        public override string ToString()
        {
            return LanguageName;
        }
    }
}

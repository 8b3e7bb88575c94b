using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using ZenviRio;
using AbFlexTrans.Consts;

namespace AbFlexTrans
{

	/// <summary>
	/// Help class for easy loading and using of language files.
	/// </summary>
	public class AbFlexTrans
	{
		#region Vars

		/// <summary>
		/// Logger Instance for AbFlexTrans.
		/// </summary>
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger("AbFlexTransLogger");

		/// <summary>
		/// Name of language file used to augment the language.
		/// </summary>
		private const string ABCORE = "AbCore";

		private LanguageInfo currentLanguageInfo;

		private List<LanguageInfo> allLanguages = new List<LanguageInfo>();
		#endregion

		#region Construction and Init

		/// <summary>
		/// Constructor for StringTable Helper - Looks for language files in application dir and in lang dir under the current dir.
		/// </summary>
		public AbFlexTrans()
		{
			init(null);
		}

		/// <summary>
		/// Constructor for StringTable Helper - Looks for language files in the given dir, in application dir and in lang dir under the current dir.
		/// </summary>
		public AbFlexTrans(string additionalDirectory)
		{
			init(additionalDirectory);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Currently used Language containing all entries.
		/// </summary>
		public LanguageInfo CurrentLanguageInfo
		{
			get { return currentLanguageInfo; }
			set { currentLanguageInfo = value; }
		}

		/// <summary>
		/// Whole List of found Languages
		/// </summary>
		public List<LanguageInfo> AllLanguages
		{
			get { return allLanguages; }
		}
		#endregion

		#region Init
		private bool init(string additionalDirectory)
		{

			List<string> directories = new List<string>();

			if (additionalDirectory != null && additionalDirectory.Length > 0)
			{
				string directory = additionalDirectory;
				if (!(directory.EndsWith("\\") || directory.EndsWith("/")))
					directory = directory + "\\";
				directories.Add(directory);
				directories.Add(directory + "lang");

			}
			// BaseDirectory normally ends with a separator; a host that sets it without one gets
			// one added, as the given dir does.
			string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			if (!(baseDirectory.EndsWith("\\") || baseDirectory.EndsWith("/")))
				baseDirectory = baseDirectory + "\\";
			directories.Add(baseDirectory + "lang\\");
			directories.Add(baseDirectory);

			foreach (string currentDirectory in directories)
			{
				
				log.Info("Checking language directory: " + currentDirectory);
				// get AbLang Files
				try
				{
					var ldir = new DirectoryInfo(currentDirectory);
					var lFiles = ldir.GetFiles("*.lang");
					foreach (FileInfo fileInfo in lFiles)
					{
						log.Info("Reading file: " + fileInfo.FullName);
						var currentFile = ExtractFileInfo(fileInfo);
						if (currentFile != null)
						{
							// Core files are matched by a case-insensitive substring of the file
							// name. They never become selectable languages and only add entries to
							// the others.
							if (!fileInfo.Name.ToLower().Contains(ABCORE.ToLower())) {
								bool isUnknownLanguage = true;
								foreach (LanguageInfo l in allLanguages)
								{
									if (l.LanguageId.Equals(currentFile.LanguageId))
										isUnknownLanguage=false;
								}
								// The first file found for a LanguageId wins. The directory order
								// (the given dir, its lang subdir, the app's lang dir, then the
								// app dir) decides which file that is.
								if (isUnknownLanguage) {
									allLanguages.Add(currentFile);
									log.Info("Language found: " + currentFile.LanguageName);
								}
							}
						}
					}
				}
				// ignore exceptions
				catch (Exception) { }
			}


			// Handling of the AbCore file as additional entries.
			foreach (string currentDirectory in directories)
			{
				try
				{
					var ldir = new DirectoryInfo(currentDirectory);
					var lFiles = ldir.GetFiles("*.lang");
					foreach (FileInfo fileInfo in lFiles)
					{
						var currentFile = ExtractFileInfo(fileInfo);
						if (currentFile != null)
						{
							// The core files are merged only after every directory has been
							// scanned, so they reach languages that were found in later
							// directories too.
							if (fileInfo.Name.ToLower().Contains(ABCORE.ToLower()))
							{
								foreach (LanguageInfo l in allLanguages)
								{
									// A culture-only match adds the core keys this language lacks
									// and keeps its own translations.
									if (l.LanguageCultureName.Equals(currentFile.LanguageCultureName))
									{
										AddItemsToLanguageInfo(l, currentFile, false);
									}
									// A culture that also matches the core file's subculture gets
									// the entries twice: first only the missing keys, then all of
									// the core file's values replacing its own. Core values
									// therefore win only for an exact culture-and-subculture
									// match.
									if (l.LanguageCultureName.Equals(currentFile.LanguageCultureName) && l.LanguageSubcultureName.Equals(currentFile.LanguageSubcultureName))
									{
										AddItemsToLanguageInfo(l, currentFile, true);
									}
								}
							}
						}
					}
				}
					// ignore exceptions
				catch (Exception) { }
			}

			//Renew the Backuplanguages
			LanguageInfo standardLanguage = GetStandardLanguage();
			foreach (LanguageInfo l in allLanguages)
			{
				// The standard language gets no backup, so it never points at itself. If there is
				// no en/us file, every backup is set to null.
				if (l != standardLanguage)
				{
					l.BackupLanguage = standardLanguage;
				}
			}

			// Try to find the best fit language by using the system information.
			currentLanguageInfo = GetBestLanguageAutoGuess();
			return true;
		}

		private static void AddItemsToLanguageInfo(LanguageInfo target, LanguageInfo source, bool overwrite)
		{
			Dictionary<string, string> newEntries = source.GetAllEntries();
			foreach (var currentEntry in newEntries)
			{
				if (!(target.GetAllEntries().ContainsKey(currentEntry.Key)))
				{
					// New keys are added to the target's own dictionary, so the merge changes that
					// LanguageInfo in place.
					target.GetAllEntries().Add(currentEntry.Key, currentEntry.Value);
				}
				else
				{
					if (overwrite)
					{
						// Remove then Add replaces the value for an existing key.
						target.GetAllEntries().Remove(currentEntry.Key);
						target.GetAllEntries().Add(currentEntry.Key, currentEntry.Value);
					}
				}
			}
		}

		/// <summary>
		/// Discards the error text. Callers only see null on failure.
		/// </summary>
		private static LanguageInfo ExtractFileInfo(FileInfo info)
		{
			string errorMessage = "";
			return ExtractFileInfo(info, ref errorMessage);
		}
		/// <summary>
		/// extracts language data from a xml file deserialized.
		/// </summary>
		private static LanguageInfo ExtractFileInfo(FileInfo info, ref string errorMessage)
		{
			try
			{
				log.Info("Analyzing File: " + info.Name);
				XmlSerializer xs = new XmlSerializer(typeof(LanguageInfo));
				LanguageInfo li;
				// Closed even when the file can't be parsed.
				using (StreamReader reader = info.OpenText())
				{
					XmlTextReader xmlReader = new XmlTextReader(reader);
					xmlReader.Normalization = true;
					xmlReader.WhitespaceHandling = WhitespaceHandling.Significant;
					xmlReader.DtdProcessing = DtdProcessing.Ignore;
					xmlReader.XmlResolver = null;
					li = xs.Deserialize(xmlReader) as LanguageInfo;
				}
				li.FileName = info.Name;
				li.FilePath = info.DirectoryName;
				Dictionary<string, string> cat = li.Entries;
				// A file without an entries table is skipped rather than reported.
				if (cat == null)
					return null;

				li.BackupLanguage = null;

				try
				{
					// A missing or unparsable date does not reject the file. It falls back to the
					// load time.
					li.DateOfTranslation = DateTime.Parse(cat[LanguageInfoKeyConstants.KEY_LANGUAGE_DATE]);
				}
				catch (Exception)
				{
					li.DateOfTranslation = DateTime.Now;
				}
				// If any of these keys is missing, the lookup throws. The outer catch logs it, and
				// the file is treated as unusable (null).
				li.LanguageCultureName = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_CULTURE_NAME];
				li.LanguageId = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_ID];
				li.LanguageName = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_NAME];
				li.LanguageSubcultureName = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_SUBCULTURE_NAME];
				li.Program = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_PROGRAM];
				li.TranslatedForProgramVersion = cat[LanguageInfoKeyConstants.KEY_LANGUAGE_PROGRAM_VERSION];
				try
				{
					// A missing or non-numeric version defaults to 1.
					li.Version = Int32.Parse(cat[LanguageInfoKeyConstants.KEY_LANGUAGE_VERSION]);
				}
				catch (Exception)
				{
					li.Version = 1;
				}

				// Translator Data
				List<string> translators = new List<string>();
				// At most five translator slots are read. Blank or whitespace-only names are
				// dropped, so the array can be shorter than the number of keys.
				string currenttranslator = null;
				if (cat.ContainsKey(LanguageInfoKeyConstants.KEY_TRANSLATOR1))
				{
					currenttranslator = cat[LanguageInfoKeyConstants.KEY_TRANSLATOR1];
					if (currenttranslator != null && currenttranslator.Trim().Length > 0)
						translators.Add(currenttranslator.Trim());
				}
				if (cat.ContainsKey(LanguageInfoKeyConstants.KEY_TRANSLATOR2))
				{
					currenttranslator = cat[LanguageInfoKeyConstants.KEY_TRANSLATOR2];
					if (currenttranslator != null && currenttranslator.Trim().Length > 0)
						translators.Add(currenttranslator.Trim());
				}
				if (cat.ContainsKey(LanguageInfoKeyConstants.KEY_TRANSLATOR3))
				{
					currenttranslator = cat[LanguageInfoKeyConstants.KEY_TRANSLATOR3];
					if (currenttranslator != null && currenttranslator.Trim().Length > 0)
						translators.Add(currenttranslator.Trim());
				}
				if (cat.ContainsKey(LanguageInfoKeyConstants.KEY_TRANSLATOR4))
				{
					currenttranslator = cat[LanguageInfoKeyConstants.KEY_TRANSLATOR4];
					if (currenttranslator != null && currenttranslator.Trim().Length > 0)
						translators.Add(currenttranslator.Trim());
				}
				if (cat.ContainsKey(LanguageInfoKeyConstants.KEY_TRANSLATOR5))
				{
					currenttranslator = cat[LanguageInfoKeyConstants.KEY_TRANSLATOR5];
					if (currenttranslator != null && currenttranslator.Trim().Length > 0)
						translators.Add(currenttranslator.Trim());
				}
				li.Translators = translators.ToArray();

				return li;
			}
			catch (Exception e)
			{
				log.Warn("Cannot use language: " + e.Message);
				errorMessage = e.Message;
			}
			return null;
		}

		#endregion

		#region Data Functions
		/// <summary>
		/// Returns the standard (fallback) language informations.
		/// </summary>
		public LanguageInfo GetStandardLanguage()
		{
			return GetLanguage("en", "us", false);
		}

		/// <summary>
		/// Checks wether a local language is available or not.
		/// </summary>
		public bool HasLocalLanguage()
		{
			string currentCulture = Thread.CurrentThread.CurrentUICulture.Name.ToLower();
			string currentSubCulture = null;
			try
			{
				// "de-DE" gives "de" and "de". A name without a hyphen, such as "de", throws on
				// index 1 inside the try. The subculture then stays null and the culture keeps the
				// value from the line above.
				currentCulture = Thread.CurrentThread.CurrentUICulture.Name.Split('-')[0].ToLower();
				currentSubCulture = Thread.CurrentThread.CurrentUICulture.Name.Split('-')[1].ToLower();
			}
			catch (Exception)
			{
			}

			try
			{

				LanguageInfo languageinfo = GetBestLanguageAutoGuess();
				// A missing language or culture name throws here and is caught below as "no local
				// language".
				if (!languageinfo.LanguageCultureName.ToLower().Equals(currentCulture.ToLower()))
				{
					return false;
				}
				if (currentSubCulture == null && languageinfo.LanguageSubcultureName == null)
				{
					return true;
				}
				// A system culture without a subculture counts as local only if the chosen
				// language has no subculture either.
				if (currentSubCulture == null && languageinfo.LanguageSubcultureName.Equals(""))
				{
					return true;
				}
				else if (currentSubCulture == null)
				{
					return false;
				}
				if (!languageinfo.LanguageSubcultureName.ToLower().Equals(currentSubCulture.ToLower()))
				{
					return false;
				}
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Returns the "best" language information based on local settings of the current thread.
		/// </summary>
		public LanguageInfo GetBestLanguageAutoGuess()
		{
			string currentCulture = null;
			string currentSubCulture = null;
			try
			{
				currentCulture = Thread.CurrentThread.CurrentUICulture.Name.ToLower();
				// Same split as in HasLocalLanguage. A failed split leaves the subculture null,
				// and the lookup then matches on culture alone.
				currentCulture = Thread.CurrentThread.CurrentUICulture.Name.Split('-')[0].ToLower();
				currentSubCulture = Thread.CurrentThread.CurrentUICulture.Name.Split('-')[1].ToLower();
			}
			catch (Exception)
			{
			}

			// The fallback chain is the system culture, then en/us, then the first language found.
			// The result is null only if no language file was loaded.
			LanguageInfo lang = GetLanguage(currentCulture, currentSubCulture, false);
			if (lang == null)
				lang = GetStandardLanguage();
			if (lang == null && allLanguages != null && allLanguages.Count > 0)
				lang = allLanguages[0];
			return lang;
		}

		/// <summary>
		/// Returns the best fitting Language based on last Setting.
		/// </summary>
		public LanguageInfo GetLanguage(SettingsKeeper sk)
		{
			if (sk == null)
				return null;
			LanguageInfo result = null;
			SettingEntry cultureEntry = sk.GetEntry(Constants.SETTINGS_ABFLEXTRANS_CULTUREKEY);
			SettingEntry subCultureEntry = sk.GetEntry(Constants.SETTINGS_ABFLEXTRANS_SUBCULTUREKEY);
			if (cultureEntry != null)
			{
				string subCulture = null;
				if (subCultureEntry != null)
					subCulture = subCultureEntry.Value;
				// Exact matching is used so that a stored subculture is not silently swapped for a
				// sibling. With no stored subculture, a culture-only match is still allowed.
				result = GetLanguage(cultureEntry.Value, subCulture, true);
			}
			return result;
		}

		/// <summary>
		/// Saves a Language Setting to use it on the next start of the program.
		/// </summary>
		public void SaveLanguage(SettingsKeeper sk, LanguageInfo language)
		{
			if (language == null)
				return;
			SaveLanguage(sk, language.LanguageCultureName, language.LanguageSubcultureName);
		}

		/// <summary>
		/// Saves a Language Setting to use it on the next start of the program.
		/// </summary>
		public void SaveLanguage(SettingsKeeper sk, string culture, string subCulture)
		{
			if (sk == null || culture == null)
				return;
			sk.SetEntry(Constants.SETTINGS_ABFLEXTRANS_CULTUREKEY, culture);
			// A null subculture leaves any previously stored subculture entry untouched.
			if (subCulture != null)
				sk.SetEntry(Constants.SETTINGS_ABFLEXTRANS_SUBCULTUREKEY, subCulture);
		}

		/// <summary>
		/// returns a language by the given culture name.
		/// </summary>
		public LanguageInfo GetLanguage(string culture, string subculture, bool exactMatchOnly)
		{
			// A null culture yields the en/us language rather than null.
			if (culture == null)
				return GetStandardLanguage();
			// With a subculture given, both names are compared without regard to case. Any
			// language whose subculture name is null throws here.
			if (subculture!=null && !subculture.Equals(""))
			{
				foreach (LanguageInfo li in allLanguages)
				{
					if (li.LanguageCultureName.ToLower().Equals(culture.ToLower()) &&
						li.LanguageSubcultureName.ToLower().Equals(subculture.ToLower()))
						return li;
				}
			}
			// The culture-only search is skipped only when an exact match was asked for with a
			// subculture.
			if (subculture == null || subculture.Equals("") || !exactMatchOnly)
			{
				// A language without a subculture is preferred as the generic form of the culture.
				// Failing that, the first language of that culture is returned.
				foreach (LanguageInfo li in allLanguages)
				{
					if (li.LanguageCultureName.ToLower().Equals(culture.ToLower()))
					{
						if (li.LanguageSubcultureName == null || li.LanguageSubcultureName.Equals(""))
							return li;
					}
				}
				foreach (LanguageInfo li in allLanguages)
				{
					if (li.LanguageCultureName.ToLower().Equals(culture.ToLower()))
						return li;
				}
			}
			return null;
		}

		#endregion

		#region File Manipulation
		/// <summary>
		/// Loads a Language from File
		/// </summary>
		public static LanguageInfo LoadFromFile(string filename)
		{
			string error = "";
			return LoadFromFile(filename, ref error);
		}

		/// <summary>
		/// Loads a Language from File and interrupt with errormessage.
		/// </summary>
		public static LanguageInfo LoadFromFile(string filename, ref string errorMessage)
		{
			FileInfo fileinfo = new FileInfo(filename);
			return ExtractFileInfo(fileinfo, ref errorMessage);
		}

		/// <summary>
		/// Save a LanguageInfo to a file.
		/// </summary>
		public static Boolean WriteToFile(LanguageInfo li)
		{

			string filename = li.FilePath;
			// With a null FilePath, the concatenation leaves just FileName, which resolves against
			// the current directory.
			if (filename != null && !(filename.EndsWith("\\") || filename.EndsWith("/")))
				filename += "\\";
			return WriteToFile(li, filename + li.FileName);
		}

		/// <summary>
		/// Save a LanguageInfo to a specific file.
		/// </summary>
		public static Boolean WriteToFile(LanguageInfo li, string filename)
		{
			li.FillCultureByName();

			Dictionary<string, string> lic = li.Entries;

			// Only the first five translators are written back. Existing Translator keys beyond
			// the current count keep their old values.
			if (li.Translators.Length > 0)
				li.Entries[LanguageInfoKeyConstants.KEY_TRANSLATOR1] = li.Translators[0];
			if (li.Translators.Length > 1)
				li.Entries[LanguageInfoKeyConstants.KEY_TRANSLATOR2] = li.Translators[1];
			if (li.Translators.Length > 2)
				li.Entries[LanguageInfoKeyConstants.KEY_TRANSLATOR3] = li.Translators[2];
			if (li.Translators.Length > 3)
				li.Entries[LanguageInfoKeyConstants.KEY_TRANSLATOR4] = li.Translators[3];
			if (li.Translators.Length > 4)
				li.Entries[LanguageInfoKeyConstants.KEY_TRANSLATOR5] = li.Translators[4];


			// The metadata keys are rebuilt from the properties, so edits to the properties
			// override what the file held before saving.
			// The sortable format reads back with DateTime.Parse under any culture.
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_DATE] = li.DateOfTranslation.ToString("s");
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_CULTURE_NAME] = li.LanguageCultureName;
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_ID] = li.LanguageId;
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_NAME] = li.LanguageName;
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_SUBCULTURE_NAME] = li.LanguageSubcultureName;
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_PROGRAM] = li.Program;
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_PROGRAM_VERSION] = li.TranslatedForProgramVersion;
			// The version is stored as text, and ExtractFileInfo parses it back with Int32.Parse.
			lic[LanguageInfoKeyConstants.KEY_LANGUAGE_VERSION] = "" + li.Version;

			XmlSerializer xs = new XmlSerializer(typeof(LanguageInfo));
			// An existing file is overwritten. Exceptions from the writer propagate, so the method
			// returns true only when it succeeds; the file is closed either way.
			using (TextWriter tr = new StreamWriter(filename))
			{
				xs.Serialize(tr, li);
			}
			return true;
		}

		#endregion
	}
}

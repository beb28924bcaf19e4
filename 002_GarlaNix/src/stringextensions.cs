/*
 * Turns a multilingual XML string into one list entry per supplied language and offers an initials
 * helper; unlike Extensions.Quaberex_XMLToListFromStringApp, the language list is passed in rather
 * than read from a static field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using GarlaNix;

namespace GarlaNix
{
	public static class StringExtensions
	{
		//XML ПЕРЕВОДЧИК - НАЧАЛО
		public static List<XMLLangString> Quaberex_XMLToListFromString(this string xml, List<Quaberex_GarlaNix.DATA_WEBLANGUAGES_CLASS> AppLanguagesCollection)
		{
			List<XMLLangString> returnCURRENT_LANGUAGE_XML_LIST = new List<XMLLangString>();

			// Language codes get square brackets in LangCodeXX, while the lookup uses the bare
			// code.
			foreach (var ulng in AppLanguagesCollection)
			{
				returnCURRENT_LANGUAGE_XML_LIST.Add(new XMLLangString
				{
					LangCodeXX = "[" + ulng.LangCodeXX + "]",
					LangNative = ulng.LangNative,
					Translated = string.IsNullOrEmpty(xml) ? "" : GetValueFromXML(xml, ulng.LangCodeXX)
				});
			}
			return returnCURRENT_LANGUAGE_XML_LIST;
		}
		public static string GetValueFromXML(this string val, string LANG)
		{


			if (LANG == "русский") { LANG = "Русский"; };
			string returnValue = "";


			if (val != "")
			{
				try
				{
					if (val != null && val.Contains("</"))
					{
						XDocument data;

						data = XDocument.Parse(val);
						// As in Extensions.GetValueFromXML, the last matching element anywhere in
						// the tree wins, and bad XML gives "".
						foreach (var desc in data.Descendants(LANG))
						{
							returnValue = desc.Value;
						}


					}
				}
				catch
				{

				}
			}


			return returnValue;
		}
		//XML ПЕРЕВОДЧИК - КОНЕЦ


		//Расширения методов для Строк - НАЧАЛО
		public static string GetInitials(this string name)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				return null;
			}

			// Splits on commas and spaces only, so "smith, john" gives "SJ"; other whitespace such
			// as tabs stays inside a word.
			var words = name.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);

			string initials = "";
			foreach (string word in words)
			{
				initials += word.Substring(0, 1).ToUpper();
			}
			return initials;
		}
		//Расширения методов для Строк - КОНЕЦ
	}
}

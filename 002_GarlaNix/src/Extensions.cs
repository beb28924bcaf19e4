/*
 * Builds and reads multilingual XML text in which each language code is a child of an R root,
 * optionally with base64 icon and thumbnail elements, plus helpers for hex text, image resizing,
 * XML serialization, resources and enum descriptions. Quaberex_LangXMLlistToStringApp threads one
 * growing string through WriteValueToXML and WriteIconToXML, each reparsing it and returning the
 * updated text. Quaberex_XMLToListFromStringApp reads it back per language, so
 * AppLanguageCollection must be filled first.
 */
using System.Text;
using System.Collections.Generic;
using System;
using System.Windows;
using GarlaNix;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;
using static GarlaNix.CONVERTER_BITMAP_BYTE;
using System.Windows.Controls;

namespace GarlaNix
{
	public static class Extensions
	{
		/// <summary>
		/// Must be assigned before Quaberex_XMLToListFromStringApp runs, which enumerates it
		/// without a null check.
		/// </summary>
		public static List<Quaberex_GarlaNix.DATA_WEBLANGUAGES_CLASS> AppLanguageCollection;

        public static string ToVarbinary(this Byte[] data)
		{
			// Two hex digits per byte plus the prefix, so {0x0A, 0xFF} gives "0x0AFF".
			StringBuilder sb = new StringBuilder(data.Length * 2 + 2);
			sb.Append("0x");
			for (int i = 0; i < data.Length; ++i)
			{
				sb.Append(data[i].ToString("X2"));
			}
			return sb.ToString();

		}
		public static byte[] ByteArrayToResizedByteArray(byte[] imgBytes, int width)
		{

			using (var ms = new MemoryStream(imgBytes))
			{
				using Bitmap img = new Bitmap(ms);

				ImageFormat format = img.RawFormat;
				int originalWidth = img.Width;
				int originalHeight = img.Height;
				int maxWidth = width;
				// Height keeps the aspect ratio, multiplying before dividing to keep integer
				// precision: 1200x800 at width 300 gives 300*800/1200 = 200.
				int maxHeight = maxWidth * originalHeight / originalWidth;
				using (var newImg = new Bitmap(img, maxWidth, maxHeight))
				{
					using (var ms2 = new MemoryStream())
					{
						newImg.Save(ms2, format);
						return ms2.ToArray();
					}
				}
			}
		}
		public static string QuaberexSerializeToStringAsXML(this object o)
		{
			var doc = new XmlDocument();
			// The object is serialized into an in-memory document, and only its root element is
			// then written as text.
			using (XmlWriter writer = doc.CreateNavigator().AppendChild())
			{
				new XmlSerializer(o.GetType()).Serialize(writer, o);
			}

			using (var stringWriter = new StringWriter())
			{
				using (XmlWriter writer = XmlWriter.Create(stringWriter))
				{
					doc.DocumentElement.WriteTo(writer);
					// The string is read before the writer is disposed, so buffered output must be
					// flushed first.
					writer.Flush();
					return stringWriter.GetStringBuilder().ToString();
				}
			}
		}
		public static string RemoveLastChar(this String STRING)
		{
			string returnStr = "";
			if (STRING.Length > 0)
			{
				returnStr = STRING.Remove(STRING.Length - 1);
			}
			return returnStr;
		}


		public static string Quaberex_LangXMLlistToStringApp(this List<XMLLangString> _XMLLIST, string propName = null)
		{
			if (_XMLLIST == null)
			{
				// Возвращаем пустую строку, если список равен null
				return "";
			}
			string returnStr = "";
			foreach (XMLLangString xMLLangString in _XMLLIST)
			{
				// ThumbNail is cleared on the caller's own items; brackets are stripped so "[en]"
				// becomes the element name "en", which Quaberex_XMLToListFromStringApp wraps
				// again.
				xMLLangString.ThumbNail = null;
				string lng = xMLLangString.LangCodeXX.Replace("[", "").Replace("]", "");
				returnStr = WriteValueToXML(returnStr, lng, xMLLangString.Translated);
				// Icons of five bytes or fewer count as missing; an empty value then adds nothing
				// for a new language and blanks an existing "i" element.
				if (xMLLangString.Icon != null && xMLLangString.Icon.Length > 5)
				{
					returnStr = WriteIconToXML(returnStr, "i" + lng, Convert.ToBase64String(xMLLangString.Icon));

				}
				else
				{
					returnStr = WriteIconToXML(returnStr, "i" + lng, "");

				}

				if (xMLLangString.Icon != null && xMLLangString.Icon.Length > 5)
				{
					// Size/Поиск ТОЛЬКО размера иконки по названию таблицы сохранения
					int BiggestIconWidthAndHeight = 300;

					if (propName != null)
					{
						switch (propName)
						{
							// Объявления на главной
							case "CLASS_AD":
								BiggestIconWidthAndHeight = 600;

								break;

							// Новости
							case "CLASS_NEWS":
								BiggestIconWidthAndHeight = 300;

								break;
						}
					}
					// Изменяем размер под текущие настройки
					byte[] thumbnailresized = ByteArrayToResizedByteArray(xMLLangString.Icon, BiggestIconWidthAndHeight);

					// An empty write first removes any existing "t" element, as its name does not
					// start with "i", so the next line always adds a fresh one.
					returnStr = WriteIconToXML(returnStr, "t" + lng, "");
					returnStr = WriteIconToXML(returnStr, "t" + lng, Convert.ToBase64String(thumbnailresized));

				}
				else
				{
					returnStr = WriteIconToXML(returnStr, "t" + lng, "");
				}

			}

			return returnStr;
		}

		/// <summary>
		/// Unlike WriteValueToXML, an empty value never adds an element, and it deletes an existing
		/// one unless the name starts with "i", which keeps it with empty text; e.g. ("tfr", "") on
		/// a document holding &lt;tfr&gt; drops it.
		/// </summary>
		public static string WriteIconToXML(string xOld, string xElement, string newValue)
		{
			
			XElement xElem = new XElement(xElement, newValue);
			XDocument main = new XDocument();
			// Text without a closing R tag, including "", is not parsed: a new R document holding
			// only this element replaces it.
			if (xOld != "" && xOld.Contains("</R>"))
			{
				main = XDocument.Parse(xOld);

				// Проверяем, существует ли элемент с заданным именем
				XElement element = main.Root.Element(xElement);

				if (element == null && newValue != "")
				{
					// Если элемент отсутствует, то необходимо добавить
					main.Root.Add(xElem);
				}

				else if (element != null && !xElement.StartsWith("i") & newValue == "")
				{
					main.Root.Element(xElement).Remove();
				}

				else if (element != null)
				{
					// Если элемент существует, то обновляем его значение
					element.Value = newValue;
				}

			}
			else if (xOld == "" | !xOld.Contains("</R>") | xOld == null)
			{
				main.Add(new XElement("R", ""));
				main.Root.Add(xElem);
			}


			return main.ToString();

		}

		/// <summary>
		/// Adds the element or overwrites its text; empty values stay as empty elements, so every
		/// language written appears in the output.
		/// </summary>
		public static string WriteValueToXML(string xOld, string xElement, string newValue)
		{

			XElement xElem = new XElement(xElement, newValue);
			XDocument main = new XDocument();
			if (xOld != "" && xOld.Contains("</R>"))
			{
				main = XDocument.Parse(xOld);

				// Проверяем, существует ли элемент с заданным именем
				XElement element = main.Root.Element(xElement);

				if (element == null)
				{
					// Если элемент отсутствует, то добавляем
					main.Root.Add(xElem);
				}
				else
				{
					// Если элемент существует, то обновляем его значение
					element.Value = newValue;
				}
			}
			else if (xOld == "" | !xOld.Contains("</R>") | xOld == null)
			{
				main.Add(new XElement("R", ""));
				main.Root.Add(xElem);
			}


			return main.ToString();
		}




		public static List<XMLLangString> Quaberex_XMLToListFromStringApp(this string xml)
		{
			List<XMLLangString> returnCURRENT_LANGUAGE_XML_LIST = new List<XMLLangString>();

			foreach (var ulng in AppLanguageCollection)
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


			// Only this exact lowercase spelling is capitalized before lookup.
			if (LANG == "русский") { LANG = "Русский"; };
			string returnValue = "";


			if (val != "")
			{
				try
				{
					// Text without a closing tag, and text that fails to parse, both give "".
					if (val != null && val.Contains("</"))
					{
						XDocument data;

						data = XDocument.Parse(val);
						// Descendants searches the whole tree and the last match wins;
						// "<R><en>Hi</en></R>" with "en" gives "Hi".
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
		public static string GetResourceAsString(this string resource_tag)
		{
			// Falls back to the key itself when no string resource matches, so callers get the key
			// as text.
			return Application.Current.TryFindResource(resource_tag) as string ?? resource_tag;
		}

		/// <param name="en"> The enum</param>
		public static string GetDescription(this Enum en)
		{
			var type = en.GetType();
			var memInfo = type.GetMember(en.ToString());
			if (memInfo != null && memInfo.Length != 0)
			{
				var attrs = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
				if (attrs != null && attrs.Length != 0)
				{
					// The description is tried as a resource key first, falling back to the
					// description text.
					return ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description.GetResourceAsString() ?? ((System.ComponentModel.DescriptionAttribute)attrs[0]).Description;
				}
			}

			return en.ToString();

		}
		//=======================================================================
		//Простые нативные Расширения методов
		//=======================================================================
		public static string RemoveBads(this string in_string)
		{
			if (in_string == null) return null;

			// Separators become hyphens and brackets are dropped: "a/b.c[1]" gives "a-b-c1".
			return
				in_string
				.Replace("/", "-")
				.Replace("+", "-")
				.Replace("\\", "-")
				.Replace(".", "-")
				.Replace("^", "-")
				.Replace("[", "")
				.Replace("]", "");
			
		}
		//=======================================================================
		//Конец расширений методов
		//=======================================================================

	}

}

/*
 * Returns the DescriptionAttribute text on the enum field named by the value, or the value's name
 * when none is set; no resource lookup is tried.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace GarlaNix
{
	public static class EnumExtensions
	{
		public static string GetEnumDescription(Enum value)
		{
			DescriptionAttribute[] attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
			if (attributes != null && attributes.Any())
			{
				return attributes.First().Description;
			}
			return value.ToString();
		}
	}
}

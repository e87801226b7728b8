/*
 * Returns every value of an enum type as a typed list and throws ArgumentException when T is not
 * an enum. Values are unboxed as int, so an enum whose underlying type is not int fails the cast.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.Devices.Connection
{
	public class eNum
	{
		public static List<T> EnumToList<T>()
		{
			Type enumType = typeof(T);

			// Can't use type constraints on value types, so have to do check like this
			if (enumType.BaseType != typeof(System.Enum))
				throw new ArgumentException("T must be of type System.Enum");

			Array enumValArray = Enum.GetValues(enumType);

			List<T> enumValList = new List<T>(enumValArray.Length);

			foreach (int val in enumValArray)
			{
				enumValList.Add((T)Enum.Parse(enumType, val.ToString()));
			}

			return enumValList;
		} /* EnumToList() */
	}
}

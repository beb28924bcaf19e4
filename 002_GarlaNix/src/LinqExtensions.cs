/*
 * Copies any sequence into a new ObservableCollection in enumeration order, holding a lock on the
 * source object during the copy.
 */
using System.Collections.ObjectModel;

namespace GarlaNix
{
	public static class LinqExtensions
	{

		public static ObservableCollection<T> ToObservableCollection<T>(this System.Collections.Generic.IEnumerable<T> _LinqResult)
		{
			lock (_LinqResult)
				return new ObservableCollection<T>(_LinqResult);
		}
		//End ObservableCollection Конец
	}
}

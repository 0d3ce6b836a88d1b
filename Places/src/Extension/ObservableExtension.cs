/*
 * Copies any sequence into a new ObservableCollection in enumeration order, ready for list
 * bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Places.Extension
{
    public static class ObservableExtension
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            ObservableCollection<T> oc = new ObservableCollection<T>();
            // A null source yields an empty collection rather than an exception.
            if (source == null)
            {
                return oc;
            }

            foreach (T item in source)
            {
                oc.Add(item);
            }

            return oc;
        }
    }
}

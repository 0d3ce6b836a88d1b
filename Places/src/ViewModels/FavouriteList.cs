/*
 * Holds a settable list of strings in a property named list.
 */
using System.Collections.Generic;

namespace Places.ViewModels
{
   public class FavouriteList
    {
        public List<string> list { get; set; }
    }
}

using System.Collections.Generic;

namespace Places.ViewModels
{
   public class FavouriteList
    {
        public List<string> list { get; set; }
    }
}

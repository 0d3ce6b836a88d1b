/*
 * Declares async calls that fetch places near a point, square and popular-time results for a map
 * rectangle, and commune levels, plus an upload of a favourites list. Both services shown here
 * implement it.
 */
using Places.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Maps;

namespace Places.Services.Suggestion
{
    public interface ISuggestionService
    {
        Task<List<Place>> GetSuggestionsAsync(double latitude, double longitude);
        Task<List<SquareResult>> GetSquaresAsync(Position leftUp, Position bottomRight,DateTime startTime, DateTime endDate);
        Task<List<SquareResult>> GetPopularTimesAsync(Position leftUp, Position bottomRight, DateTime startTime);
        /// <summary>
        /// These defaults apply when a caller holds the interface type; both implementations
        /// declare the same values.
        /// </summary>
        Task<List<CommunesResult>> GetCommunesLevelAsync(DateTime startTime,int minutesRange = 999, int idRegion=121);

        Task<bool> UploadFavourites(List<string>  list);
    }
}

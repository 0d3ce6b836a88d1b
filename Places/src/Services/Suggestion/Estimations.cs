/*
 * Holds two result lists, one of commune results and one of square results.
 */
using Places.Models;
using System.Collections.Generic;

namespace Places.Services.Suggestion
{
    public class Estimations
    {
        public List<CommunesResult> comunes { get; set; }
        public List<SquareResult> squares { get; set; }
    }
}

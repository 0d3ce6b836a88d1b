/*
 * Builds the fake back-end content as nested anonymous objects, with property names spelled as
 * they appear in the payload. TestData.Build assembles users, places, zones and communes. Two
 * helpers fill in the fields common to every place and every zone cell. Dates that must stay
 * current are passed in or taken from today.
 */
using System;
using System.Linq;

namespace Places.Tests
{
    /// <summary>
    /// The API's data for the tests, with dates relative to now: places near the app's search
    /// point (one far away), today's events, and zone cells with daily readings near the zones
    /// map's first centre.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// A far-future end date, so the places that use it never expire during a test run.
        /// </summary>
        static readonly DateTime Long = new DateTime(2099, 12, 31, 22, 0, 0);

        /// <summary>
        /// Every place shares one fixed start date, ValidInvitationNumber = true and SuggestionType
        /// = 1. Only the arguments vary. The coordinates become a two-element Location array.
        /// </summary>
        internal static object Place(string id, string name, string description, string address, double lat, double lon, DateTime end, int confirmed, int interested, int estimation)
        {
            return new
            {
                Id = id,
                name,
                Description = description,
                Address = address,
                Location = new[] { lat, lon },
                StartDate = new DateTime(2020, 1, 1, 8, 0, 0),
                EndDate = end,
                ConfirmedInvitationNumber = confirmed,
                InterestedInvitationNumber = interested,
                ParticipationEstimation = estimation,
                ValidInvitationNumber = true,
                SuggestionType = 1
            };
        }

        /// <summary>
        /// hourLevels is a flat list of hour/level pairs. For example, 0, 2, 8, 3, 18, 4 gives the
        /// readings (0, 2), (8, 3) and (18, 4). An odd last value is dropped, because the pair
        /// count is Length / 2, rounded down.
        /// </summary>
        static object Zone(string id, double lat, double lon, params int[] hourLevels)
        {
            // p2 lies 0.005 degrees south and east of p1. So z1, z2, z3 and z4 tile a two-by-two
            // grid: z1's p2 sits at z3's latitude and z2's longitude.
            return new
            {
                id,
                name = "Zona " + id,
                p1 = new[] { lat, lon },
                p2 = new[] { lat - 0.005, lon + 0.005 },
                readings = Enumerable.Range(0, hourLevels.Length / 2).Select(i => new { hour = hourLevels[2 * i], level = hourLevels[2 * i + 1] })
            };
        }

        /// <summary>
        /// soonEnd: the end of the event "Cierre Feria Navideña", today.
        /// </summary>
        public static object Build(DateTime soonEnd)
        {
            // p2 ends at 23:59 today and p4 ends at soonEnd. The remaining places use the far-off
            // end date.
            return new
            {
                users = new[]
                {
                    new { login = AppFixture.UserName, password = AppFixture.Password, firstName = "Camila", lastName = "Rojas", phone = "+56912345678", langKey = "es" },
                    new { login = "pedro@places.cl", password = "pedro5678", firstName = "Pedro", lastName = "Soto", phone = "+56987654321", langKey = "es" }
                },
                places = new[]
                {
                    Place("p1", "Feria del Libro Providencia", "Editoriales independientes y lecturas.", "Av. Providencia 2124", -33.4262, -70.6148, Long, 320, 900, 4),
                    Place("p2", "Concierto Parque Bustamante", "Música en vivo al aire libre.", "Parque Bustamante s/n", -33.4420, -70.6320, DateTime.Today.AddHours(23).AddMinutes(59), 150, 400, 3),
                    Place("p3", "Mercado Orgánico Ñuñoa", "Productores locales y comida.", "Plaza Ñuñoa", -33.4569, -70.5978, Long, 75, 210, 2),
                    Place("p4", "Cierre Feria Navideña", "Último día de la feria.", "Pío Nono 100", -33.4330, -70.6350, soonEnd, 40, 95, 1),
                    Place("p5", "Festival de Valparaíso", "Lejos de Santiago.", "Av. Brasil 1", -33.0472, -71.6127, Long, 500, 1200, 5),
                    Place("p6", "Feria Pudahuel", "Feria libre de fin de semana.", "Av. La Estrella 500", -33.3250, -70.8320, Long, 210, 380, 3)
                },
                zones = new[]
                {
                    Zone("z1", -33.3161, -70.8424, 0, 2, 8, 3, 18, 4),
                    Zone("z2", -33.3161, -70.8374, 8, 1, 19, 5),
                    Zone("z3", -33.3211, -70.8424, 0, 1, 10, 3),
                    Zone("z4", -33.3211, -70.8374, 0, 5, 8, 2, 21, 3),
                    Zone("z9", -33.0472, -71.6127, 0, 5)
                },
                communes = new object[]
                {
                    new { id = "13124", name = "Pudahuel", idRegion = 121, center = new[] { -33.4400, -70.7600 }, zones = new[] { "z1", "z3" } },
                    new { id = "13125", name = "Quilicura", idRegion = 121, center = new[] { -33.3600, -70.7300 }, zones = new[] { "z2", "z4" } },
                    new { id = "5101", name = "Valparaíso", idRegion = 51, center = new[] { -33.0472, -71.6127 }, zones = new[] { "z9" } }
                }
            };
        }
    }
}

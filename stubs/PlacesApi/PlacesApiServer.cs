// Stand-in for the Places app's web API (not the real server): routes under /api/, answered from
// in-memory state loaded from a JSON data file (--data <path>, default sample-data.json beside
// the assembly). Zone readings recur daily: each reading (hour, level) covers that whole hour of
// every date.
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;

namespace PlacesApi
{
    public static class PlacesApiServer
    {
        const string LoginTaken = "El correo electrónico ya está registrado";
        const string MailUnknown = "El correo electrónico no está registrado";

        /// <summary>Builds the (not yet started) server for a data file and a URL such as http://127.0.0.1:0.</summary>
        public static WebApplication Build(string dataPath, string url)
        {
            return Build(new[] { "--data", dataPath, "--urls", url });
        }

        /// <summary>Builds the (not yet started) server; reads --data and --urls from args.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            var dataPath = builder.Configuration["data"];
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            }
            var data = JsonConvert.DeserializeObject<ApiData>(File.ReadAllText(dataPath)) ?? new ApiData();

            var app = builder.Build();
            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("PlacesApi listening on " + string.Join(" ", app.Urls)));
            Map(app, data);
            return app;
        }

        static void Map(WebApplication app, ApiData data)
        {
            var tokens = new ConcurrentDictionary<string, UserRecord>();
            var favourites = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            var api = app.MapGroup("/api");

            api.MapPost("/authenticate", async (HttpRequest req) =>
            {
                var body = await Read<Credentials>(req);
                var user = FindUser(data, body?.Username);
                if (user == null || user.Password != body.Password)
                {
                    return Results.StatusCode(401);
                }
                var token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
                tokens[token] = user;
                return Json(new Dictionary<string, string> { ["id_token"] = token });
            });

            api.MapPost("/register", async (HttpRequest req) =>
            {
                var user = await Read<UserRecord>(req);
                lock (data)
                {
                    if (FindUser(data, user.Login) != null)
                    {
                        return Text(400, LoginTaken);
                    }
                    data.Users.Add(user);
                }
                return Results.StatusCode(201);
            });

            api.MapPost("/account/reset-password/init", async (HttpRequest req) =>
            {
                var body = await Read<UserRecovery>(req);
                return FindUser(data, body?.Mail) != null ? Results.Ok() : Text(400, MailUnknown);
            });

            // Everything below needs "Authorization: Bearer <id_token>".
            var secured = api.MapGroup("").AddEndpointFilter(async (ctx, next) =>
            {
                var header = ctx.HttpContext.Request.Headers.Authorization.ToString();
                var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header.Substring(7).Trim() : null;
                if (token == null || !tokens.TryGetValue(token, out var user))
                {
                    return Results.StatusCode(401);
                }
                ctx.HttpContext.Items["user"] = user;
                return await next(ctx);
            });

            secured.MapGet("/account", (HttpContext ctx) =>
            {
                var u = (UserRecord)ctx.Items["user"];
                return Json(new { login = u.Login, firstName = u.FirstName, lastName = u.LastName, phone = u.Phone, langKey = u.LangKey });
            });

            secured.MapGet("/search-near-to-point", (HttpRequest req) =>
            {
                var q = req.Query;
                var lat = Number(q["lat1"]);
                var lon = Number(q["lon1"]);
                var found = data.Places.Where(p => p.Location?.Length >= 2 && Km(lat, lon, p.Location[0], p.Location[1]) <= 100);
                var sort = q["sort"].ToString().Split(',');
                var prop = typeof(Place).GetProperty(sort[0].Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (prop != null)
                {
                    var desc = sort.Length > 1 && sort[1].Trim().Equals("desc", StringComparison.OrdinalIgnoreCase);
                    found = desc ? found.OrderByDescending(p => prop.GetValue(p)) : found.OrderBy(p => prop.GetValue(p));
                }
                if (int.TryParse(q["size"], out var size) && size >= 0)
                {
                    found = found.Take(size);
                }
                return Json(found.ToList());
            });

            secured.MapPost("/search-dsi-in-range-square", async (HttpRequest req) =>
            {
                var s = await Read<SquareSearch>(req);
                var start = Date(s.StartDate);
                var end = start.AddMinutes(s.MinutesRange);
                var result = new List<SquareResult>();
                foreach (var z in ZonesIn(data, s))
                {
                    var level = MaxLevel(new[] { z }, start, end);
                    if (level != null)
                    {
                        result.Add(new SquareResult { id = z.Id, name = z.Name, p1 = z.P1, p2 = z.P2, level = level.ToString() });
                    }
                }
                foreach (var p in data.Places)
                {
                    if (p.Location?.Length >= 2 && Overlaps(s, p.Location, p.Location)
                        && p.StartDate < end && (p.EndDate ?? p.StartDate) >= start)
                    {
                        result.Add(new SquareResult
                        {
                            id = p.Id, name = p.Name, p1 = p.Location, p2 = p.Location,
                            level = p.ParticipationEstimation.ToString(CultureInfo.InvariantCulture), eventData = p
                        });
                    }
                }
                return Json(result);
            });

            secured.MapPost("/popular-times", async (HttpRequest req) =>
            {
                var s = await Read<SquareSearch>(req);
                var start = Date(s.StartDate);
                var zones = ZonesIn(data, s).ToList();
                var result = new List<SquareResult>();
                for (var h = 0; h < 24; h++)
                {
                    var hour = start.Date.AddHours(h);
                    var level = MaxLevel(zones, hour, hour.AddHours(1));
                    if (level != null)
                    {
                        result.Add(new SquareResult { id = h.ToString(CultureInfo.InvariantCulture), level = level.ToString(), date = hour });
                    }
                }
                return Json(result);
            });

            secured.MapPost("/communes-level-in-range", async (HttpRequest req) =>
            {
                var s = await Read<CommunesSearch>(req);
                var start = Date(s.StartDate);
                var end = start.AddMinutes(s.MinutesRange);
                var result = data.Communes.Where(c => c.IdRegion == s.IdRegion).Select(c => new CommunesResult
                {
                    id = c.Id, name = c.Name, center = c.Center,
                    level = (MaxLevel(data.Zones.Where(z => c.Zones.Contains(z.Id)), start, end) ?? 1).ToString()
                });
                return Json(result.ToList());
            });

            secured.MapPost("/favouriteList", async (HttpContext ctx) =>
            {
                var body = await Read<FavouriteList>(ctx.Request);
                favourites[((UserRecord)ctx.Items["user"]).Login] = body.list ?? new List<string>();
                return Results.Ok();
            });

            secured.MapGet("/favouriteList", (HttpContext ctx) =>
            {
                var list = favourites.GetValueOrDefault(((UserRecord)ctx.Items["user"]).Login) ?? new List<string>();
                return Json(new FavouriteList { list = list });
            });
        }

        static UserRecord FindUser(ApiData data, string login)
        {
            lock (data)
            {
                return data.Users.FirstOrDefault(u => login != null && string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase));
            }
        }

        static IEnumerable<Zone> ZonesIn(ApiData data, SquareSearch s)
        {
            return data.Zones.Where(z => Overlaps(s, z.P1, z.P2));
        }

        /// <summary>Whether the box with corners a and b ([lat, lon]) meets the searched rectangle (either corner order).</summary>
        static bool Overlaps(SquareSearch s, double[] a, double[] b)
        {
            return Math.Min(a[0], b[0]) <= Math.Max(s.P1Lat, s.P2Lat) && Math.Max(a[0], b[0]) >= Math.Min(s.P1Lat, s.P2Lat)
                && Math.Min(a[1], b[1]) <= Math.Max(s.P1Lon, s.P2Lon) && Math.Max(a[1], b[1]) >= Math.Min(s.P1Lon, s.P2Lon);
        }

        /// <summary>Highest level among readings whose hour overlaps [start, end) on any date; null if none.</summary>
        static int? MaxLevel(IEnumerable<Zone> zones, DateTime start, DateTime end)
        {
            var levels = zones.SelectMany(z => z.Readings).Where(r => Covers(r.Hour, start, end)).Select(r => r.Level).ToList();
            return levels.Count == 0 ? null : levels.Max();
        }

        static bool Covers(int hour, DateTime start, DateTime end)
        {
            if (end <= start)
            {
                return false;
            }
            if (end - start >= TimeSpan.FromDays(1))
            {
                return true;
            }
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                var from = day.AddHours(hour);
                if (from < end && from.AddHours(1) > start)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Great-circle distance in km (haversine).</summary>
        static double Km(double lat1, double lon1, double lat2, double lon2)
        {
            double Rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        /// <summary>A number written with '.' as the decimal separator.</summary>
        static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>startDate is local wall-clock time, e.g. 2026-12-13T14:00:00.</summary>
        static DateTime Date(string text)
        {
            return DateTime.Parse(text, CultureInfo.InvariantCulture);
        }

        static async Task<T> Read<T>(HttpRequest req) where T : class
        {
            using var reader = new StreamReader(req.Body, Encoding.UTF8);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        static IResult Json(object value)
        {
            return Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8);
        }

        static IResult Text(int status, string message)
        {
            return Results.Text(message, "text/plain; charset=utf-8", Encoding.UTF8, status);
        }
    }
}

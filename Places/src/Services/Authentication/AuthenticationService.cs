/*
 * Every call builds a new HttpClient, based at App.Settings.URL and accepting JSON, then sends a
 * JSON-serialized body. Login, register and recovery go without authorization. GetUserInfoAsync
 * adds the bearer token from AppSettings.User. Every step runs inside a try, so no method throws:
 * a failure becomes a Token's Error, a message string or null.
 */
using Newtonsoft.Json;
using Places.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Places.Services.Authentication
{
    /// <summary>
    /// Account calls to the web API at App.Settings.URL. Register and recovery answer "OK" or the
    /// server's message; a failed login gives a Token with Error set.
    /// </summary>
    class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Each call overwrites this with a fresh client; no method reads the previous one.
        /// </summary>
        HttpClient client;

        public async Task<Token> LoginAsync(string userName, string password)
        {
            try
            {
                client = CreateClient(false);
                var json = new User { UserName = userName, Password = password };
                var content = new StringContent(JsonConvert.SerializeObject(json), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("authenticate", content);
                // The body is read before the status check so that a failure can report the
                // server's own text.
                var resp = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<Token>(resp);
                }
                // An empty error body falls back to the reason phrase. For example, a 401 with no
                // body gives Error "Unauthorized".
                return new Token { Error = string.IsNullOrEmpty(resp) ? response.ReasonPhrase : resp };
            }
            catch (Exception e)
            {
                // Network failures, unreadable JSON and bad base URLs all end here as a message.
                return new Token { Error = e.Message };
            }
        }

        public Task<string> RegisterAsync(UserRegister user)
        {
            return PostAsync("register", user);
        }

        public Task<string> RecoveryAsync(UserRecovery recovery)
        {
            return PostAsync("account/reset-password/init", recovery);
        }

        public async Task<UserRegister> GetUserInfoAsync()
        {
            try
            {
                client = CreateClient(true);
                var response = await client.GetAsync("account");
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<UserRegister>(await response.Content.ReadAsStringAsync());
                }
                // Any non-success status gives null, the same as an exception does, so callers
                // cannot tell the two apart.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        async Task<string> PostAsync(string uri, object body)
        {
            try
            {
                client = CreateClient(false);
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                var response = await client.PostAsync(uri, content);
                if (response.IsSuccessStatusCode)
                {
                    // On success only "OK" is returned; the response body is not read.
                    return "OK";
                }
                var resp = await response.Content.ReadAsStringAsync();
                // Same fallback as login: the server's body if there is one, else the reason
                // phrase.
                return string.IsNullOrEmpty(resp) ? response.ReasonPhrase : resp;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        static HttpClient CreateClient(bool authorized)
        {
            var client = new HttpClient();
            // Relative paths such as "authenticate" resolve against this base. If the base does
            // not end in a slash, its last path segment is replaced instead of kept.
            client.BaseAddress = new Uri(App.Settings.URL);
            client.DefaultRequestHeaders.Clear();
            if (authorized)
            {
                // The token is read at call time. If the user or token is null, this throws, and
                // the caller's catch returns null.
                client.DefaultRequestHeaders.Add("Authorization", @"Bearer " + AppSettings.User.Token.Id_token);
            }
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }
    }
}

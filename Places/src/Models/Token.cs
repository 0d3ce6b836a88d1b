/*
 * Holds a token string and an error text.
 */
namespace Places.Models
{
    public class Token
    {
        public string Id_token { get; set; }

        public string Error { get; set; }
    }
}

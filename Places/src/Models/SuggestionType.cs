/*
 * The two kinds of suggestion: restaurant or event.
 */
namespace Places.Models
{
    public enum SuggestionType
    {
        Restaurant,
        Event
    }
}

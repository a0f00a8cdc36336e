/*
 * Names eleven standard user folders; declared order gives Contacts 0 through Videos 10.
 */
namespace HeicConverter.Helpers
{
    public enum KnownFolder
    {
        Contacts,
        Desktop,
        Documents,
        Downloads,
        Favorites,
        Links,
        Music,
        Pictures,
        SavedGames,
        SavedSearches,
        Videos
    }
}

/// <summary>
/// Constants for the more-games feature: paths for the cached data and the remote list and image
/// locations.
/// </summary>
public class APIUrl {
    // URLs
    public const string MORE_GAMES_RESOURCE_URL = "MoreGames/CachedJSON/games";
    public const string MORE_GAMES_IMAGE_RESOURCE_URL = "MoreGames/CachedImage/";
    public const string MORE_GAMES_IMAGE_URL = "https://www.games.example/common/images/";
    public const string MORE_GAMES_URL = "https://www.games.example/common/more.php";
}

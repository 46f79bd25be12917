/// <summary>
/// What a post to the player's timeline says; LeaderboardDataManager.ShareScore fills it.
/// </summary>
public class ShareLink
{
    public string contentTitle;
    public string contentDescription;
}

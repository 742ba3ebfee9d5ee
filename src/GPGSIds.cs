// This file is auto-generated. Order of resources on Google Play Games website must be
// IDENTICAL (including the order) to the order in the file
// 'PlayGamesServices/Editor/ResourcesIds.txt'. If you are using Unity's Editor Coroutines from package manager
// press 'ctrl + alt + g' to generate file, otherwise use 'Window->Google Play Games->Generate resource
// ids' menu item.

public static class GPGSIds
{
    /// <summary>
    /// This file is regenerated from the resource list, so manual edits here are overwritten.
    /// </summary>
    public const string leaderboard_newleaderboard = "YOUR_LEADERBOARD_ID";
}

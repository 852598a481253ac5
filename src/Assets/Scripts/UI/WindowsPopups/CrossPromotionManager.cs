/*
 * Keeps the games listed in the MoreGames popup. It can leave out the running game, which it
 * recognises because its Play Store link contains this app's identifier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//The studio's other games, shown in the MoreGames popup
public class CrossPromotionManager : MSingleton<CrossPromotionManager>
{
    public List<MoreGamesEntry> games = new List<MoreGamesEntry>();

    public List<MoreGamesEntry> GetListOfAvailableGames(bool excludeThisGame)
    {
        if (!excludeThisGame)
            return games.ToList();

        return games.Where(o => !IsThisGame(o)).ToList();
    }

    static bool IsThisGame(MoreGamesEntry entry)
    {
        // An entry with an empty Play Store link never counts as this game, so it is always kept.
        return !string.IsNullOrEmpty(entry.playstoreUrl) && entry.playstoreUrl.Contains(Application.identifier);
    }
}

/*
 * Holds the game's player-facing English texts as fields of one object. GameManager keeps that
 * object in _myLanguage, and the screens read their labels and popup buttons from it, such as YES
 * and NO.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts, in English.
/// </summary>
public class Language {

    public string LEVEL = "Level";
    public string YES = "Yes";
    public string NO = "No";
    public string OK = "OK";
    public string CONTINUE = "Continue";
    /// <summary>
    /// Holds five cheers for a right guess. Code that picks one by index must stay within this
    /// count.
    /// </summary>
    public List<string> CONG_ARRAY = new List<string>() { "Awesome!", "Brilliant!", "Well done!", "Superb!", "Great!" };
    public string GUESSED_IT_RIGHT = "You guessed it right!";
    /// <summary>
    /// Shown once every level of a pack has been guessed.
    /// </summary>
    public string GUESSED_ALL = "You have guessed all the players of this pack. New levels are coming soon!";

    public string MAIN = "Main";
    public string BATSMEN = "Batsmen";
    public string BOWLERS = "Bowlers";
    public string CAPTAIN = "Captain";
    public string ALL = "All";
    public string UNLOCK = "Unlock";
    public string PACKS = "Pack";
    public string HINTS = "Hints";
    public string CURRENT_HINT_BALANCE = "Current hint balance";
    /// <summary>
    /// These numbers repeat GameManager's BOMB, REVEAL and LEVEL_SKIP costs and are not computed
    /// from them.
    /// </summary>
    public string BOMB_COST_10_HINTS = "Bomb costs 10 hints";
    public string REVEAL_COST_5_HINTS = "Reveal costs 5 hints";
    public string SKIP_COST_20_HINTS = "Skip costs 20 hints";
    public string RESTORE_PURCHASES = "Restore purchases";
    public string PURCHASE_CONFIRMATION = "Do you want to buy this item?";

    /// <summary>
    /// There is one offer per pack, in the same order as the four pack ids in GameManager.
    /// </summary>
    public string UNLOCK_ALL_MAIN_PACK = "You have played all the free levels. Unlock the whole main pack?";
    public string UNLOCK_ALL_BATSMEN_PACK = "You have played all the free levels. Unlock the whole batsmen pack?";
    public string UNLOCK_ALL_BOWLERS_PACK = "You have played all the free levels. Unlock the whole bowlers pack?";
    public string UNLOCK_ALL_CAPTAIN_PACK = "You have played all the free levels. Unlock the whole captain pack?";
    public string UNLOCK_MAIN_PACK = "Unlock main pack";
    public string UNLOCK_BATSMEN_PACK = "Unlock batsmen pack";
    public string UNLOCK_BOWLER_PACK = "Unlock bowlers pack";
    public string UNLOCK_CAPTAIN_PACK = "Unlock captain pack";
    public string UNLOCK_ALL_PACKS = "Unlock all packs";

    // "%" is replaced with the pack's name while checking, "%s" while downloading.
    public string NEW_LEVELS_CHECKING = "Looking for new % levels...";
    /// <summary>
    /// Ends with a space so that a progress value can follow directly.
    /// </summary>
    public string NEW_LEVELS_DOWNLOADING = "Downloading new %s levels: ";
    public string NEW_LEVELS_LOADED = "New levels are ready!";
    public string NO_NEW_LEVELS = "No new levels yet.";
}

/*
 * Provides static helpers that send named events to Unity Analytics and to Facebook app events,
 * plus the event-name constants callers pass to them. Report sends a custom event with no
 * parameters. The two Facebook overloads send the event alone or with a content ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

using Facebook.Unity;

public class AnalyticsService
{    
    /// <summary>
    /// Every constant below repeats this prefix inside its own literal.
    /// </summary>
    public const string GAME_NAME = "QUBELY";

    public const string MORE_GAME_SCENE = "QUBELY - More Games";
    public const string MENU_SCENE = "QUBELY - Menu";
    public const string GAME_OVER_SCENE = "QUBELY - Game Over";
    public const string GAME_PLAY_SCENE = "QUBELY - Game Play";
    public const string PAUSE_SCENE = "QUBELY - Pause";
    public const string LANGUAGE_SCENE = "QUBELY - Language";
    public const string STAT_SCENE = "QUBELY - Stat";
    public const string REVIVAL_SCENE = "QUBELY - Revival Game Play";
    public const string TUTORIAL_SCENE = "QUBELY - Tutorial Mode";
    public const string PURCHASE_SCENE = "QUBELY - Purchase Scene";
    
    public const string NORMAL_SCORE_SHARED = "QUBELY - Score_Shared";
    public const string FB_STAR_GIVEN = "QUBELY - FB_Star_Given";
    public const string FB_FRIEND_INVITE = "QUBELY - FB_Invite";
    public const string FB_CHALLENGE = "QUBELY - FB_Challenge";
    public const string FB_POST = "QUBELY - FB_Posted";
    public const string FB_LOGIN_ONCE = "QUBELY - FB_Login";

    public const string RATE_BUTTON_EVENT = "QUBELY - Rate button clicked";
    public const string RATE_POPUP_EVENT = "QUBELY - Rate pop up clicked";
    public const string MORE_GAMES_EVENT = "QUBELY - More Games button clicked";

    /// <summary>
    /// Reports event for a specific scene.
    /// </summary>
    /// <param name="sceneName">Scene name.</param>
    public static void Report(string sceneName)
    {
        // The cast selects the dictionary overload of CustomEvent, and the null sends the event
        // with no parameters.
        Analytics.CustomEvent(sceneName, (IDictionary<string, object>)null);
    }

    public static void ReportEventToFacebook(string eventName)
    {
        FB.LogAppEvent (eventName);
    }

    public static void ReportEventToFacebook(string eventName, string eventContent)
    {
        var eventParam = new Dictionary<string, object>();
        // The content string goes under Facebook's standard "fb_content_id" parameter, and
        // valueToSum is left null.
        eventParam["fb_content_id"] = eventContent;
        FB.LogAppEvent (eventName, null, eventParam);
    }
}

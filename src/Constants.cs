/*
 * Holds shared player-facing text as static string fields that other scripts read, such as the
 * prompts, titles and countdown format used by EggHatchingController. The entries with {0}-style
 * placeholders are composite format strings for string.Format.
 */
using UnityEngine;

public class Constants : MonoBehaviour
{
    /// <summary>
    /// {0} takes the amount when the text is passed through string.Format.
    /// </summary>
    public static string DOUBLE_FISH_WITH_FORMAT = "{0} extra fish received!";
    public static string PROMPT_NOT_ENOUGH_FISH_MSG = "You need more fish for this buddy!";
    public static string PROMPT_NOT_ENOUGH_FISH_MSG_IGLOO = "You need more fish to recruit!";

    public static string FB_URL = string.Empty;
    public static string PUSH_NOTIFICATION_MSG = "Your new buddy is waiting you at the igloo! Come meet him!";
    public static string PUSH_NOTIFICATION_KEY = "PUSH_NOTIFICATION_KEY";

    public static string SHARE_COMPLETED = "A new BUDDY has joined you!";
    public static string HATCH_COMPLETED = "New Buddy is waiting you at Igloo";
    public static string PROMPT_IGLOO_INFO = "50 fish to recruit. \n3 Hours to wait. \n120 fish to speed up.";

    public static string IGLOO_REQUIRED = "\nFind this buddy in the igloo";
    public static string ACHIEVEMENT_REQUIRED = "Complete Achievement to Unlock";
    public static string REPEATED_CHARACTER = "\nOpps! Buddy already joined";

    public static string FIND_NEW_BUDDIES_TITLE = "FIND NEW\nBUDDIES";
    public static string FIND_NEW_BUDDIES = "FIND NEW BUDDIES\nBY THE IGLOO";

    public static string HATCH_READY_MSG = "Let’s check out!";
    public static string HATCH_READY_MSG_TITLE = "A NEW PENGUIN\nHAS ARRIVED!";
    /// <summary>
    /// Hours, minutes and seconds are each zero-padded to two digits, so 1 h 5 min 9 s shows as
    /// 01:05:09. The caller passes TimeSpan.Hours, which leaves out whole days.
    /// </summary>
    public static string TIME_LEFT = "{0:00}:{1:00}:{2:00}";

}

using UnityEngine;

/// <summary>
/// One buddy. Whether it is unlocked is kept in PlayerPrefs under its name, as bool.ToString text.
/// </summary>
public class Character : MonoBehaviour
{
    public bool notHatchable;
    public bool unlockedAtStart;

    private const string UNLOCKED_KEY = "TRI_CON_CHARACTER_UNLOCKED_";

    public bool isUnlocked
    {
        get
        {
            return PlayerPrefs.GetString(UNLOCKED_KEY + gameObject.name, unlockedAtStart.ToString()) == true.ToString();
        }
        set
        {
            PlayerPrefs.SetString(UNLOCKED_KEY + gameObject.name, value.ToString());
            PlayerPrefs.Save();
        }
    }
}

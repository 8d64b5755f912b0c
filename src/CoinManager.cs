using UnityEngine;

/// <summary>
/// The player's fish, kept in PlayerPrefs so a restart keeps them; the first start begins with
/// initialCoins.
/// </summary>
public class CoinManager : MonoBehaviour
{
    public static CoinManager Instance;
    public int initialCoins;

    private const string COINS_KEY = "TRI_CON_COINS";

    void Awake()
    {
        Instance = this;
    }

    public int Coins
    {
        get { return PlayerPrefs.GetInt(COINS_KEY, initialCoins); }
    }

    public void RemoveCoins(int amount)
    {
        PlayerPrefs.SetInt(COINS_KEY, Coins - amount);
        PlayerPrefs.Save();
    }
}

using UnityEngine;

/// <summary>
/// Holds the buddies' GameObjects, each with a Character.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public static CharacterManager Instance;
    public GameObject[] characters;

    void Awake()
    {
        Instance = this;
    }
}

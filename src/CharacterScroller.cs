using UnityEngine;

/// <summary>
/// Shows one buddy at a time, currentCharacter counted from 0, and turns it slowly about its up axis.
/// </summary>
public class CharacterScroller : MonoBehaviour
{
    public static CharacterScroller Instance;
    public int currentCharacter;
    public float rotateSpeed = 20f;

    private bool isRotating = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ShowCurrentCharacter();
    }

    void Update()
    {
        if (isRotating)
        {
            CurrentCharacter.transform.Rotate(Vector3.up * Time.deltaTime * rotateSpeed, Space.Self);
        }
    }

    private GameObject CurrentCharacter
    {
        get { return CharacterManager.Instance.characters[currentCharacter]; }
    }

    public void StopRotateAndReset()
    {
        isRotating = false;
        CurrentCharacter.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Shows buddy number characterNumber, counted from 1, unlocks it and turns it again.
    /// </summary>
    public void SnapToNewCharacter(int characterNumber)
    {
        currentCharacter = characterNumber - 1;
        ShowCurrentCharacter();
        UnlockButton(true);
        isRotating = true;
    }

    /// <summary>
    /// Sets whether the buddy on show is unlocked.
    /// </summary>
    public void UnlockButton(bool isUnlocked)
    {
        CurrentCharacter.GetComponent<Character>().isUnlocked = isUnlocked;
    }

    private void ShowCurrentCharacter()
    {
        for (int i = 0; i < CharacterManager.Instance.characters.Length; i++)
        {
            CharacterManager.Instance.characters[i].SetActive(i == currentCharacter);
        }
    }
}

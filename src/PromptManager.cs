using System.Collections;
using WellaZo;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Single pop-up panel that shows one message at a time; requests made while one is open are
/// dropped, not queued.
/// </summary>
public class PromptManager : MonoBehaviour
{
    public static PromptManager Instance;
    // Refrence to the animator
    Animator animator;

    //Message holder is used to alter the message within the prompt
    public Text messageHolder;


    //The panel that varies with the length of the message.
    public GameObject prompt;

    //The button that is active only with large prompt.
    public GameObject button;

    //Can be large or small.
    public const float largePromptHeight = 350;
    public const float smallPromptHeight = 200;

    /// <summary>
    /// Set when a message opens and cleared only by onCloseMessage.
    /// </summary>
    bool isPrompting = false;
    void Start()
    {
        //Store the animator in the animator variable.
        animator = GetComponent<Animator>();

        // EggHatchingController.Instance must already be set when this Start runs.
        if (EggHatchingController.Instance.hatchState == HatchState.Completed) {
            OnShowMessage(Constants.HATCH_COMPLETED, 2);
        }
    }


    void Update()
    {
      
    }

    // Message and Time i.e. how many sec should the message be visible.
    public void OnShowMessage(string message, float time)
    {
        if (isPrompting) {
            return;
        }

        StartCoroutine(showMessage(message, time));
    }


    /// <summary>
    /// time &gt;= 0 gives the short panel with no button, closing by itself after time seconds;
    /// time &lt; 0 gives the tall panel with its button, open until onCloseMessage is called.
    /// </summary>
    IEnumerator showMessage(string message, float time)
    {
        isPrompting = true;
        //Store the RectTransform of the main panel
        RectTransform rect = prompt.GetComponent<RectTransform>();

        //Pass in the message to the messageholder.
        messageHolder.text = message;

        //Trigger the animation to come out.
        animator.SetTrigger("ShowMessage");

        //If time >= 0, use the small prompt and invoke onCloseMessage method after the given number of seconds.
        //if time is < 0 show large prompt and show the close button.
        if (time >= 0)
        {
            //Set the height of the prompt to the smaller height
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, smallPromptHeight);

            //Deactivate the button
            button.SetActive(false);

            yield return new WaitForSeconds(time);
            onCloseMessage();
        }
        else
        {
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, largePromptHeight);
            button.SetActive(true);
            yield return null;
        }

    }


    // Close the message
    public void onCloseMessage()
    {
        // Clearing the flag lets the next OnShowMessage through.
        isPrompting = false;
        //Set the trigger parameter in animator.
        animator.SetTrigger("HideMessage");
        //Clear the message text.
        messageHolder.text = string.Empty;
    }

    void Awake()
    {
        //If an instance is present and it is not this, Destroy itself that there is only one instance of current Script
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            //DontDestroyOnLoad is used to not destory the object when moved to next scene
            DontDestroyOnLoad(gameObject);
        }
    }
}

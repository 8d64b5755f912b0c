/*
 * Keeps one persistent Facebook helper that starts the SDK, logs the player in and posts a feed
 * share. OnShare logs in first when needed: AuthenticateFB asks for read permissions,
 * ReadAuthCallback then asks for publish permissions, and AuthCallback calls OnShare again with
 * the shareURI field. A share that is neither cancelled nor in error shows a message and unlocks a
 * character two seconds later.
 */
using Facebook.Unity;
using WellaZo;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBShareManager : MonoBehaviour
{
    public static FBShareManager Instance;
    List<string> readPerms = new List<string>() { "public_profile", "email", "user_friends" };
    List<string> publishPerms = new List<string>() { "publish_actions" };
    private void Awake()
    {
        //If an instance is present and it is not this, Destroy itself that there is only one instance of current Script
        if (Instance)
        {
            // A duplicate removes its object, but the SDK check below still runs in this call.
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        if (!FB.IsInitialized)
        {
            // Init runs only while the SDK is not ready; otherwise only the app activation is
            // logged.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // A time scale of 0 pauses time-based updates while the SDK covers the game, and 1
            // resumes them.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    // Use this for initialization
    void Start()
    {      
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AuthenticateFB()
    {
        if (!FB.IsLoggedIn)
        {
            // When the player is already logged in, nothing happens.
            FB.LogInWithReadPermissions(readPerms, ReadAuthCallback);
        }
    }
    void ReadAuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // Publish permissions are asked for only after the read login has succeeded.
            FB.LogInWithPublishPermissions(publishPerms, AuthCallback);
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }

    void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            // The share after login uses the shareURI field, not the url given to the earlier
            // OnShare call, so shareURI must be set first.
            OnShare(shareURI);
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }
    public string shareURI;
    public void OnShare(string url)
    {
        if (!FB.IsLoggedIn)
        {
            AuthenticateFB();
        }
        else
        {
            FB.FeedShare(
                string.Empty,
                new Uri(url),
                "Penny Buddy",
                "Hey there,I have captured a fish",
                "Hey there,I have captured a fish",
                null,
                string.Empty,
                OnShareCallback);
        }
    }
    private void OnShareCallback(IShareResult result)
    {
        // A cancelled or failed share only logs, so no character is unlocked.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log("ShareLink success!");
            PromptManager.Instance.OnShowMessage(Constants.SHARE_COMPLETED, 2);
            // Invoke finds the method by its name, so renaming UnlockCharacter needs this string
            // changed too.
            Invoke("UnlockCharacter", 2);
            
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
            PromptManager.Instance.OnShowMessage(Constants.SHARE_COMPLETED, 2);
            Invoke("UnlockCharacter", 2);
        }
    }

    private void UnlockCharacter()
    {
        CharacterScroller.Instance.UnlockButton(true);
    }
}

/*
 * Runs a timed egg-hatching cycle for an igloo screen and keeps its progress in PlayerPrefs so it
 * survives restarts. Paying coins in OnStartHatching stores a hatching flag and a ready time. Each
 * Update re-derives hatchState (Idle, Hatching or Completed) from those stored values and switches
 * buttons, particles and titles to match. A speed-up, paid with coins or a rewarded ad, stores the
 * current time as the ready time. GetRandomCharacter then clears the flags, plays the egg
 * animation and, 1.5 s later, picks a hatchable character and snaps the scroller to it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EasyMobile;



namespace WellaZo
{
    public class EggHatchingController : MonoBehaviour
    {
        #region Properties && Enums

        /// <summary>
        /// CheckState recomputes this on Awake and every Update, so a value set in the Inspector
        /// lasts only until the first check.
        /// </summary>
        public HatchState hatchState;

        /// <summary>
        /// OnStartHatching combines hours, minutes and seconds into one wait, so the defaults 1, 0,
        /// 0 make the egg ready one hour after paying.
        /// </summary>
        [Header("Daily Reward Config")]
        [Tooltip("Number of hours between 2 rewards")]
        public int rewardIntervalHours = 1;
        [Tooltip("Number of minues between 2 rewards")]
        public int rewardIntervalMinutes;
        [Tooltip("Number of seconds between 2 rewards")]
        public int rewardIntervalSeconds;

        /// <summary>
        /// Unlike isHatching, this lives only in memory. CheckState sets it once the stored time
        /// has passed, and GetRandomCharacter clears it, so it gates meeting the new character.
        /// </summary>
        public bool isHatchCompleted;

        #endregion
        #region UI members
        public GameObject eggHatchGO;
        public Text eggButtonText;
        public int CollectedEgg = 5;

        public Button hatchButton;
        public Button hatchingButton;
        public Text hatchingText;

        public CharacterScroller scroller;
        public Animator anim;

        public Text headTitle;
        public GameObject title;
        public GameObject readyText;

        public GameObject hatchGrp;
        public GameObject greyFishIcon;
        public GameObject normalFishIcon;
        public Color normalColor;
        public Color hatchingColor;

        //for hatch completed
        public GameObject hatchCompletedButton;

        public Text hatchPriceTag;
        public Text hatchingPriceTag;

        public Text hatchGrpDescription;
        public GameObject hatchingParticles;
        public GameObject meetParticles;
        public GameObject completedParticles;

        public GameObject SpeedUpFishGrp;
        public Text speedUpPriceTag;

        public GameObject speedUpAdsGrp;

        #endregion

        #region Const Keys

        /// <summary>
        /// The ready time is stored as DateTime.ToBinary text and the flag as bool.ToString text;
        /// see the Store and Get methods below.
        /// </summary>
        private const string EGG_HATCHING_TIME_KEY = "TRI_CON_EGG_HATCHING_TIME";
        private const string COLLECTED_EGG_KEY = "TRI_CON_EGG_COLLECTED";
        private const string EGG_HATCHING_IS_HATCHING_KEY = "EGG_HATCHING_IS_HATCHING_KEY";

        #endregion

        #region Init
        private void Awake()
        {
            // The first controller to wake becomes Instance, and any later one removes its
            // GameObject.
            if (Instance)
                Destroy(gameObject);
            else
                Instance = this;
            // The state is set from the stored values before any Start reads it.
            CheckState();
        }

        private void Start()
        {
            // The price labels are filled once here, so changing the coin fields at runtime does
            // not update them.
            hatchingPriceTag.text = numberOfCoinsRequired.ToString();
            hatchPriceTag.text = numberOfCoinsRequired.ToString();
            speedUpPriceTag.text = numberOfCoinsSpeedUp.ToString();
        }

        /// <summary>
        /// Derives the state from two stored facts. If the flag is set and the time is reached, the
        /// state is Completed. If the flag is set and the time is still ahead, it is Hatching. If
        /// the flag is clear, it is Idle unless isHatchCompleted is still true from an earlier
        /// call.
        /// </summary>
        private void CheckState()
        {
            //check if hatch was completed
            if (CanHatchNow())
            {
                hatchState = HatchState.Completed;
                isHatchCompleted = true;
            }
            else if (isHatching && hatchState != HatchState.Hatching)
            {
                // The speed-up group is switched on only when entering Hatching; the Idle and
                // Completed blocks in Update turn it off.
                SpeedUpFishGrp.SetActive(true);
                hatchState = HatchState.Hatching;
            }

            if (!isHatching && !isHatchCompleted)
            {
                hatchState = HatchState.Idle;
            }
        }

        #endregion
        #region Speed up ADS
        public double adsShowIntervalHours;
        public double adsShowIntervalMins = 1;

        private const string LAST_ADS_SPEEDUP_TIME = "TRI_CON_LAST_ADS_SPEEDUP_TIME";

        #endregion
        #region BL

        private void Update()
        {
            // This runs first so that the panel switching below matches the stored state for this
            // frame.
            CheckState();
            var timeUntilHatch = Instance.TimeUntilHatch;
            // After the ready time passes, these parts turn negative, but by then CheckState has
            // moved to Completed, so they are never displayed.
            int hours = timeUntilHatch.Hours;
            int mins = timeUntilHatch.Minutes;
            int seconds = timeUntilHatch.Seconds;

            if (hatchState == HatchState.Idle)
            {
                hatchButton.gameObject.SetActive(true);
                hatchingButton.gameObject.SetActive(false);
                hatchCompletedButton.gameObject.SetActive(false);
                hatchingParticles.SetActive(false);
                completedParticles.SetActive(false);

                hatchButton.interactable = true;
                hatchButton.gameObject.SetActive(true);
                headTitle.text = Constants.FIND_NEW_BUDDIES_TITLE;
                hatchGrpDescription.text = Constants.FIND_NEW_BUDDIES;
                title.gameObject.SetActive(true);
                speedUpAdsGrp.SetActive(false);
                SpeedUpFishGrp.SetActive(false);
                readyText.SetActive(false);
            }

            if (hatchState == HatchState.Hatching)
            {
                hatchingParticles.SetActive(true);
                hatchButton.gameObject.SetActive(false);
                hatchingButton.gameObject.SetActive(true);
                hatchCompletedButton.gameObject.SetActive(false);
                hatchingButton.interactable = false;

                headTitle.text = string.Format(Constants.TIME_LEFT, hours, mins, seconds);
                title.gameObject.SetActive(false);
                readyText.SetActive(false);

                // This is re-checked every frame, so the ad button appears as soon as the ad
                // cooldown ends.
                if (isShowWatchAds())
                {
                    speedUpAdsGrp.SetActive(true);
                }
                else
                {
                    speedUpAdsGrp.SetActive(false);
                }
            }

            if (hatchState == HatchState.Completed)
            {
                hatchingParticles.SetActive(false);
                completedParticles.SetActive(true);

                hatchButton.gameObject.SetActive(false);
                hatchingButton.gameObject.SetActive(false);
                hatchCompletedButton.gameObject.SetActive(true);
                hatchGrpDescription.text = Constants.HATCH_READY_MSG;
                headTitle.text = Constants.HATCH_READY_MSG_TITLE;
                title.gameObject.SetActive(false);
                speedUpAdsGrp.SetActive(false);
                SpeedUpFishGrp.SetActive(false);
                readyText.SetActive(true);
            }
        }

        public bool isShowWatchAds()
        {
            // The conditions short-circuit from left to right, so AdDisplayer and the PlayerPrefs
            // cooldown are consulted only when premium features are on.
            return IsPremiumFeaturesEnabled() && AdDisplayer.Instance.CanShowRewardedAd() && isShowSpeedUpAds;
        }

        private bool IsPremiumFeaturesEnabled()
        {
            // A missing PremiumFeaturesManager counts as disabled instead of throwing.
            return PremiumFeaturesManager.Instance != null && PremiumFeaturesManager.Instance.enablePremiumFeatures;
        }

        public void WatchAdsToSpeedUp()
        {
            // Two completion handlers are subscribed before the ad is shown. Each removes itself
            // when it fires, and either one alone sets the ready time to now.
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += OnCompleteAdsToSpeedUpCB;
            AdDisplayer.CompleteRewardedAdToSpeedUp += OnCompleteAdsToSpeedUp;
            // Show ad!
            AdDisplayer.Instance.ShowRewardedAdToEarnCoins();
        }

        private void OnCompleteAdsToSpeedUpCB(ChartboostSDK.CBLocation loc, int reward)
        {
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= OnCompleteAdsToSpeedUpCB;
            speedUpAdsGrp.SetActive(false);
            // Saving the ad time restarts the cooldown that isShowSpeedUpAds checks. Storing now
            // as the ready time then makes CanHatchNow true on the next Update.
            PlayerPrefs.SetString(LAST_ADS_SPEEDUP_TIME, DateTime.Now.ToBinary().ToString());

            DateTime newTime = DateTime.Now.Add(new TimeSpan(0, 0, 0));

            StoreNextHatchTime(newTime);
        }

        public void OnCompleteAdsToSpeedUp()
        {
            AdDisplayer.CompleteRewardedAdToSpeedUp -= OnCompleteAdsToSpeedUp;
            speedUpAdsGrp.SetActive(false);

            GameServiceManager.UnlockAchievement("HATCH_BY_ADS", null);

            //Saved datetime
            PlayerPrefs.SetString(LAST_ADS_SPEEDUP_TIME, DateTime.Now.ToBinary().ToString());

            DateTime newTime = DateTime.Now.Add(new TimeSpan(0, 0, 0));
            StoreNextHatchTime(newTime);
        }

        #endregion

        public void AddCollectedEgg()
        {
            CollectedEgg++;
        }

        public System.DateTime NextHatchTime
        {
            get
            {
                return GetNextHatchTime();
            }
        }

        public TimeSpan TimeUntilHatch
        {
            get
            {
                // This is recomputed from PlayerPrefs on each read. With no stored time the ready
                // time is now, so the span is about zero.
                return NextHatchTime.Subtract(System.DateTime.Now);
            }
        }

        public bool CanHatchNow()
        {
            // Both conditions are needed, so a missing or old ready time cannot complete a hatch
            // that was never started.
            return TimeUntilHatch <= TimeSpan.Zero && isHatching;
        }

        public void GetRandomCharacter()
        {
            // Both flags are cleared before the delayed unlock, so the next Update already returns
            // to Idle. Clearing isHatching also writes PlayerPrefs, so a restart does not offer
            // the same hatch again.
            if (isHatchCompleted)
            {
                meetParticles.SetActive(true);
                SoundManager.Instance.PlayMeetButton();

                isHatchCompleted = false;
                isHatching = false;

                eggHatchGO.GetComponent<EggAnimation>().PlayEggHatchAnim();

                // Invoke finds the method by name, so renaming UnlockNewCharacter must also change
                // this string.
                Invoke("UnlockNewCharacter", 1.5f);
            }
        }

        private void UnlockNewCharacter()
        {
            GameServiceManager.UnlockAchievement("FIRST_HATCH", null);

            int randomID;
            bool isHatchableCharacter = false;
            do
            {
                // The int overload of Random.Range excludes its maximum, so with 6 characters the
                // draw is 2 to 5 and indexes 0 and 1 are never picked. The loop only ends once a
                // character without notHatchable is drawn.
                randomID = Mathf.RoundToInt(UnityEngine.Random.Range(2, CharacterManager.Instance.characters.Length));
                isHatchableCharacter = !CharacterManager.Instance.characters[randomID].GetComponent<Character>().notHatchable;
            }
            while (!isHatchableCharacter);

            // For example, randomID 3 stays 3 after the clamp, and the scroller receives 4.
            int newCharacterIndex = Mathf.Clamp(randomID, 0, CharacterManager.Instance.characters.Length - 1);
            scroller.SnapToNewCharacter(newCharacterIndex + 1);
            meetParticles.SetActive(false);
        }

        public int numberOfCoinsRequired = 20;
        public int numberOfCoinsSpeedUp = 100;


        #region OnClick Events

        public void OnStartHatching()
        {

            // Equal coins are enough: with 20 coins and a price of 20, the hatch starts and leaves
            // 0.
            if (CoinManager.Instance.Coins >= numberOfCoinsRequired)
            {
                CoinManager.Instance.RemoveCoins(numberOfCoinsRequired);
                CollectedEgg -= 1;
                // Both the flag and the ready time are written to PlayerPrefs, so the next
                // CheckState sees Hatching.
                isHatching = true;

                DateTime newTime = DateTime.Now.Add(new TimeSpan(rewardIntervalHours, rewardIntervalMinutes, rewardIntervalSeconds));
                StoreNextHatchTime(newTime);
            }
            else
            {
                PromptManager.Instance.OnShowMessage(Constants.PROMPT_NOT_ENOUGH_FISH_MSG_IGLOO, 2f);
            }
        }

        public void OnStartSpeedUp()
        {
            if (CoinManager.Instance.Coins >= numberOfCoinsSpeedUp)
            {
                GameServiceManager.UnlockAchievement("HATCH_BY_FISH", null);
                CoinManager.Instance.RemoveCoins(numberOfCoinsSpeedUp);
                // This completes the hatch on the next Update only if isHatching is already set;
                // otherwise it just overwrites the stored time.
                DateTime newTime = DateTime.Now.Add(new TimeSpan(0, 0, 0));
                StoreNextHatchTime(newTime);
            }
            else
            {
                PromptManager.Instance.OnShowMessage(Constants.PROMPT_NOT_ENOUGH_FISH_MSG, 2f);
            }
        }

        public void OnShowIglooInfo()
        {
            PromptManager.Instance.OnShowMessage(Constants.PROMPT_IGLOO_INFO, -1f);
        }

        #endregion

        #region Store and Gets
        private void StoreIsHatching(bool isHatching)
        {
            PlayerPrefs.SetString(EGG_HATCHING_IS_HATCHING_KEY, isHatching.ToString());
            // Save writes to disk at once, so the flag survives the app being closed.
            PlayerPrefs.Save();
        }

        private bool GetIsHatching()
        {
            var value = PlayerPrefs.GetString(EGG_HATCHING_IS_HATCHING_KEY, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                // Compared with true.ToString(), which is "True", so any other stored text and an
                // absent key both read as false.
                return value == true.ToString();
            }
            return false;
        }

        private void StoreNextHatchTime(DateTime time)
        {
            PlayerPrefs.SetString(EGG_HATCHING_TIME_KEY, time.ToBinary().ToString());
            PlayerPrefs.Save();
        }

        private DateTime GetNextHatchTime()
        {
            string value = PlayerPrefs.GetString(EGG_HATCHING_TIME_KEY, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                // ToBinary keeps the DateTimeKind, so a local time read back still compares
                // correctly with DateTime.Now. Text that is not a number makes Convert throw.
                return DateTime.FromBinary(Convert.ToInt64(value));
            }
            else
            {
                return DateTime.Now;
            }
        }

        private DateTime GetLastSpeedUpTime()
        {
            string value = PlayerPrefs.GetString(LAST_ADS_SPEEDUP_TIME, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                return DateTime.FromBinary(Convert.ToInt64(value));
            }
            else
            {
                // With no ad recorded yet, ten hours ago is used, so the cooldown counts as over
                // unless the interval is longer than ten hours.
                return DateTime.Now.AddHours(-10);
            }
        }

        public DateTime lastSpeedUpTime
        {
            get
            {
                return GetLastSpeedUpTime();
            }
        }

        /// <summary>
        /// True once the last ad speed-up time plus the hour and minute intervals has passed. With
        /// the defaults of 0 h and 1 min, another ad is allowed one minute after the last one.
        /// </summary>
        public bool isShowSpeedUpAds
        {
            get
            {
                var storedTime = lastSpeedUpTime;
                storedTime = storedTime.AddHours(adsShowIntervalHours).AddMinutes(adsShowIntervalMins);
                Debug.Log("STORED TIME: " + storedTime.ToLongTimeString());
                bool isNow = DateTime.Compare(DateTime.Now, storedTime) > 0;
                Debug.Log("STORED TIME: " + isNow.ToString());
                return isNow;
            }
        }

        /// <summary>
        /// Backed by PlayerPrefs rather than a field: each read parses the stored string, and each
        /// write saves to disk immediately.
        /// </summary>
        public bool isHatching
        {
            get
            {
                return GetIsHatching();
            }
            set
            {
                StoreIsHatching(value);
            }
        }

        #endregion

        /// <summary>
        /// Set in Awake by the first controller to wake; Update reads the hatch time through it.
        /// </summary>
        public static EggHatchingController Instance { get; private set; }
    }
}

// Plays the engine's part: builds the igloo scene as the engine would load it from the scene file
// (art, meshes and sounds are blank placeholders), runs frames in real time and turns each line of
// standard input into a tap on a button of the scene, or `wait N`. After each line it prints the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using WellaZo;

/// <summary>
/// Static holder of the built scene: Build fills the public fields that Main and the tests read,
/// Tap turns a line of input into a handler call, and Screen renders what is visible. Each Build
/// replaces every field, so references kept across an Engine.Quit point at destroyed objects.
/// </summary>
public static class IglooScene
{
    public static EggHatchingController igloo;
    public static PromptManager prompt;
    public static CoinManager coins;
    public static PremiumFeaturesManager premium;
    public static CharacterManager characters;
    public static MeshFilter water;
    public static Transform plane;
    public static ShakeRotation shark;
    /// <summary>
    /// Each command word maps to two things: the GameObject standing for its button, whose
    /// activeSelf decides whether a tap is allowed, and the action to run, which gets the rest of
    /// the line.
    /// </summary>
    static Dictionary<string, (GameObject button, Action<string> tap)> taps;

    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>Builds the scene; its Inspector values may be changed before the first frame.</summary>
    public static void Build()
    {
        igloo = Add<EggHatchingController>("igloo");
        igloo.eggHatchGO = new GameObject("egg");
        igloo.eggHatchGO.AddComponent<EggAnimation>().particle = igloo.eggHatchGO.AddComponent<ParticleSystem>();
        igloo.eggButtonText = Add<Text>("egg button text");
        igloo.hatchButton = Add<Button>("recruit button");
        igloo.hatchingButton = Add<Button>("recruiting button");
        igloo.hatchingText = Add<Text>("recruiting text");
        igloo.anim = Add<Animator>("igloo");
        igloo.headTitle = Add<Text>("title text");
        igloo.title = new GameObject("title");
        igloo.readyText = new GameObject("ready text");
        igloo.hatchGrp = new GameObject("recruit group");
        igloo.greyFishIcon = new GameObject("grey fish icon");
        igloo.normalFishIcon = new GameObject("fish icon");
        igloo.hatchCompletedButton = new GameObject("meet button");
        igloo.hatchPriceTag = Add<Text>("recruit price");
        igloo.hatchingPriceTag = Add<Text>("recruiting price");
        igloo.hatchGrpDescription = Add<Text>("description");
        igloo.hatchingParticles = new GameObject("hatching particles");
        igloo.meetParticles = new GameObject("meet particles");
        igloo.completedParticles = new GameObject("completed particles");
        igloo.SpeedUpFishGrp = new GameObject("fish speed-up");
        igloo.speedUpPriceTag = Add<Text>("speed-up price");
        igloo.speedUpAdsGrp = new GameObject("ad speed-up");
        igloo.hatchGrpDescription.text = Constants.FIND_NEW_BUDDIES;
        // A fresh scene hides these, so Tap refuses them until something activates them: at start,
        // "meet" answers "the meet button is not on screen".
        foreach (var hidden in new[] { igloo.hatchingButton.gameObject, igloo.hatchCompletedButton, igloo.readyText, igloo.SpeedUpFishGrp,
            igloo.speedUpAdsGrp, igloo.hatchingParticles, igloo.meetParticles, igloo.completedParticles })
            hidden.SetActive(false);

        coins = Add<CoinManager>("coins");
        // CoinManager uses this only while PlayerPrefs holds no fish count. The tests trace it
        // from 150 to 130 after a recruit priced 20, then to 30 after a 100-fish speed-up.
        coins.initialCoins = 150;
        characters = Add<CharacterManager>("characters");
        // i < 2 unlocks buddies 1 and 2 at start, and i == 4 makes buddy 5 not hatchable, which
        // leaves buddies 3 and 4 for a meet. The names end Character's PlayerPrefs keys, so they
        // must stay distinct.
        characters.characters = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            var buddy = Add<Character>("buddy " + (i + 1));
            buddy.unlockedAtStart = i < 2;
            buddy.notHatchable = i == 4;
            characters.characters[i] = buddy.gameObject;
        }
        igloo.scroller = Add<CharacterScroller>("scroller");
        // The index counts from 0, so 4 shows buddy 5 first; the share test expects that buddy,
        // the one on show, to be the one unlocked.
        igloo.scroller.currentCharacter = 4;
        var sound = Add<SoundManager>("sound");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.meetClip = new AudioClip { name = "meet" };

        prompt = Add<PromptManager>("prompt");
        prompt.gameObject.AddComponent<Animator>();
        prompt.messageHolder = Add<Text>("prompt text");
        prompt.prompt = new GameObject("prompt panel");
        prompt.prompt.AddComponent<RectTransform>().sizeDelta = new Vector2(600, PromptManager.smallPromptHeight);
        prompt.button = new GameObject("close button");
        prompt.button.SetActive(false);

        Add<AdDisplayer>("ads");
        premium = Add<PremiumFeaturesManager>("premium features");
        premium.enablePremiumFeatures = true;
        Add<FBShareManager>("share").shareURI = "https://example.org/igloo";
        Add<NotificationManager>("notifications");

        water = Add<MeshFilter>("water");
        // Nine vertices lie on a 3×3 grid with x = i % 3 and z = i / 3, all at height 0; for
        // example, i = 5 gives (2, 0, 1).
        water.mesh = new Mesh { vertices = Enumerable.Range(0, 9).Select(i => new Vector3(i % 3, 0, i / 3)).ToArray() };
        water.gameObject.AddComponent<FacetWater>();
        plane = Add<PlaneRotate>("plane").transform;
        shark = Add<ShakeRotation>("shark");
        shark.animator = shark.gameObject.AddComponent<Animator>();

        taps = new Dictionary<string, (GameObject, Action<string>)>
        {
            // "info" and "share" get new GameObjects that nothing hides, so these two taps are
            // always allowed.
            ["hatch"] = (igloo.hatchButton.gameObject, _ => igloo.OnStartHatching()),
            ["speedup"] = (igloo.SpeedUpFishGrp, _ => igloo.OnStartSpeedUp()),
            ["ad"] = (igloo.speedUpAdsGrp, _ => igloo.WatchAdsToSpeedUp()),
            ["meet"] = (igloo.hatchCompletedButton, _ => igloo.GetRandomCharacter()),
            ["info"] = (new GameObject("info button"), _ => igloo.OnShowIglooInfo()),
            ["close"] = (prompt.button, _ => prompt.onCloseMessage()),
            ["share"] = (new GameObject("share button"), url => FBShareManager.Instance.OnShare(url)),
            ["bite"] = (shark.gameObject, _ => shark.onBite()),
        };
    }

    /// <summary>Taps the button that the line's first word names; says why when nothing is tapped.</summary>
    public static string Tap(string line)
    {
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        if (!taps.TryGetValue(words[0], out var tap)) return "no button " + words[0] + "; try " + string.Join(", ", taps.Keys) + " or wait N";
        // A null return means the tap ran; Main prints any string returned, and the tests' Tap
        // asserts there is none.
        if (!tap.button.activeSelf) return "the " + tap.button.name + " is not on screen";
        tap.tap(words.Length > 1 ? words[1] : null);
        return null;
    }

    /// <summary>
    /// Quotes the text and writes line breaks as \n so a two-line title stays on one line; null
    /// text gives "" because ?. yields null and concatenation treats null as empty.
    /// </summary>
    static string Show(string text) => "\"" + text?.Replace("\n", "\\n") + "\"";

    public static string Screen()
    {
        // Keeps the active objects in this fixed order. GetComponent<Button>() is null for plain
        // GameObjects, and null == false is false, so only a Button whose interactable is off gets
        // the tag.
        var shown = new[] { igloo.hatchButton.gameObject, igloo.hatchingButton.gameObject, igloo.hatchCompletedButton, igloo.title,
            igloo.readyText, igloo.SpeedUpFishGrp, igloo.speedUpAdsGrp, igloo.hatchingParticles, igloo.completedParticles, igloo.meetParticles }
            .Where(o => o.activeSelf).Select(o => o.name + (o.GetComponent<Button>()?.interactable == false ? " (not interactable)" : ""));
        var rect = prompt.prompt.GetComponent<RectTransform>();
        var buddies = characters.characters;
        // An empty prompt text counts as closed, which leaves out the height and close button.
        // Angles print to one decimal, and only the first five water vertices' heights print, to
        // two decimals.
        return "igloo: " + Show(igloo.headTitle.text) + " / " + Show(igloo.hatchGrpDescription.text) + "\n"
            + "price tags: recruit " + igloo.hatchPriceTag.text + ", recruiting " + igloo.hatchingPriceTag.text + ", speed-up " + igloo.speedUpPriceTag.text
            + "; fish: " + coins.Coins + "\n"
            + "shown: " + string.Join(", ", shown) + "\n"
            + "prompt: " + (string.IsNullOrEmpty(prompt.messageHolder.text) ? "closed"
                : Show(prompt.messageHolder.text) + ", height " + rect.sizeDelta.y + (prompt.button.activeSelf ? ", close button" : "")) + "\n"
            + "buddy on show: " + string.Join(", ", buddies.Where(b => b.activeSelf).Select(b => b.name))
            + "; unlocked: " + string.Join(", ", buddies.Where(b => b.GetComponent<Character>().isUnlocked).Select(b => b.name)) + "\n"
            + "plane " + plane.eulerAngles.y.ToString("0.0") + ", shark " + shark.transform.eulerAngles.y.ToString("0.0")
            + ", water " + string.Join(" ", water.mesh.vertices.Take(5).Select(v => v.y.ToString("0.00"))) + "\n";
    }

    static void Main()
    {
        Build();
        var lines = new BlockingCollection<string>();
        // This is a background thread, so a ReadLine that is still blocked does not keep the
        // process alive after Main returns.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double last = 0, busyUntil = 0;
        bool print = true;
        // print is true after a line is taken, so the screen that follows the last line still
        // prints. On that pass TryTake fails, print turns false, and with input complete the loop
        // ends.
        while (print || !lines.IsCompleted)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            Thread.Sleep(33);
            // During a wait only frames run: "wait 2" taken at now = 5 sets busyUntil = 7, and the
            // first pass with now ≥ 7 prints the screen and reads on.
            if (now < busyUntil) continue;
            if (print) Console.WriteLine(Screen());
            print = lines.TryTake(out var next);
            if (!print) continue;
            Console.WriteLine("> " + next);
            if (next.StartsWith("wait ") && double.TryParse(next.Substring(5), out var seconds))
                busyUntil = now + seconds;
            else if (Tap(next) is string said)
                Console.WriteLine(said);
        }
        Engine.Quit();
    }
}

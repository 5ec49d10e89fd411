/*
 * Exercises the menu-side scripts, one behaviour per test: audio settings against a mixer, music
 * that survives scene loads, and click sounds. Others cover record selection, credits, localized
 * images, the friend's gender, camera letterboxing and the on-screen log. Most tests build objects
 * inside Engine.Load and run Engine.Frame or Engine.Run before asserting. The camera and log tests
 * assert straight after Load.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Host
{
    [Fact]
    public void SoundSettingsMuteAndRestoreTheMixerGroupsAndTheIconsFollow()
    {
        var mixer = new AudioMixer();
        // Each group gets its own level, so an unmute can be checked against the exact value it
        // had before.
        foreach (var (group, level) in new[] { ("AmbientVolume", -5f), ("MusicVolume", -10f), ("EffectsVolume", -3f), ("SpeakVolume", 2f) })
            mixer.SetFloat(group, level);
        Sprite muteOn = Sprite("muteOn"), muteOff = Sprite("muteOff"), narrationOn = Sprite("narrOn"), narrationOff = Sprite("narrOff");
        AudioSettings settings = null;
        GameManager gm = null;
        Image narration = null, music = null;
        Engine.Load(() =>
        {
            gm = Settings();
            Add<AudioMaster>(Go("Audio master"), "audioMixer", mixer);
            var panel = Go("Settings");
            Go("Toggle", 0, 0, panel.transform);
            narration = Go("Narration", 0, 0, panel.transform).AddComponent<Image>();
            narration.gameObject.AddComponent<Button>();
            music = Go("Music", 0, 0, panel.transform).AddComponent<Image>();
            music.gameObject.AddComponent<Button>();
            settings = Add<AudioSettings>(panel, "muteOn", muteOn, "muteOff", muteOff, "narrationOn", narrationOn, "narrationOff", narrationOff);
        });
        Engine.Frame();
        Assert.Same(muteOn, music.sprite);
        Assert.Same(narrationOn, narration.sprite);

        settings.ToggleMusic();
        Assert.False(gm.music);
        Assert.Same(muteOff, music.sprite);
        // Muting music drops the three non-voice groups to -80 and leaves SpeakVolume at 2.
        // Unmuting puts MusicVolume back to -10, not to a default.
        foreach (var group in new[] { "AmbientVolume", "MusicVolume", "EffectsVolume" })
            Assert.True(mixer.GetFloat(group, out var v) && v == -80);
        mixer.GetFloat("SpeakVolume", out var speak);
        Assert.Equal(2, speak);
        settings.ToggleMusic();
        Assert.True(gm.music);
        mixer.GetFloat("MusicVolume", out var restored);
        Assert.Equal(-10, restored);

        // Narration is a separate switch: only SpeakVolume goes to -80 and back to 2.
        settings.ToggleNarration();
        Assert.False(gm.narrations);
        Assert.Same(narrationOff, narration.sprite);
        mixer.GetFloat("SpeakVolume", out speak);
        Assert.Equal(-80, speak);
        settings.ToggleNarration();
        mixer.GetFloat("SpeakVolume", out speak);
        Assert.Equal(2, speak);

        // The first toggle shows the buttons and the second hides them again. One button is
        // checked after each toggle.
        settings.ToggleButtonsDisplay();
        Assert.True(music.gameObject.activeSelf);
        settings.ToggleButtonsDisplay();
        Assert.False(narration.gameObject.activeSelf);

        // A second AudioMaster loaded later must leave a single instance after one frame.
        Engine.Load(() => Add<AudioMaster>(Go("Second master"), "audioMixer", mixer));
        Engine.Frame();
        Assert.Single(Object.FindObjectsOfType<AudioMaster>());
    }

    /// <summary>
    /// Builds a scene's music object: an AudioSource with the clip plus HomepageMusic and
    /// PersistentAudioSource. The next test checks whether this object outlives scene loads.
    /// </summary>
    private static PersistentAudioSource Music(AudioClip clip)
    {
        var go = Go("Music");
        go.AddComponent<AudioSource>().clip = clip;
        go.AddComponent<HomepageMusic>();
        return go.AddComponent<PersistentAudioSource>();
    }

    [Fact]
    public void MenuMusicCarriesOnAcrossMenuScenesAndEndsInAStory()
    {
        AudioClip theme = Clip("theme", 100), other = Clip("other", 100);
        GameManager gm = null;
        PersistentAudioSource first = null, second = null;
        SceneManager.LoadScene("HomePage");
        Engine.Load(() => { gm = Settings(); first = Music(theme); });
        Engine.Run(0.5f);
        Assert.True(first.AudioSource.isPlaying);

        SceneManager.LoadScene("StartMenu");
        // Same clip in the next menu scene: the new copy is removed and the first object keeps
        // playing.
        Engine.Load(() => Music(theme));
        Engine.Run(0.5f);
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<PersistentAudioSource>()));
        Assert.True(first.AudioSource.isPlaying);

        SceneManager.LoadScene("CreditsMenu");
        // A different clip wins instead: the old object is destroyed and the new one becomes
        // Instance.
        Engine.Load(() => second = Music(other));
        Engine.Run(0.5f);
        // Unity's overloaded == reports a destroyed object as null. Assert.Null would miss this,
        // because the C# reference still exists.
        Assert.True(first == null);
        Assert.Same(second, PersistentAudioSource.Instance);

        // Turning music off in the settings brings the playing source's volume to 0 within a
        // frame.
        gm.music = false;
        Engine.Frame();
        Assert.Equal(0, second.AudioSource.volume);

        // Loading a story scene removes the music object.
        SceneManager.LoadScene("Page1");
        Engine.Frame();
        Assert.True(second == null);
    }

    [Fact]
    public void ListedButtonsPlayTheClickSoundBesidesTheirOwnHandler()
    {
        var click = Clip("click");
        Button button = null;
        AudioSource source = null;
        Engine.Load(() =>
        {
            source = Go("Sound").AddComponent<AudioSource>();
            Add<SoundButton>(source.gameObject, "sound", click);
            button = Go("Play").AddComponent<Button>();
            Add<BttSoundController>(Go("Buttons"), "buttonsWithSound", new[] { button });
        });
        Engine.Frame();
        bool clicked = false;
        // Added after setup, so the click shows the button's own handler still fires alongside the
        // click sound.
        button.onClick.AddListener(() => clicked = true);
        Engine.Click(button.gameObject);
        Assert.True(clicked);
        Assert.Equal(new[] { click }, source.Played);
    }

    [Fact]
    public void ChoosingARecordLightsItAndDimsTheOthers()
    {
        Sprite on = Sprite("on"), off = Sprite("off");
        GameManager gm = null;
        GameObject[] records = new GameObject[3];
        GameObject narrator = null;
        AudioSource sound = null;
        Engine.Load(() =>
        {
            gm = Settings();
            sound = Go("Sound").AddComponent<AudioSource>();
            Add<SoundButton>(sound.gameObject, "sound", Clip("click"));
            for (int i = 0; i < 3; i++)
            {
                records[i] = Go("Record " + i);
                records[i].AddComponent<Image>();
                // Records 0 and 2 get two labels and record 1 gets three (2 + i % 2).
                for (int k = 0; k < 2 + i % 2; k++) Go("Label", 0, 0, records[i].transform).AddComponent<Text>();
                Add<RecordButtonsUI>(records[i], "r", i);
            }
            narrator = Go("Narrator");
            narrator.AddComponent<Image>().sprite = on;
            Go("Label", 0, 0, narrator.transform).AddComponent<Text>();
            Add<StartMenuUI>(Go("Start menu"), "records", records, "narratorBtn", narrator, "on", on, "off", off);
        });
        Engine.Frame();
        // Clicking the record set up with r = 1 should light it and turn the labels of the other
        // records and the narrator red. It should also give the narrator the off sprite, set
        // saveFile to 2 and customNarration, and play the click once.
        Engine.Click(records[1]);
        var white = new Color(243f / 255f, 216f / 255f, 143f / 255f, 1);
        var red = new Color(245f / 255f, 95f / 255f, 88f / 255f, 1);
        Assert.Same(on, records[1].GetComponent<Image>().sprite);
        // GetComponentsInChildren returns the three labels in order; Skip(1) keeps the second and
        // third, which must be white.
        Assert.Equal(new[] { white, white }, records[1].GetComponentsInChildren<Text>().Skip(1).Select(t => t.color));
        Assert.Same(off, records[0].GetComponent<Image>().sprite);
        Assert.Equal(red, records[2].transform.GetChild(0).GetComponent<Text>().color);
        Assert.Equal(red, records[0].transform.GetChild(1).GetComponent<Text>().color);
        Assert.Same(off, narrator.GetComponent<Image>().sprite);
        Assert.Equal(red, narrator.GetComponentInChildren<Text>().color);
        Assert.Equal(2, gm.saveFile);
        Assert.True(gm.customNarration);
        Assert.Single(sound.Played);
    }

    [Theory]
    [InlineData(GameManager.Language.Portuguese, "pt")]
    [InlineData(GameManager.Language.English, "en")]
    public void CreditsShowTheLanguagesPageCloseHomeOpenLinksAndQuit(GameManager.Language language, string page)
    {
        CreditsPage credits = null;
        QuitGame quit = null;
        Engine.Load(() =>
        {
            Settings(false, language);
            credits = Go("Credits").AddComponent<CreditsPage>();
            credits.en = Go("en");
            credits.pt = Go("pt");
            quit = Go("Quit").AddComponent<QuitGame>();
        });
        Engine.Frame();
        Assert.Equal(page, new[] { credits.en, credits.pt }.Single(g => g.activeSelf).name);
        // Application.OpenedURLs and Application.QuitRequested are where the test reads back the
        // link opened and the quit asked for.
        credits.OpenURL("https://example.org");
        Assert.Equal("https://example.org", Assert.Single(Application.OpenedURLs));
        quit.Quit();
        Assert.True(Application.QuitRequested);
        credits.CloseCredits();
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ImagesFollowTheLanguageOnImagesSpritesAndMeshes()
    {
        Sprite pt = Sprite("pt"), en = Sprite("en");
        Image image = null;
        SpriteRenderer sprite = null;
        MeshRenderer mesh = null;
        // Local helper that gives each object both localized sprites; the component chooses by
        // language and by the renderer it sits on.
        ImageManager Localized(GameObject go) { var m = go.AddComponent<ImageManager>(); m.imagePT = pt; m.imageEN = en; return m; }
        // No GameManager is created in this load, yet the Image must get the Portuguese sprite.
        Engine.Load(() =>
        {
            image = Go("Image").AddComponent<Image>();
            Localized(image.gameObject);
        });
        Engine.Frame();
        Assert.Same(pt, image.sprite);

        Engine.Load(() =>
        {
            Settings(false, GameManager.Language.English);
            sprite = Go("Sprite").AddComponent<SpriteRenderer>();
            Localized(sprite.gameObject);
            mesh = Go("Mesh").AddComponent<MeshRenderer>();
            Localized(mesh.gameObject);
        });
        Engine.Frame();
        Assert.Same(en, sprite.sprite);
        // On a MeshRenderer the choice shows as the sprite's texture on the shared material.
        Assert.Same(en.texture, mesh.sharedMaterial.mainTexture);
    }

    [Theory]
    [InlineData(false, true, "Female")]
    [InlineData(true, true, "Male")]
    [InlineData(false, false, "Male")]
    public void TheFriendShownDependsOnGenderAndSetting(bool girl, bool opposite, string shown)
    {
        // With showOppositeGender the friend is the opposite of the player's gender: girl false
        // gives Female, girl true gives Male. Without it the friend matches, so a boy gets Male.
        GameObject female = null, male = null;
        Engine.Load(() =>
        {
            Settings(girl);
            female = Go("Female");
            male = Go("Male");
            Add<EnableFriendGender>(Go("Friends"), "femaleFriend", female, "maleFriend", male, "showOppositeGender", opposite);
        });
        Engine.Frame();
        Assert.Equal(shown, new[] { female, male }.Single(g => g.activeSelf).name);
    }

    [Fact]
    public void TheCameraFitsSixteenByNine()
    {
        // 2340 x 1080 is about 2.167:1, wider than 16:9 (1.778), so the view is pillarboxed. The
        // width is 1.778 / 2.167 = 0.82 and x = (1 - 0.82) / 2 = 0.09.
        Screen.SetResolution(2340, 1080, true);
        Camera wide = null, square = null;
        // This is asserted straight after Load, with no Frame. The handler is added before the
        // Camera here and after it in the square case.
        Engine.Load(() => wide = Add<CameraAspectHandler>(Go("Wide"), "touchToMouse", false).gameObject.AddComponent<Camera>());
        Assert.Equal(0.82f, wide.rect.width, 2);
        Assert.Equal(0.09f, wide.rect.x, 2);
        // touchToMouse false turns off Input.simulateMouseWithTouches, and the sleep timeout must
        // stay at the system setting.
        Assert.False(Input.simulateMouseWithTouches);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        // 1024 x 768 is 1.333:1, narrower than 16:9, so bars go top and bottom. The height is
        // 1.333 / 1.778 = 0.75 and y = (1 - 0.75) / 2 = 0.125.
        Screen.SetResolution(1024, 768, true);
        Engine.Load(() => square = Go("Square").AddComponent<Camera>().gameObject.AddComponent<CameraAspectHandler>().GetComponent<Camera>());
        Assert.Equal(new Rect(0, 0.125f, 1, 0.75f), square.rect);
    }

    [Fact]
    public void TheLogIsShownWhileEnabled()
    {
        TMP_Text text = null;
        LogToUI log = null;
        Engine.Load(() =>
        {
            log = Go("Log").AddComponent<LogToUI>();
            text = Go("Text", 0, 0, log.transform).AddComponent<TMP_Text>();
        });
        // With ShowStackTrace left as set, the "- message" line is followed by one starting with
        // >>>. Turning it off leaves the message line last.
        Debug.Log("hello");
        Assert.StartsWith("\n- hello\n>>> ", text.text);
        Engine.Set(log, "ShowStackTrace", false);
        Debug.Log("again");
        Assert.EndsWith("\n- again", text.text);
        // Disabling the component stops later messages from reaching the text.
        log.enabled = false;
        Debug.Log("hidden");
        Assert.DoesNotContain("hidden", text.text);
    }
}

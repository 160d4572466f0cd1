/*
 * Runs the pause settings overlay. Opening it loads the tutorial and music states into the toggles
 * and sets timeScale to 0. Continue or quit writes the tutorial choice back to the GameManager,
 * while the music toggle changes the mixer at once. Credits are loaded as an additive scene over
 * the overlay and unloaded afterwards. Quitting unloads every extra scene and loads the Dashboard.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
    private const string MUSIC_VOLUME = "MusicVolume";
    /// <summary>
    /// MusicVolume is a mixer parameter in decibels. -80 counts as off, and any higher value is
    /// shown as on.
    /// </summary>
    private const float VOLUME_OFF = -80f;
    private const float VOLUME_ON = 0f;

    public CanvasGroup canvasGroup;
    public CanvasGroup content;
    public CustomSlider timerSlider;
    public SettingsToggle tutorialToggle;
    public SettingsToggle musicToggle;
    public AudioMixer audioMixer;
    public CanvasGroup quitWarning;

    public void OnSettingsClick()
    {
        Utility.Init(content);
        Utility.Init(quitWarning, false);
        tutorialToggle.Init(Singleton<GameManager>.Instance.IsTutorialEnabled);
        
        float volume;
        this.audioMixer.GetFloat(MUSIC_VOLUME, out volume);
        musicToggle.Init(volume > VOLUME_OFF);
        
        Utility.Show(canvasGroup);
        Time.timeScale = 0f;
    }

    public void OnMusicToggleValueChanged(bool isOn)
    {
        this.audioMixer.SetFloat(MUSIC_VOLUME, isOn ? VOLUME_ON : VOLUME_OFF);
    }

    public void ShowCreditsOverlay()
    {
        StartCoroutine(ShowCreditsOverlayInternal());
    }
    
    public IEnumerator ShowCreditsOverlayInternal()
    {
        // The flag is raised before the load starts and cleared only after the credits scene has
        // been unloaded.
        Credits.isOverlay = true;

        var loadOperation = SceneManager.LoadSceneAsync("Credits", LoadSceneMode.Additive);
        // The scene loads in the background but stays inactive until the settings content has
        // faded out.
        loadOperation.allowSceneActivation = false;
        
        yield return Utility.Hide(content).WaitForCompletion();
        
        loadOperation.allowSceneActivation = true;

        yield return loadOperation;
    }

    public void HideCreditsOverlay(CanvasGroup credits)
    {
        StartCoroutine(HideCreditsOverlayInternal(credits));
    }
    
    private IEnumerator HideCreditsOverlayInternal(CanvasGroup credits)
    {
        // The credits fade out first, then the scene and the assets it no longer uses are
        // released, and only then does the content return.
        yield return Utility.Hide(credits).WaitForCompletion();
        
        yield return SceneManager.UnloadSceneAsync("Credits");
        yield return Resources.UnloadUnusedAssets();
        
        Credits.isOverlay = false;
        Utility.Show(content);
    }
    
    public void OnContinueClick()
    {
        // The tutorial choice is stored only here and in OnQuitYesClick. Music, by contrast, is
        // written as soon as its toggle changes.
        Apply();
        Time.timeScale = 1f;
        Utility.Hide(canvasGroup);
    }

    public void OnQuitClick()
    {
        Utility.Show(quitWarning);
    }
    
    private void Apply()
    {
        Singleton<GameManager>.Instance.IsTutorialEnabled = this.tutorialToggle.toggle.isOn;
    }

    public void OnQuitYesClick()
    {
        Apply();
        // The quit coroutine runs on the GameManager instance, not on this component.
        Singleton<GameManager>.Instance.StartCoroutine(Quit());
    }

    public void OnQuitNoClick()
    {
        Utility.Hide(quitWarning);
    }

    private IEnumerator Quit()
    {
        Utility.Init(content, false);
        var hideTween = Utility.Hide(quitWarning);

        // Scene 0 is kept. Each unload shifts the remaining scenes down, so index 1 is unloaded
        // repeatedly until only one scene is left.
        while (SceneManager.sceneCount > 1)
            yield return SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(1));
        
        Time.timeScale = 1f;
        
        var sceneName = "Dashboard";
        var loadOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        // Dashboard activation is held back until the quit warning has finished hiding and the
        // game buttons and overlay are reset.
        loadOperation.allowSceneActivation = false;
        
        yield return hideTween.WaitForCompletion();

        Utility.Init(Singleton<GameManager>.Instance.backButton, false);
        Utility.Init(Singleton<GameManager>.Instance.nextButton, false);
        Utility.Init(Singleton<GameManager>.Instance.helpButton, false);
        Utility.Init(Singleton<GameManager>.Instance.settingsButton.canvasGroup, false);
        Utility.Init(canvasGroup, false);
        
        loadOperation.allowSceneActivation = true;
        yield return loadOperation;

        // Making the Dashboard the active scene means objects created from now on go into it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        
        yield return Resources.UnloadUnusedAssets();
    }
}

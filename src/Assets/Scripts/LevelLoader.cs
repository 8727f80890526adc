/*
 * Shows a full-screen loading overlay while a scene loads asynchronously, reached through the
 * static instance set in Awake. LoadScene stores the target scene name and starts the LoadLevel
 * coroutine. The coroutine fades the overlay in, loads the scene, frees unused assets, and waits
 * for any registered LDChecker to finish loading resources. It then fades the overlay out and
 * hides its camera, and IsLoading reports true for that whole sequence.
 */
using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {

    public TestCallXiti Xiti;
    public Camera mCamera;
    public RectTransform mCanvasRect;
    public UnityEngine.UI.Image logo;
    public UnityEngine.UI.Image rotateLogo;
    public UnityEngine.UI.Image whiteBackground;
    public UnityEngine.UI.Text text;
    public UnityEngine.UI.Text supText;

    static LevelLoader instance;
    bool loading;

    DataManager dataManager;
    LocalizationManager localizationManager;

    public UnityEngine.UI.Image[] TrucsDeMerdeAFade;

    void Awake()
    {
        instance = this;
        dataManager = DataManager.GetInstance();
        localizationManager = dataManager.getLocalizationManager();

        // Depth 100 makes this camera render after lower-depth cameras, so the overlay draws on
        // top of the scene.
        mCamera.depth = 100.0f;
    }

    void Start()
    {
    }

    public static LevelLoader GetInstance()
    {
        return instance;
    }

    public bool IsLoading()
    {
        return loading;
    }

    /// <summary>
    /// This is only a default, because LoadScene overwrites it before each load.
    /// </summary>
    string nextSceneToLoad = "Runner-Test-Medium";

    public void LoadScene(string newScene)
    {
        nextSceneToLoad = newScene;

        StartCoroutine(LoadLevel());
    }

    LDChecker currentLDChecker;
    /// <summary>
    /// Holds one checker at a time; a later call replaces it, and it stays registered for later
    /// loads until replaced.
    /// </summary>
    public void AddLoadingLdListener(LDChecker ldChecker)
    {
        currentLDChecker = ldChecker;
    }

    public string[] randomTexts;


    IEnumerator LoadLevel()
    {
        loading = true;
        mCamera.gameObject.SetActive(true);


        // Random.Range with ints excludes the upper bound, so a 3-entry array yields 0 to 2; the
        // array needs at least one entry.
        int index = Random.Range(0, randomTexts.Length);
        string chosenText = randomTexts[index];
        text.text = localizationManager.GetText(chosenText);

        LeanTween.alpha(logo.rectTransform, 1.0f, 1.0f);
        LeanTween.textAlpha(text.rectTransform, 1.0f, 1.0f);
        LeanTween.alpha(rotateLogo.rectTransform, 1.0f, 1.0f);
        LeanTween.alpha(whiteBackground.rectTransform, 1.0f, 1.0f);

        for (int i = 0; i < TrucsDeMerdeAFade.Length; i++)
        {
            LeanTween.alpha(TrucsDeMerdeAFade[i].rectTransform, 1.0f, 1.0f);
        }

        // Waits out the one-second fade-in so the overlay is opaque before the old scene goes
        // away.
        yield return new WaitForSeconds(1f);

        yield return Application.LoadLevelAsync(nextSceneToLoad);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        yield return new WaitForSeconds(1f);

        if (currentLDChecker != null)
        {
            // Polls once per frame until the checker reports that its resources are loaded.
            while (currentLDChecker.IsLoadingResources)
            {
                yield return 0;
            }
        }

        LeanTween.alpha(logo.rectTransform, 0f, 1.0f);
        LeanTween.textAlpha(text.rectTransform, 0f, 1.0f);
        LeanTween.alpha(rotateLogo.rectTransform, 0f, 1.0f);
        LeanTween.alpha(whiteBackground.rectTransform, 0f, 1.0f);


        for (int i = 0; i < TrucsDeMerdeAFade.Length; i++)
        {
            LeanTween.alpha(TrucsDeMerdeAFade[i].rectTransform, 0f, 1.0f);
        }
        yield return new WaitForSeconds(1f);

        
        mCamera.gameObject.SetActive(false);

        loading = false;
    }
}

/*
 * Shows the player's ball, money and star counts on the map HUD, enables the free-ball video
 * buttons, and plays a particle burst over a purchased ball pack. Awake caches the shared managers
 * from the DataManager singleton so that Start can call Refresh with them already set. The two
 * buttons send the player to the Home scene, one of them after storing a tab value on the
 * DataManager first. The burst is either triggered directly with a pack index, or after a
 * one-second delay using currentBoyarPackIndex.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MapGUIManager : MonoBehaviour
{
    public Text ballsText;
    public Text moneyText;
    public Text starsText;

    private DataManager dataManager;
    private SocialManager socialManager;
    private PlayerDataManager playerDataManager;
    private LevelLoader levelLoader;

    public Button[] freeBallsVideoButton;

    public ParticleSystem particles_OnBoyardBought;

    public RectTransform[] BallPacks_Rect;

    public void OnBuyGoldenBallsPressed()
    {
        // The panel value is written to the shared DataManager before the scene switch starts.
        dataManager.ExternTabPanel = 4;
        levelLoader.LoadScene("Home");
    }

    public void OnPressHomeButton()
    {
        levelLoader.LoadScene("Home");
    }

    /// <summary>
    /// Formats all three counters from the current player data. It then makes every video button
    /// interactable only while the social manager reports a video as available.
    /// </summary>
    public void Refresh()
    {
        ballsText.text = StaticMath.FormatPrice(playerDataManager.playerData.currentBalls);
        moneyText.text = StaticMath.FormatPrice(playerDataManager.playerData.currentMoney);
        starsText.text = StaticMath.FormatPrice(playerDataManager.playerData.currentNbStars);

        for (int i = 0; i < freeBallsVideoButton.Length; i++)
        {
            freeBallsVideoButton[i].interactable = socialManager.IsVideoAvailable();
        }
        // When no video is available, button 1 is also hidden rather than just disabled, so the
        // array must hold at least two buttons.
        freeBallsVideoButton[1].gameObject.SetActive(socialManager.IsVideoAvailable());
    }

    void Awake()
    {
        dataManager = DataManager.GetInstance();
        levelLoader = LevelLoader.GetInstance();
        playerDataManager = dataManager.getPlayerDataManager();
        socialManager = dataManager.GetSocialManager();
    }

    void Start()
    {
        Refresh();
    }

#region Balls Emit
    [HideInInspector]
    public int currentBoyarPackIndex;
    public AudioSource guiAudioSource;
    public AudioClip emitBoyardSound;
    /// <summary>
    /// This coroutine must be run with StartCoroutine. The pack index is read when the one-second
    /// wait ends, not when the coroutine starts.
    /// </summary>
    public IEnumerator EmitBoyardAfterwards()
    {
        yield return new WaitForSeconds(1);
        EmitBoyard(currentBoyarPackIndex);
    }

    /// <summary>
    /// Indexes above 7 do nothing. Packs 0–2 emit 50 particles with a lifetime of 1, packs 3–5 emit
    /// 100 with 1.5, and packs 6–7 emit 200 with 2. For example, index 4 moves the emitter onto
    /// BallPacks_Rect[4] and bursts 100 particles.
    /// </summary>
    public void EmitBoyard(int index)
    {
        if (index > 7)
            return;

        RectTransform ballPack = BallPacks_Rect[index];
        int nbBallEmited = 50; 
        float emitSpeed = 1;
        if (index > 2 && index <= 5)
        {
            emitSpeed = 1.5f;
            nbBallEmited = 100;
        }
        else if (index > 5)
        {
            emitSpeed = 2f;
            nbBallEmited = 200;
        }
        guiAudioSource.PlayOneShot(emitBoyardSound);
        particles_OnBoyardBought.startLifetime = emitSpeed;
        particles_OnBoyardBought.transform.position = ballPack.position;
        particles_OnBoyardBought.Emit(nbBallEmited);
    }
#endregion
}

/*
 * Draws one level button on the district map. It shows the level's number, stars, key and perfect
 * markers, and a locked, opened or current sprite. The button launches the level through the map
 * when tapped. Awake must run before InitLevelNode, which reads playerDataManager. SetSelected
 * redraws the sprite and halo later using the state cached by InitLevelNode.
 */
using UnityEngine;

public class LevelNodeGUI : MonoBehaviour
{

    public SpriteRenderer mSpriteRenderer;

    public Sprite openedTexture;

    public Sprite lockedTexture;

    public Sprite currentTexture;

    public SpriteRenderer Case;

    public GameObject perfectObject;

    public GameObject keyObject;

    public GameObject[] stars;

    public TextMesh mText;

    public GameObject halloTexture;

    private int levelIndex;

    private LevelData levelData;

    private PlayerLevelData playerLevelData;

    private DistrictData districtData;

    private bool hasAccess;

    private MapManager map;

    private DataManager dataManager;

    private PlayerDataManager playerDataManager;

    private int lastLevelUnlocked;

    public AudioSource mAudioSource;

    public AudioClip clicAudioClip;

    void Awake() {

        dataManager = DataManager.GetInstance();

        playerDataManager = dataManager.getPlayerDataManager();
    }


    void Start()
    {
       
    }

    public LevelData GetLevelData() {

        return levelData;
    }

    void OnMouseUpAsButton()
    {
		// The tap is ignored without access, or while any overlay is open: the riddle board or
		// shop panel not scaled to zero, the player panel enabled, or the level confirm box
		// active.
		if (hasAccess && map.riddleBoard.transform.localScale == Vector3.zero && map.playerSelectionBoard.shopPanelBoxGameObject.transform.localScale == Vector3.zero && !map.playerSelectionBoard.IsPLayerPanelEnabled() && !map.confirmLevelBox.gameObject.activeInHierarchy)
		{
			// The click sound plays only when the map accepts the load request.
			if (map.TryToLoadLevel(levelData,playerLevelData,districtData))
			{
                mAudioSource.PlayOneShot(clicAudioClip);
			}
		}
    }

	private LTDescr tweenScale;

    /// <summary>
    /// This does nothing until InitLevelNode has stored the player data.
    /// </summary>
    public void SetSelected(bool selected)
    {
		if (playerLevelData == null)
			return;
		
		// Any running halo pulse is cancelled first, so a new loop never runs alongside an old
		// one.
		if (tweenScale != null)
			tweenScale.cancel();

        if (selected)
        {
            mSpriteRenderer.sprite = currentTexture;

			halloTexture.SetActive(true);

			// Pulses the halo from 0.4 to 0.8 scale over 1 second, back and forth, with sine
			// easing.
			tweenScale = LeanTween.scale(halloTexture, new Vector3(0.8f,0.8f,0.8f), 1.0f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0.4f,0.4f,0.4f));
        }
        else
        {
			halloTexture.SetActive(false);

			// For the first level, any unlocked level in the district (lastLevelUnlocked >= 0) or
			// district 0 shows it opened. Otherwise it opens only with access.
			if(playerLevelData.levelIndex == 0)
			{
				if(lastLevelUnlocked>=0 || districtData.id==0)
				{
					mSpriteRenderer.sprite = openedTexture;
				}
				else if (hasAccess)
				{
					mSpriteRenderer.sprite = openedTexture;
				}
			}
			else
			{
				// For later levels, lastLevelUnlocked == -1 forces the locked sprite even if
				// hasAccess is true.
				if(lastLevelUnlocked==-1)
				{
					mSpriteRenderer.sprite = lockedTexture;
				}
				else if(hasAccess)
				{
					mSpriteRenderer.sprite = openedTexture;
				}
			}
        }
    }

    /// <summary>
    /// Caches the arguments for SetSelected and OnMouseUpAsButton. The label is 1-based, so
    /// mapIndex 0 shows "1".
    /// </summary>
    public void InitLevelNode(PlayerLevelData _playerLevelData, LevelData _levelData, int mapIndex, int _lastLevelUnlocked, MapManager _map, DistrictData _districtData)
    {
        lastLevelUnlocked = _lastLevelUnlocked;

        levelData = _levelData;

        districtData = _districtData;

        playerLevelData = _playerLevelData;
		
        levelIndex = levelData.index;

        mText.text = "" + (mapIndex + 1);

		hasAccess = playerDataManager.HasAccessToLevel(playerLevelData.levelIndex, _districtData.id);
		
        map = _map;

		// The case overlay is hidden for the first level, or when access exists without counting
		// free access. Otherwise it is shown.
		if (playerDataManager.HasAccessToLevel_NoFreeAccess(playerLevelData.levelIndex, _districtData.id) || playerLevelData.levelIndex==0)
		{
			Case.enabled = false;
		}
		else
		{
			Case.enabled = true;
		}
		
		// The level last loaded in this district is drawn as current, with the pulsing halo.
		if (playerLevelData.levelIndex == playerDataManager.playerData.lastLevelLoaded && _districtData.id == playerDataManager.playerData.lastDistrictLoaded)
		{
			mSpriteRenderer.sprite = currentTexture;

			halloTexture.SetActive(true);

			tweenScale = LeanTween.scale(halloTexture, new Vector3(0.8f,0.8f,0.8f), 1.0f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setFrom(new Vector3(0.4f,0.4f,0.4f));
        }
        else
        {
			halloTexture.SetActive(false);
			
			// Outside the current level, the sprite is locked exactly when hasAccess is false.
			if (playerLevelData.levelIndex == 0 && hasAccess)
			{
				mSpriteRenderer.sprite = openedTexture;
			}
			else if(!hasAccess)
			{
				mSpriteRenderer.sprite = lockedTexture;
			}
			else
			{
				mSpriteRenderer.sprite = openedTexture;
			}
        }

        keyObject.SetActive(playerLevelData.nbStars == 3);

        perfectObject.SetActive(playerLevelData.hasPerfect);

        // Enables the first nbStars star objects, so stars must hold at least that many entries.
        // Stars are never switched off here.
        for (int i = 0; i < playerLevelData.nbStars; i++)
        {
            stars[i].SetActive(true);
        }
    }

}

/*
 * A clickable map object that opens its district's world riddle board through MapManager. Init
 * starts or stops a looping halo fade and spin. Awake caches the data managers from the
 * DataManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class PereFourasAccessWorldGUI : MonoBehaviour
{
    public SpriteRenderer Case;
    public GameObject halloTexture;

    public DistrictData districtData;

    public MapManager map;

    private DataManager dataManager;
    private PlayerDataManager playerDataManager;

    public AudioSource mAudioSource;
    public AudioClip clicAudioClip;
    void Awake()
    {
        dataManager = DataManager.GetInstance();
        playerDataManager = dataManager.getPlayerDataManager();
    }

    void Start()
    {

    }

    #region Halo
    LTDescr tweenAlpha;
    LTDescr tweenRotate;
    /// <summary>
    /// With showHalo set, it first calls itself with false to cancel any running tweens, so
    /// repeated calls do not pile up. It then ping-pongs the halo alpha from 0 to 1 over 2 seconds
    /// and the rotation through 360 degrees over 1.5 seconds.
    /// </summary>
    public void Init(bool showHalo)
    {
        if (showHalo)
        {
            Init(false);
            tweenAlpha = LeanTween.alpha(halloTexture, 1f, 2f).setLoopPingPong().setEase(LeanTweenType.easeInOutSine).setFrom(0);
            tweenRotate = LeanTween.rotateAround(halloTexture, new Vector3(0, 0, 1), 360, 1.5f).setLoopPingPong(-1);
        }
        else
        {
            if (tweenAlpha != null)
            {
                tweenAlpha.cancel();
                tweenRotate.cancel();
            }
        }
    }

    #endregion
    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on.
    /// TryToDisplay_WorldRiddle is evaluated last, so the board opens only after the other checks
    /// pass. The click sound plays only if the board actually opened.
    /// </summary>
    private void OnMouseUpAsButton()
    {

        if (map.riddleBoard.transform.localScale == Vector3.zero && //first box closed
            map.playerSelectionBoard.shopPanelBoxGameObject.transform.localScale == Vector3.zero && //first box closed
           !map.playerSelectionBoard.IsPLayerPanelEnabled() && //If the characterBoard is not opened
           !map.confirmLevelBox.gameObject.activeInHierarchy &&
            map.TryToDisplay_WorldRiddle(districtData))
        {
            mAudioSource.PlayOneShot(clicAudioClip);
        }
    }
}

/*
 * Maps the Escape key, which Unity also reports for the Android back button, onto closing
 * whichever menu window is recorded as current. Other screens call AddNewMenuEvent to record their
 * window type. Update then routes each Escape press through TryToProcessEscapeButton to the
 * matching close method on MainMenuManager, PlayerSelectionManager, its map manager,
 * QuickPlayersSelectionManager or DefiDeBlanche. At the main menu's top level, one press opens a
 * quit confirm box and the next press closes it again. On the map, the top level returns to the
 * Home scene through LevelLoader.
 */
using UnityEngine;

public class MainMenuAndroid : MonoBehaviour {

    public MainMenuManager mainMenuManager;

    public DefiDeBlanche DefiDeBlanche;

    public PlayerSelectionManager playerGUI;

    /// <summary>
    /// The window that the next Escape press will close; it changes only through AddNewMenuEvent or
    /// inside the escape switch.
    /// </summary>
    private MenuWindowType currenMenuWindowType;

    DataManager dataManager;
    LevelLoader levelLoader;
    LocalizationManager localizationManager;

    public QuickPlayersSelectionManager quickSelectManager;

    /// <summary>
    /// Stays true while the quit confirm box is shown or still fading out, so a repeated display
    /// request is ignored.
    /// </summary>
    bool confirmBoxDisplayed;

    public RectTransform confirmBoxBlackBGRect;
    public UnityEngine.UI.Image confirmBoxBlackBGImage;
    public GameObject confirmBoxGameObject;

    public Color plainColorForBlackBg;
    public Color transparentColorForBlackBg;

    void Awake()
    {
        dataManager = DataManager.GetInstance();
        levelLoader = dataManager.GetLevelLoader();
        localizationManager = dataManager.getLocalizationManager();
    }

   
    // Update is called once per frame
    void Update()
    {
        // NONE switches back handling off entirely, as after leaving the map for Home, until some
        // screen records a new window.
        if (currenMenuWindowType != MenuWindowType.NONE)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TryToProcessEscapeButton();
            }
        }
    }

    /// <summary>
    /// Plain overwrite with no stack of earlier windows, so the last call wins.
    /// </summary>
    public void AddNewMenuEvent(MenuWindowType newType)
    {
        currenMenuWindowType = newType;
    }

  

    private void TryToProcessEscapeButton()
    {
        // Cases that set MAIN_MENU_BACK or MAP_BACK close a top-level window so the next press
        // moves one level up; the other cases leave the recorded type as it is here.
        switch (currenMenuWindowType)
        {
            case MenuWindowType.REWARD:
                // The DefiDeBlanche reference may be unset, so the close call is skipped then, but
                // the state still moves to MAIN_MENU_BACK.
                if (DefiDeBlanche != null)
                {
                    DefiDeBlanche.OnCloseDefiDeBlanche();
                }
                currenMenuWindowType = MenuWindowType.MAIN_MENU_BACK;
                break;
            case MenuWindowType.OPTIONS_MAIN:
                mainMenuManager.OnCloseOptions();
                currenMenuWindowType = MenuWindowType.MAIN_MENU_BACK;
                break;
            case MenuWindowType.OPTIONS_CREDITS:
                mainMenuManager.OnCloseCredits();
                break;
            case MenuWindowType.OPTIONS_NOUVEAUTES:
                mainMenuManager.OnCloseNouveautes();
                break;
            case MenuWindowType.OPTIONS_CONFIRM_ERASE:
                mainMenuManager.OnCloseConfirmBox();
                break;
            case MenuWindowType.OPTIONS_CODE:
                mainMenuManager.OnCloseRiddleBoard_AnswerResult();
                break;
            case MenuWindowType.SHOP:
                mainMenuManager.OnCloseShop_Packs();
                currenMenuWindowType = MenuWindowType.MAIN_MENU_BACK;
                break;
            case MenuWindowType.SHOP_UPGRADE:
                mainMenuManager.OnCloseShop();
                currenMenuWindowType = MenuWindowType.MAIN_MENU_BACK;
                break;
            case MenuWindowType.SHOP_CONFIRM_CLOSE:
                mainMenuManager.OnCloseSingleConfirmBox();
                break;
            case MenuWindowType.SHOP_CONFIRM_BUY:
                mainMenuManager.OnCloseConfirmBox();
                break;
            case MenuWindowType.SHOP_CONFIRM_BUY_UPGRADE:
                mainMenuManager.OnCloseConfirmBox();
                break;
            case MenuWindowType.MAP_SHOP:
                playerGUI.OnCloseShopPanel();
                currenMenuWindowType = MenuWindowType.MAP_BACK;
                break;
            case MenuWindowType.MAP_PRE_RUN:
                playerGUI.mapManager.OnCloseConfirmBox();
                currenMenuWindowType = MenuWindowType.MAP_BACK;
                break;
            case MenuWindowType.MAP_HINTS:
                playerGUI.mapManager.OnCloseHints();
                currenMenuWindowType = MenuWindowType.MAP_BACK;
                break;
            case MenuWindowType.MAP_CHOOSE_PLAYER:
                playerGUI.OnClosePlayerBoard(false);
                break;
            case MenuWindowType.MAP_SHOP_CONFIRM_CLOSE:
                playerGUI.OnCloseSingleConfirmBox();
                break;
            case MenuWindowType.MAP_SHOP_CONFIRM_BUY:
                playerGUI.OnCloseConfirmBox();
                break;
            // Leaving the map loads Home and sets NONE, so further presses are ignored during the
            // load until a new window is recorded.
            case MenuWindowType.MAP_BACK:
                levelLoader.LoadScene("Home");
                currenMenuWindowType = MenuWindowType.NONE;
                break;
            // At the main menu's top level the first press only asks for confirmation and does not
            // quit.
            case MenuWindowType.MAIN_MENU_BACK:
                TryToExitApp();
                break;
            // A press while the quit box is open cancels it instead of quitting.
            case MenuWindowType.MAIN_QUIT_APP:
                OnCloseConfirmBox();
                break;
            case MenuWindowType.MAIN_MENU_POTENTIAL_ITEM_BUY:
                mainMenuManager.OnCloseSingleConfirmBox_potentialItem();
                break;
            case MenuWindowType.MAIN_MENU_CHOICE_MODE:
                mainMenuManager.OnCloseSingleConfirmBox_modeChoice();
                break;
            case MenuWindowType.MAIN_MENU_ENDLESS_MODE:
                mainMenuManager.OnCancelEndlessMode(false);
                break;
            case MenuWindowType.QUICK_PLAYER_SELECT:
                quickSelectManager.OnClose_QuickSelect();
                break;
            case MenuWindowType.QUICK_SELECT_CONFIRM_BOX:
                quickSelectManager.OnCloseConfirmBox_freeRun();
                break;
            case MenuWindowType.QUICK_SELECT_CONFIRM_SINGLE_BOX:
                quickSelectManager.OnCloseSingleConfirmBox();
                break;
            case MenuWindowType.MAP_RIDDLE:
                playerGUI.mapManager.OnCloseRiddleBoard();
                currenMenuWindowType = MenuWindowType.MAP_BACK;
                break;
            case MenuWindowType.MAP_RIDDLE_RESULT:
                playerGUI.mapManager.OnCloseRiddleBoard_AnswerResult();
                break;
            case MenuWindowType.MAIN_MENU_CLOUD:
                mainMenuManager.OnCloseConfirmBox_Cloud();
                break;
        }
    }


    private void ConfirmBoxDisplay()
    {
        if (confirmBoxDisplayed)
        {
            return;
        }

        // Recording MAIN_QUIT_APP first makes the next Escape press close this box.
        AddNewMenuEvent(MenuWindowType.MAIN_QUIT_APP);

        // The image is enabled before the tween starts so the fade from transparent is visible.
        confirmBoxBlackBGImage.enabled = true;

        confirmBoxDisplayed = true;
        // The background alpha fades in over 0.2 s while the box scales up from zero over 0.3 s.
        LeanTween.alpha(confirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
        LeanTween.scale(confirmBoxGameObject, new Vector3(1f, 1f, 1f), 0.3f).setFrom(Vector3.zero);
    }

    public void OnCloseConfirmBox()
    {
        // Only the alpha tween carries a completion callback, so the state reset waits for the 0.2
        // s fade. Until then the recorded type is still MAIN_QUIT_APP, and another press restarts
        // both tweens.
        LeanTween.alpha(confirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_confirmBox);
        LeanTween.scale(confirmBoxGameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1f, 1f, 1f));
    }

    private void OnCompleteFadeFromBlack_confirmBox()
    {
        // Runs after the fade out: it hides the background, clears the display flag and returns to
        // MAIN_MENU_BACK, so the next press shows the box again.
        confirmBoxBlackBGImage.enabled = false;

        confirmBoxDisplayed = false;
        AddNewMenuEvent(MenuWindowType.MAIN_MENU_BACK);
    }

    private void TryToExitApp()
    {
        ConfirmBoxDisplay();
    }

    public void OnExitGame()
    {
        // Application.Quit ends the player in device builds and is ignored inside the Unity
        // editor; the escape switch never calls this method.
        Application.Quit();
    }

}

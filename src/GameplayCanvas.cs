/*
 * Drives the gameplay HUD: the level selector, the slide-in top and bottom menus, the soldier
 * selection cards, the meat and soldier counters, and the end and lock panels. It is a persistent
 * singleton; Start builds one card per soldier model and selects the first, and card choices are
 * forwarded to GameLevelBase. Level changes go through reloadLevel, which raises OnLevelReloaded
 * for listeners such as the IAP buttons, refreshes the unlock button and labels, slides both menus
 * into view and reselects the first card. The menu toggle buttons double as state flags: their
 * flipped scale or rotation, set when a slide finishes, tells the next click which way to go.
 */
using DG.Tweening;
using external;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameplayCanvas : MonoBehaviour
{
    /// <summary>
    /// Raised by reloadLevel with the new level number.
    /// </summary>
    public delegate void ReloadLevelDelegate(int level);
    public event ReloadLevelDelegate OnLevelReloaded;

    [SerializeField]
    private TouchManager m_TouchManager;

    public TouchManager TouchingManager
    {
        get
        {
            return m_TouchManager;
        }
    }

    public Button unlockBtn;

    [SerializeField]
    private RectTransform m_ItemContainer;

    [SerializeField]
    private SoldierCard m_CardTemplate;

    [SerializeField]
    private Transform m_TopMenu;

    [SerializeField]
    private Transform m_SubMenu;

    [SerializeField]
    private Transform m_TopMenuShowPos;

    [SerializeField]
    private Transform m_TopMenuHidePos;

    [SerializeField]
    private Transform m_SubMenuShowPos;

    [SerializeField]
    private Transform m_SubMenuHidePos;

    [SerializeField]
    private GameObject m_GameEnd;

    [SerializeField]
    private GameObject m_GameLock;

    [Header("Buttons")]
    [SerializeField]
    private Transform m_ButtonShowHideTopMenu;

    [SerializeField]
    private Transform m_ButtonShowHideSubMenu;

    [SerializeField]
    private Button m_ButtonPlay;

    [Header("Bottom Menu")]
    [SerializeField]
    private Text m_TextLevel;

    [SerializeField]
    private Text m_TextLevelLock;

    [SerializeField]
    private Text m_TextMeatCount;

    [SerializeField]
    private Text m_TextSoldierCount;

    private int m_CurrentLevel;

    private List<SoldierCard> m_ListSoldierCard = new List<SoldierCard>();

    public static GameplayCanvas Instance { get; private set; }

    /// <summary>
    /// onBackHome and the card unlock popup call this before loading another scene, because the
    /// DontDestroyOnLoad canvas would otherwise carry over.
    /// </summary>
    public static void destroyInstance()
    {
        Destroy(Instance.gameObject);
    }

    public void WinLevel()
    {
        // UserManager receives the level one below the current one, e.g. level 3 is reported as 2.
        Singleton<UserManager>.getInstance().WinLevel(m_CurrentLevel - 1);
        reloadLevel();
    }

    private void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; later copies destroy
        // themselves.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }
    private void Start()
    {
        SoldierInfoModel[] soldiers = Singleton<ModelManager>.getInstance().SoldierArray;
        foreach (SoldierInfoModel soldier in soldiers)
        {
            // The card list holds only models with IDs below 100, in model-array order.
            if (soldier.ID >= 100)  //ignore hero
                continue;
            // Cards are cloned under the container from the template, which initUI then hides.
            SoldierCard item = Instantiate(m_CardTemplate, m_ItemContainer, false);
            item.updateData(soldier, onSelectCard);
            m_ListSoldierCard.Add(item);
        }
        initUI();
        TouchingManager.OnTouchBegan += onTouchOnMap;
    }

    private void OnDestroy()
    {
        TouchingManager.OnTouchBegan -= onTouchOnMap;
    }

    private void initUI()
    {
        m_ItemContainer.gameObject.SetActive(true);
        m_CardTemplate.gameObject.SetActive(false);

        // Switching both panels on and then off lets Unity run their components' Awake and
        // OnEnable once before they start hidden.
        m_GameEnd.SetActive(true);
        m_GameLock.SetActive(true);
        m_GameEnd.SetActive(false);
        m_GameLock.SetActive(false);

        // The starting level comes from GameLevelBase; after that only previousLevel and nextLevel
        // change m_CurrentLevel.
        m_CurrentLevel = GameLevelBase.Instance.CurrentLevel;
        updateTextLevel();
        resetSoldierCard();
    }

    private void onTouchOnMap(Vector2 position)
    {

    }

    public void updateSoldierCount(int count, int maxCount)
    {
        m_TextSoldierCount.text = count + "/" + maxCount;
    }

    public void updateMeat(int meat, int maxMeatCount)
    {
        // Shows the remaining amount, e.g. meat 30 with a maximum of 100 displays 70.
        m_TextMeatCount.text = (maxMeatCount - meat).ToString();
    }

    public void setButtonPlayEnabled(bool enabled)
    {
        m_ButtonPlay.gameObject.SetActive(enabled);
        m_ButtonPlay.interactable = enabled;
    }

    public void previousLevel()
    {
        // Levels stay within 1..Config.MAX_LEVEL; a step past either end does nothing.
        if (m_CurrentLevel > 1)
        {
            --m_CurrentLevel;
            reloadLevel();
        }
    }

    public void nextLevel()
    {
        if (m_CurrentLevel < Config.MAX_LEVEL)
        {
            ++m_CurrentLevel;
            reloadLevel();
        }
    }

    public void reloadLevel(bool enablePlayBtn = false)
    {
        // Listeners run first, so CustomIAPButton instances reset and hide before the UI is
        // refreshed.
        if (OnLevelReloaded != null)
            OnLevelReloaded(m_CurrentLevel);
        // The unlock button is usable up to two levels past the highest won level, e.g.
        // MaxWonLevel 4 allows levels 1 to 6.
        unlockBtn.interactable = m_CurrentLevel <= Singleton<UserManager>.getInstance().MaxWonLevel() + 2;
        updateTextLevel();
        showTopMenu();
        showBottomMenu();
        resetSoldierCard();
        // Without the flag, the play button keeps whatever visibility it already had.
        if (enablePlayBtn)
        {
            m_ButtonPlay.gameObject.SetActive(true);
        }
    }

    public void setLockScreenEnabled(bool enabled)
    {
        m_GameLock.SetActive(enabled);
        // The main level label is hidden while the lock panel, which has its own level label, is
        // shown.
        m_TextLevel.gameObject.SetActive(!enabled);
    }

    public void endGame()
    {
        StartCoroutine(EndGameDelay());
    }

    void updateTextLevel()
    {
        var content = "Level " + m_CurrentLevel;
        m_TextLevel.text = m_TextLevelLock.text = content;
    }

    private IEnumerator EndGameDelay()
    {
        // The end panel appears 1.5 s after endGame, and then the ad controller is asked to check
        // for a fullscreen ad.
        yield return new WaitForSeconds(1.5f);
        m_GameEnd.SetActive(true);
        Singleton<AdmobControler>.getInstance().CheckShowFullscreen();
    }

    void resetSoldierCard()
    {
        foreach (SoldierCard card in m_ListSoldierCard)
            card.unSelect();
        // Needs at least one card; selecting the first goes through SoldierCard.onSelect, which
        // shows the unlock popup instead if that soldier is locked.
        m_ListSoldierCard[0].onSelect();
    }

    private void onSelectCard(int soldierID, bool isSelect)
    {
        // A deselect clears the choice with ID 0.
        if (isSelect)
            GameLevelBase.Instance.setSelectSoldierID(soldierID);
        else
            GameLevelBase.Instance.setSelectSoldierID(0);

        foreach (SoldierCard card in m_ListSoldierCard)
        {
            // Every other card loses its highlight, so at most one card stays selected.
            if (card.HeroID != soldierID)
                card.unSelect();
        }

    }

    public void onButtonPlay()
    {
        m_ButtonPlay.gameObject.SetActive(false);
        GameLevelBase.Instance.startGame();
    }

    public void onClearSoldier()
    {
        // Only interactivity is turned off; the button stays visible until setButtonPlayEnabled or
        // onButtonPlay changes it.
        m_ButtonPlay.interactable = false;
        GameLevelBase.Instance.clearAllSoldier();
    }

    public void onBackHome()
    {
        destroyInstance();
        SceneUtils.loadScene(SceneConfig.SceneEnum.MainMenu.ToString());
    }

    public void onButtonShowHideTopMenu()
    {
        // topMenuStopMoving sets a negative y scale when the menu rests at its show position, so a
        // negative value means shown and the click hides it.
        if (m_ButtonShowHideTopMenu.localScale.y < 0)
            hideTopMenu();
        else
            showTopMenu();
    }

    private void hideTopMenu()
    {
        moveMenu(m_TopMenu, m_TopMenuHidePos.position, topMenuStopMoving);
    }

    private void showTopMenu()
    {
        moveMenu(m_TopMenu, m_TopMenuShowPos.position, topMenuStopMoving);
    }

    private void topMenuStopMoving()
    {
        Vector3 scl = m_ButtonShowHideTopMenu.localScale;
        // A squared distance under 10 (about 3.2 units) from the show position counts as shown.
        if (Vector3.SqrMagnitude(m_TopMenu.transform.position - m_TopMenuShowPos.position) < 10)
            scl.y = -1;
        else
            scl.y = 1;
        m_ButtonShowHideTopMenu.localScale = scl;
    }

    public void onButtonShowHideSubMenu()
    {
        // A z angle of 90 marks the menu as shown; -90 reads back as 270, so any other angle
        // triggers a show.
        if (Mathf.Approximately(m_ButtonShowHideSubMenu.localEulerAngles.z, 90))
            hideBottomMenu();
        else
            showBottomMenu();
    }

    private void showBottomMenu()
    {
        moveMenu(m_SubMenu, m_SubMenuShowPos.position, bottomMenuStopMoving);
    }

    private void hideBottomMenu()
    {
        moveMenu(m_SubMenu, m_SubMenuHidePos.position, bottomMenuStopMoving);
    }

    private void bottomMenuStopMoving()
    {
        Vector3 rot = m_ButtonShowHideSubMenu.localEulerAngles;
        if (Vector3.SqrMagnitude(m_SubMenu.transform.position - m_SubMenuShowPos.position) < 10)
            rot.z = 90f;
        else
            rot.z = -90;
        m_ButtonShowHideSubMenu.localEulerAngles = rot;
        // The toggle is hidden while the game is in the Playing state.
        m_ButtonShowHideSubMenu.gameObject.SetActive(GameController.Instance.CurrentState != GameState.Playing);
    }

    private void moveMenu(Transform transform, Vector3 position, TweenCallback onComplete = null)
    {
        // Killing the running tween first lets a new toggle interrupt a slide in progress instead
        // of competing with it.
        transform.DOKill();
        // Snapping is on, so positions are rounded to whole units during the move.
        transform.DOMove(position, Config.TOP_MENU_ANIM_DURATION, true)
            .OnComplete(onComplete);
    }

    public void animateTextMeat()
    {
        // Killing the tween and resetting the scale first makes repeated calls restart the pulse
        // from 1 instead of stacking; the pulse grows to 1.5x over 0.2 s and returns, 0.4 s in
        // all.
        m_TextMeatCount.transform.DOKill();
        m_TextMeatCount.transform.localScale = Vector3.one;
        m_TextMeatCount.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetLoops(2, LoopType.Yoyo);
    }

    public void animteTextSoldierCount()
    {
        // Same pulse as animateTextMeat, applied to the soldier counter.
        m_TextSoldierCount.transform.DOKill();
        m_TextSoldierCount.transform.localScale = Vector3.one;
        m_TextSoldierCount.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetLoops(2, LoopType.Yoyo);
    }
}

/*
 * Runs a level's setup phase, in which the player places and removes heroes by tapping the
 * battlefield within meat and head-count limits. Start caches the sprites and hero footprint,
 * refreshes the lock screen, the play button and the counters, and subscribes to the canvas
 * touch-end and level-reload events; OnDestroy detaches them. A tap in the Idle state either
 * removes a tapped hero and refunds its meat, or spawns the selected hero behind a spawn effect
 * once the boundary, meat and count checks pass. startGame clears the selection and hands control
 * to GameController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using external;

public class GameLevelBase : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so this returns the most recently awakened level object.
    /// </summary>
    public static GameLevelBase Instance { get; private set; }

    [SerializeField]
    int m_CurrentLevel;

    public int CurrentLevel { get { return m_CurrentLevel; } }

    [SerializeField]
    [ReadOnly]
    int m_UsedMeat = 0;

    /// <summary>
    /// MaxMeat and MaxSoldierCount are public so the reward and purchase buttons can raise them;
    /// those buttons then call updateMeatAndSoldierCount.
    /// </summary>
    [SerializeField]
    public int MaxMeat;
    [SerializeField]
    public int MaxSoldierCount = 10;

    SpriteRenderer m_Background;
    SpriteRenderer m_Boundary;
    Camera m_Camera;
    /// <summary>
    /// The selected hero ID. A value of zero or less makes onTouchEnd ignore taps.
    /// </summary>
    int m_CurrentSoliderID = 1;
    List<SoldierComponent> m_ListHero = new List<SoldierComponent>();
    Vector3 m_SoldierPickSize = Vector3.zero;

    /// <summary>
    /// Depth used at the bottom of the background. Spawn z is interpolated from here up to 1 at the
    /// top.
    /// </summary>
    float m_ZorderMin = -0.5f;

    protected virtual void Awake()
    {
        Instance = this;
        m_Camera = Camera.main;
    }

    // Use this for initialization
    void Start()
    {
        // Hero 1's sprite size is used as the footprint of every hero in the boundary check.
        Sprite soldierSprite = SoldierUtils.Instance.getSoldierSprite(1);
        m_SoldierPickSize = soldierSprite.bounds.size;

        m_Background = Background.Instance.BackgroundSprite;
        m_Boundary = Background.Instance.BoundarySprite;

        updateLockScreen();

        updateButtonPlay();

        updateMeatAndSoldierCount();

        AudioManager.SetVolumeBackgroundMusic(0.2f);

        GameplayCanvas.Instance.TouchingManager.OnTouchEnd += onTouchEnd;
        // A reload request from the canvas loads the scene named "lv" followed by the level
        // number.
        GameplayCanvas.Instance.OnLevelReloaded += loadLevel;
    }
  
    void OnDestroy()
    {
        GameplayCanvas.Instance.TouchingManager.OnTouchEnd -= onTouchEnd;
        GameplayCanvas.Instance.OnLevelReloaded -= loadLevel;
    }

    public void loadLevel(int level)
    {
        // Levels outside 1 to Config.MAX_LEVEL are ignored. For example, 3 loads the scene "lv3".
        if (level >= 1 && level <= Config.MAX_LEVEL)
        {
            m_CurrentLevel = level;
            SceneManager.LoadScene("lv" + level);
        }
    }

    public void startGame()
    {
        // A zero selection makes onTouchEnd stop placing or removing heroes.
        m_CurrentSoliderID = 0;

        GameController.Instance.StartGame();
    }

    public void setSelectSoldierID(int soldierID)
    {
        m_CurrentSoliderID = soldierID;
    }

    public void clearAllSoldier()
    {
        resetMeat();
        resetHeadCount();

        updateButtonPlay();

        updateMeatAndSoldierCount();
    }

    void resetHeadCount()
    {
        // Removes heroes from the front of the list until it is empty, destroying each one's
        // GameObject.
        while (m_ListHero.Count > 0)
        {
            var soldier = m_ListHero[0];
            DestroyObject(soldier.gameObject);
            m_ListHero.RemoveAt(0);
        }
    }

    void resetMeat()
    {
        m_UsedMeat = 0;
    }

    public void onTouchEnd(Vector2 position)
    {
        if (GameController.Instance.CurrentState != GameState.Idle)
        {
            return;
        }

        // Without a selected hero the tap does nothing, but the play button and counters are still
        // refreshed below.
        if (m_CurrentSoliderID > 0)
        {
            Ray ray = m_Camera.ScreenPointToRay(position);
            RaycastHit hitInfo;

            if (Physics.Raycast(ray, out hitInfo))
            {
                // The hero's right half must stay left of the boundary's left edge. For example,
                // with a sprite 1 wide and boundary min.x 0, a hit at x -0.4 gives 0.1 > 0 and is
                // rejected, while a hit at -0.6 is accepted.
                if (hitInfo.point.x + m_SoldierPickSize.x / 2f > m_Boundary.bounds.min.x)
                {
                    Debug.LogWarning("Cannot put hero cross the boundary line");
                    AudioManager.playEffect("put_hero_error");

                    colorBoundary();

                    return;
                }

                // A tap on a collider whose name contains "Hero" removes that hero instead of
                // placing a new one.
                if (hitInfo.collider.name.Contains("Hero"))
                {
                    var soldierComponent = hitInfo.collider.GetComponent<SoldierComponent>();

                    if (m_ListHero.Contains(soldierComponent))
                    {
                        m_ListHero.Remove(soldierComponent);

                        AudioManager.playEffect("remove_hero");
                    }

                    SoldierInfoModel soldierInfo = Singleton<ModelManager>.getInstance().SoldierInfoByID(soldierComponent.ID);
                    // The refund is clamped at 0, so used meat never goes negative.
                    m_UsedMeat = Mathf.Max(0, m_UsedMeat - soldierInfo.CostBuyMeat);
                    DestroyObject(soldierComponent.gameObject);
                }
                else
                {
                    SoldierInfoModel soldierInfo = Singleton<ModelManager>.getInstance().SoldierInfoByID(m_CurrentSoliderID);
                    // For example, with MaxMeat 100, 80 already used and a cost of 30, the total
                    // is 110 > 100, so placement is refused.
                    if ((soldierInfo.CostBuyMeat + m_UsedMeat) > MaxMeat)
                    {
                        Debug.LogWarning("max meat reach");
                        AudioManager.playEffect("put_hero_error");
                        GameplayCanvas.Instance.animateTextMeat();
                        return;
                    }

                    // Meat is checked before head count, so a tap that fails both checks only
                    // animates the meat text.
                    if (m_ListHero.Count >= MaxSoldierCount)
                    {
                        Debug.LogWarning("max soldier reach");
                        AudioManager.playEffect("put_hero_error");
                        GameplayCanvas.Instance.animteTextSoldierCount();
                        return;
                    }

                    Vector3 spawnPosition = hitInfo.point;

                    var soldier = SoldierUtils.spawnHero(m_CurrentSoliderID);
                    // Depth follows height. A hit at the background's vertical midpoint gives t =
                    // 0.5 and z = Lerp(-0.5, 1, 0.5) = 0.25, and Lerp clamps hits outside the
                    // background to the range -0.5 to 1.
                    spawnPosition.z = Mathf.Lerp(m_ZorderMin, 1f, (hitInfo.point.y - m_Background.bounds.min.y) / m_Background.bounds.size.y);
                    soldier.transform.position = spawnPosition;
                    soldier.HeadRight = true;
                    // The hero stays inactive until the spawn effect calls back, but it is counted
                    // and charged at once.
                    soldier.gameObject.SetActive(false);
                    m_ListHero.Add(soldier);

                    SoldierSpawnEffect effect = Instantiate(Resources.Load<SoldierSpawnEffect>("Prefabs/EffectSpawnHero"));
                    effect.transform.position = spawnPosition + Config.EFFECT_DELTA_POSITION;
                    effect.showEffect(()=> {
                        soldier.gameObject.SetActive(true);
                    });

                    m_UsedMeat = m_UsedMeat + soldierInfo.CostBuyMeat;
                    AudioManager.playEffect("put_hero");
                }

                Debug.Log("Move item to " + hitInfo.point);

            }
        }

        updateButtonPlay();
        updateMeatAndSoldierCount();
    }

    void updateLockScreen()
    {
        // A level is playable if it is at most one past the highest won level. For example, with 4
        // as the highest win, level 5 is open and level 6 shows the lock screen.
        if (m_CurrentLevel <= Singleton<UserManager>.getInstance().MaxWonLevel() + 1)
        {
            GameplayCanvas.Instance.setLockScreenEnabled(false);
        }
        else
        {
            GameplayCanvas.Instance.setLockScreenEnabled(true);
        }
    }

    void updateButtonPlay()
    {
        GameplayCanvas.Instance.setButtonPlayEnabled(m_ListHero.Count > 0);
    }

    public void updateMeatAndSoldierCount()
    {
        GameplayCanvas.Instance.updateMeat(m_UsedMeat, MaxMeat);
        GameplayCanvas.Instance.updateSoldierCount(m_ListHero.Count, MaxSoldierCount);
    }

    void colorBoundary()
    {
        // Kills any running fade and resets alpha to 1 before fading to 0 and back over 0.2
        // seconds, so a repeated error restarts the flash.
        m_Boundary.DOKill();

        Color sol = m_Boundary.color;
        sol.a = 1f;
        m_Boundary.color = sol;
        m_Boundary.DOFade(0, 0.1f).SetLoops(2, LoopType.Yoyo);
    }
}

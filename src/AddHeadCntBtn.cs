/*
 * Rewarded-video button that raises the level's soldier cap. A click asks RewardController for an
 * AddHeadCount video or shows an error popup. The reward adds m_valueAdd to
 * GameLevelBase.MaxSoldierCount and refreshes the counters. Disable shows the sibling
 * CustomIAPButton and hides this one, and Reset restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using external;

public class AddHeadCntBtn : RewardReceiver
{
    [SerializeField]
    private Button m_Btn;
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private int m_valueAdd = 2;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        m_RewardType = RewardType.AddHeadCount;
        m_Btn.onClick.RemoveAllListeners();
        m_Btn.onClick.AddListener(OnBtn);

        m_Text.text = "+" + m_valueAdd;
    }

    void OnValidate()
    {
        m_Btn = GetComponent<Button>();
        m_Text = GetComponentInChildren<Text>();
    }

    void OnBtn()
    {
        if (m_HasReward)
        {
            return;
        }

        if (Singleton<RewardController>.getInstance().CanShowVideoReward())
        {
            Singleton<RewardController>.getInstance().CheckShowVideoReward(RewardType.AddHeadCount);
        }
        else
        {
            Debug.Log("dont have video ads");

            Popup.showPopup("Error", "Don't have video reward right now!\nPlease try again later!");
        }
    }

    public override void OnReward(RewardType type, int value)
    {
        base.OnReward(type, value);

        if (type == RewardType.AddHeadCount)
        {
            GameLevelBase gameLevelBase = FindObjectOfType<GameLevelBase>();
            // With the default 2, a cap of 10 becomes 12. Rewards of other types are ignored.
            gameLevelBase.MaxSoldierCount += m_valueAdd;
            gameLevelBase.updateMeatAndSoldierCount();
        }
    }

    public override void Disable()
    {
        // Inactive children are included so the hidden paid alternative is found and shown in
        // place of this button.
        CustomIAPButton iap = transform.parent.GetComponentInChildren<CustomIAPButton>(true);
        if (iap != null)
        {
            iap.gameObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// level defaults to 0 here. Clearing m_HasReward lets the video reward be claimed again.
    /// </summary>
    public override void Reset(int level = 0)
    {
        base.Reset(level);

        m_HasReward = false;
        gameObject.SetActive(true);
    }
}

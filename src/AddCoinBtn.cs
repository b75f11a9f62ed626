/*
 * Offers a rewarded video that raises the current level's meat cap. A click asks RewardController
 * to show an AddMeat video, or shows an error popup when no video is available. The reward
 * callback adds m_valueAdd to GameLevelBase.MaxMeat and refreshes the on-screen counters. Disable
 * hides this button and shows the sibling CustomIAPButton in its place, and Reset brings this
 * button back with its reward cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using EpicBattle;
using UnityEngine.Events;
using external;

public class AddCoinBtn : RewardReceiver
{
    [SerializeField]
    private Button m_Btn;
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private int m_valueAdd = 50;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        m_RewardType = RewardType.AddMeat;
        // Earlier runtime listeners are removed before OnBtn is added, so the click handler is
        // attached only once.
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
        // m_HasReward is inherited from RewardReceiver and blocks repeat claims until Reset clears
        // it.
        if (m_HasReward)
        {
            return;
        }

        if (Singleton<RewardController>.getInstance().CanShowVideoReward())
        {
            Singleton<RewardController>.getInstance().CheckShowVideoReward(RewardType.AddMeat);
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

        if (type == RewardType.AddMeat)
        {
            GameLevelBase gameLevelBase = FindObjectOfType<GameLevelBase>();

            // With the default 50, a MaxMeat of 200 becomes 250. Rewards of any other type are
            // ignored here.
            gameLevelBase.MaxMeat += m_valueAdd;
            gameLevelBase.updateMeatAndSoldierCount();
        }
    }

    public override void Disable()
    {
        // The search includes inactive children, so the hidden paid alternative can be found and
        // switched on in place of this button.
        CustomIAPButton iap = transform.parent.GetComponentInChildren<CustomIAPButton>(true);
        if (iap != null)
        {
            iap.gameObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }

    public override void Reset(int level)
    {
        base.Reset(level);

        m_HasReward = false;
        gameObject.SetActive(true);
    }
}

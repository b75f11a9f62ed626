/*
 * Rewarded-video button that grants diamonds. initUI sets the amount from the game state (130
 * after a win, Config.DIAMOND_REWARD_VIDEO otherwise) and re-arms the button each time it is
 * enabled. OnBtn requests an AddDiamond video, and OnReward credits the diamonds and plays a
 * flying-diamond animation. Disable only greys the button out and hides its effect; it does not
 * hide the button itself.
 */
using UnityEngine;
using UnityEngine.UI;
using external;

public class AddDiamondBtn : RewardReceiver
{
    [SerializeField]
    private Button m_Btn;
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private int m_ValueAdd = 100;
    [SerializeField]
    private GameObject m_Effect;

    [SerializeField]
    private FlyingDiamondInitor m_anim;

    bool m_HasInitUI = false;

    // Use this for initialization
    void Start()
    {
        m_RewardType = RewardType.AddDiamond;
        m_Btn.onClick.AddListener(OnBtn);

        initUI();
    }

    void OnEnable()
    {
        initUI();
    }

    void OnValidate()
    {
        m_Text = GetComponentInChildren<Text>();
        m_Btn = GetComponent<Button>();
    }

    void initUI()
    {
        // OnEnable runs before Start, so if GameController is missing at that point, Start calls
        // initUI again.
        if (GameController.Instance == null)
        {
            return;
        }

        if (GameController.Instance.CurrentState == GameState.End_Win)
        {
            m_ValueAdd = 130;
        }
        else
        {
            m_ValueAdd = Config.DIAMOND_REWARD_VIDEO;
        }

        m_Text.text = "+ " + m_ValueAdd;

        m_HasReward = false;
        m_Effect.SetActive(true);
        m_Btn.interactable = true;
    }

    void OnBtn()
    {
        if (m_HasReward)
        {
            return;
        }


        if (Singleton<RewardController>.getInstance().CanShowVideoReward())
        {
            Singleton<RewardController>.getInstance().CheckShowVideoReward(RewardType.AddDiamond);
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

        if (type == RewardType.AddDiamond)
        {
            Singleton<UserManager>.getInstance().AddDiamond(m_ValueAdd, 1.2f);
            // The number of animated diamonds is log10 of the amount, rounded, with a minimum of
            // 1. For example, 130 gives round(2.11) = 2, and 5 gives round(0.70) = 1, which the
            // Max keeps at 1.
            m_anim.CreateAnimate(Mathf.Max(Mathf.RoundToInt(Mathf.Log10(m_ValueAdd)), 1));

        }
    }

    public override void Disable()
    {
        m_Effect.SetActive(false);
        m_Btn.interactable = false;
    }
}

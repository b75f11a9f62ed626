/*
 * End-of-level panel. Each time it is enabled, it sets the title, the play-button label and the
 * bonus diamond text from whether GameController is in End_Win, shows the diamond total, and
 * listens to UserManager.OnDiamondChanged until disabled. A diamond change that carries a delay
 * updates the total after that delay with a pulse tween. The play button advances to the next
 * level after a win or reloads the current level after a loss, then hides the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using external;

public class GameEnd : MonoBehaviour
{
    [SerializeField]
    private Text m_TextTitle;
    [SerializeField]
    private Text m_TextTotalDiamond;
    [SerializeField]
    private Text m_TextBonusDiamond;


    [SerializeField] private Text m_TextButtonPlay;
    [SerializeField] private Text m_TextButtonBonus;

    bool m_HasInit;

	// Use this for initialization
	void Start ()
    {
        // OnEnable has already run init. m_HasInit prevents a second subscription when that call
        // succeeded, and lets Start retry when GameController was still missing.
        if (!m_HasInit)
        {
            init();
        }
	}

    void OnEnable()
    {
        init();
    }

    void OnDisable()
    {
        Singleton<UserManager>.getInstance().OnDiamondChanged -= onDiamondChanged;
    }

    void init()
    {
        if (GameController.Instance == null)
        {
            return;
        }

        m_HasInit = true;

        if (GameController.Instance.CurrentState == GameState.End_Win)
        {
            m_TextTitle.text = "Level completion !";
            m_TextButtonPlay.text = "Next level";
            m_TextBonusDiamond.text = "+ " + Config.DIAMOND_REWARD_WIN;
        }
        else
        {
            m_TextTitle.text = "<color=red>Level failed !</color>";
            m_TextButtonPlay.text = "Play again";
            m_TextBonusDiamond.text = "+ " + Config.DIAMOND_REWARD_LOSE;
        }

        m_TextTotalDiamond.text = Singleton<UserManager>.getInstance().CurrentDiamond.ToString();

        Singleton<UserManager>.getInstance().OnDiamondChanged += onDiamondChanged;
    }

    void onDiamondChanged(int diamond, float delay = 0f)
    {
        // Delays below Mathf.Epsilon count as zero, and the text updates at once.
        if (delay < Mathf.Epsilon)
        {
            m_TextTotalDiamond.text = diamond.ToString();
        }
        else
        {
            StartCoroutine(coroutineAnimateDiamondText(diamond, delay));
        }
    }

    IEnumerator coroutineAnimateDiamondText(int diamond, float delay)
    {
        yield return new WaitForSeconds(delay);

        m_TextTotalDiamond.text = diamond.ToString();

        // Running tweens are killed and the scale reset first, so overlapping updates cannot leave
        // the text enlarged. The two yoyo loops grow it to 1.5 and back over 0.4 seconds.
        m_TextTotalDiamond.transform.DOKill();
        m_TextTotalDiamond.transform.localScale = Vector3.one;
        m_TextTotalDiamond.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetLoops(2, LoopType.Yoyo);
    }

    public void onBtnHome()
    {
        GameplayCanvas.destroyInstance();

        SceneUtils.loadScene(SceneConfig.SceneEnum.MainMenu.ToString(), 0.5f);
    }

    public void onBtnNextLevel()
    {
        if (GameController.Instance.CurrentState == GameState.End_Win)
        {
            GameplayCanvas.Instance.nextLevel();
        }
        else
        {
            GameplayCanvas.Instance.reloadLevel(true);
        }

        this.gameObject.SetActive(false);
    }
}

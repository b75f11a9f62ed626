/*
 * Base class for an in-app purchase button that shows a bonus amount and a localized price, and
 * stays hidden until something activates it. Start sends clicks to the subclass's OnBtn. It fills
 * the price once the purchaser singleton is initialized, either right away or through its
 * OnInitCompleted event, and subscribes Reset to GameplayCanvas level reloads. While enabled the
 * button pulses. Disable marks it purchased and locks it, and every level reload restores the
 * unpurchased state and hides it again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class CustomIAPButton : MonoBehaviour
{
    [SerializeField]
    [ReadOnly]
    protected string m_ProductID = string.Empty;

    [SerializeField]
    private Button m_Btn;

    [SerializeField]
    protected int m_valueAdd = 100;

    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private Text m_TextPrice;

    [SerializeField]
    private GameObject m_Check;

    protected bool m_HasPurchased;

    protected virtual void Start()
    {
        // After this, OnBtn is the only runtime listener on the click.
        m_Btn.onClick.RemoveAllListeners();
        m_Btn.onClick.AddListener(OnBtn);

        if (m_Text != null)
        {
            m_Text.text = "+" + m_valueAdd;
        }

        // When the purchaser is not ready yet, the price waits for OnInitCompleted, which is
        // subscribed below.
        if (EpicBattle.CustomPurchaser.Instance.IsInitialized())
        {
            OnIAPInitCompleted(EpicBattle.CustomPurchaser.Instance.Products);
        }
        else
        {
            EpicBattle.CustomPurchaser.Instance.InitializePurchasing();
        }

        Reset();

        GameplayCanvas.Instance.OnLevelReloaded += Reset;
        EpicBattle.CustomPurchaser.Instance.OnInitCompleted += OnIAPInitCompleted;


        gameObject.SetActive(false);
    }



    private void OnEnable()
    {
        StartAnimation();
    }

    private void OnDisable()
    {
        StopAnimation();
    }

    protected abstract void OnBtn();

    private void OnDestroy()
    {
        GameplayCanvas.Instance.OnLevelReloaded -= Reset;
        EpicBattle.CustomPurchaser.Instance.OnInitCompleted -= OnIAPInitCompleted;
    }
    protected virtual void OnValidate()
    {
        m_Btn = GetComponent<Button>();

        Text[] texts = GetComponentsInChildren<Text>();
        // The first Text child becomes the bonus label and the second the price label, so the
        // hierarchy needs at least two Text components.
        m_Text = texts[0];
        m_TextPrice = texts[1];
    }
    private void OnIAPInitCompleted(UnityEngine.Purchasing.ProductCollection productCollection)
    {
        // The collection argument is unused; the price comes from the purchaser's metadata for
        // m_ProductID.
        m_TextPrice.text = EpicBattle.CustomPurchaser.Instance.getMetadata(m_ProductID).localizedPriceString;
    }

    protected virtual void Disable()
    {
        StopAnimation();

        m_HasPurchased = true;

        m_TextPrice.gameObject.SetActive(false);
        m_Btn.interactable = false;

        if (m_Check != null)
        {
            m_Check.SetActive(true);
        }

    }

    /// <summary>
    /// The int parameter matches ReloadLevelDelegate so this can be subscribed to OnLevelReloaded;
    /// Start calls it with the default.
    /// </summary>
    protected virtual void Reset(int level = 0)
    {
        m_HasPurchased = false;

        m_TextPrice.gameObject.SetActive(true);
        m_Btn.interactable = true;

        if (m_Check != null)
        {
            m_Check.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    protected virtual void StartAnimation()
    {
        transform.localScale = Vector3.one;

        transform.DOKill();
        Sequence seq = DOTween.Sequence();
        // One cycle waits 1 s, grows to 1.1x over 0.3 s and shrinks back over 0.3 s, 1.6 s in
        // total, and it repeats forever; SetTarget(transform) lets transform.DOKill in
        // StopAnimation kill this sequence too.
        seq.Append(transform.DOScale(Vector3.one * 1.1f, 0.3f).SetDelay(1f)).Append(transform.DOScale(Vector3.one, 0.3f)).SetLoops(-1).SetTarget(transform);
    }

    protected virtual void StopAnimation()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
    }
}

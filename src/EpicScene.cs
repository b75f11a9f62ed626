/*
 * Hero shop screen that pages through heroes not unlocked by default, showing one at a time, and
 * lets the player unlock the current one with diamonds or an in-app purchase. Awake hooks
 * CustomPurchaser initialisation to collect localized prices. Start filters the character items
 * into m_ListItems and shows the first page. onPageSnapChange keeps the visible item, the
 * navigation buttons, the lock overlay and the prices in step. Unlock buttons for a page are
 * enabled only once the hero on the previous page is unlocked. The diamond total follows
 * UserManager.OnDiamondChanged while the screen is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Purchasing;
using external;

public class EpicScene : MonoBehaviour
{
    #region REGION_EPIC_CHARACTER
    [SerializeField]
    RectTransform m_CharacterContainer;
    [SerializeField]
    EpicCharacterItem m_CharacterItemPrefab;
    /// <summary>
    /// Filled by OnValidate from the container's children. Start keeps only the heroes that are not
    /// unlocked by default.
    /// </summary>
    [SerializeField]
    EpicCharacterItem[] m_CharacterItems;
    #endregion REGION_EPIC_CHARACTER

    [SerializeField]
    Text m_TextTotalDiamond;

    [SerializeField]
    private GameObject m_LockObject;

    [SerializeField] private Text m_TextPrice;
    [SerializeField] private Text m_TextPriceIAP;

    [SerializeField] private Button m_ButtonPrev;
    [SerializeField] private Button m_ButtonNext;

    [SerializeField] private Button m_btnUnlockDiamond;
    [SerializeField] private Button m_btnUnlockIAP;

    [SerializeField] private GameObject m_TextUnlockPreHero;

    private EpicCharacterItem m_CurrentItem;
    private EpicBattle.CustomPurchaser m_iapPurchase = null;
    /// <summary>
    /// Pages of the shop; a page number is an index into this list.
    /// </summary>
    List<EpicCharacterItem> m_ListItems = new List<EpicCharacterItem>();
    /// <summary>
    /// Price strings in the order the store returns its products. updateCostIAP reads them by page
    /// index, so page N shows the Nth product's price.
    /// </summary>
    List<string> m_ListPriceString = new List<string>();

    /// <summary>
    /// Index of the shown page. updateUIByPage disables Prev on page 0 and Next on the last page.
    /// </summary>
    private int m_CurrentPage = 0;

    void Awake()
    {
        m_iapPurchase = EpicBattle.CustomPurchaser.Instance;
        // The handler is attached before initialisation starts so a later completion still reaches
        // OnIAPInitCompleted. OnDestroy detaches it.
        m_iapPurchase.OnInitCompleted += OnIAPInitCompleted;

        // Takes the prices at once when the store is already up; otherwise Loading shows until
        // OnIAPInitCompleted hides it.
        if (m_iapPurchase.IsInitialized())
        {
            OnIAPInitCompleted(m_iapPurchase.Products);
        }
        else
        {
            Loading.showLoading();
            m_iapPurchase.InitializePurchasing();
        }
    }

    void OnDestroy()
    {
        m_iapPurchase.OnInitCompleted -= OnIAPInitCompleted;
    }

    // Use this for initialization
    void Start()
    {
        foreach (var item in m_CharacterItems)
        {
            int soldierID = item.SoldierID;
            // Heroes unlocked by default get no shop page, so their items are destroyed. The
            // remaining order defines the pages.
            if (!Singleton<UserManager>.getInstance().IsHeroDefaultUnlocked(soldierID))
            {
                m_ListItems.Add(item);
            }
            else
            {
                DestroyObject(item.gameObject);
            }
        }

        initUI();
    }

    void initUI()
    {
        // Shows the current page on entry and fills the diamond total immediately, because
        // OnDiamondChanged only reports later changes.
        onPageSnapChange(m_CurrentPage);
        onDiamondChanged(Singleton<UserManager>.getInstance().CurrentDiamond);
    }

    void OnEnable()
    {
        // Paired with OnDisable so the handler is detached while the screen is inactive.
        Singleton<UserManager>.getInstance().OnDiamondChanged += onDiamondChanged;
    }

    void OnDisable()
    {
        Singleton<UserManager>.getInstance().OnDiamondChanged -= onDiamondChanged;
    }

    void OnValidate()
    {
        m_CharacterItems = m_CharacterContainer.GetComponentsInChildren<EpicCharacterItem>();
    }

    void onDiamondChanged(int diamond, float delay = 0f)
    {
        m_TextTotalDiamond.text = diamond.ToString();
    }

    private void OnIAPInitCompleted(ProductCollection productCollection)
    {
        Loading.hideLoading();

        foreach (var product in productCollection.all)
        {
            // Adds one price per store product, in the order ProductCollection.all yields them.
            m_ListPriceString.Add(product.metadata.localizedPriceString);
        }

        // Fills the IAP price label from the first price string once prices exist.
        updateCostIAP(0);
    }

    public void onButtonNext()
    {
        onPageSnapChange(++m_CurrentPage);
        Debug.Log("LA NEXT CLICK");
    }

    public void onButtonPrev()
    {
        Debug.Log("LA PRE CLICK");
        onPageSnapChange(--m_CurrentPage);
    }

    public void onButtonBack()
    {
        Debug.Log("AS:ASA");
        // Returns to the scene recorded in SceneUtils.LastSceneName, or to the main menu when none
        // is recorded.
        string nextScene = string.IsNullOrEmpty(SceneUtils.LastSceneName) ? SceneConfig.SceneEnum.MainMenu.ToString() : SceneUtils.LastSceneName;
        SceneUtils.loadScene(nextScene, 0.5f);
    }

    public void onButtonUnlockIAP()
    {
        Popup p = Popup.showPopup("Unlock hero", "Do you want to unlock this hero?");
        // The unlock state is checked again when Yes is pressed. If the hero is already unlocked,
        // the overlay is simply hidden and no purchase starts.
        p.addCallback(0, "Yes", () =>
        {
            if (Singleton<UserManager>.getInstance().IsHeroUnlocked(m_CurrentItem.SoldierID))
            {
                m_LockObject.gameObject.SetActive(false);
                return;
            }

            // Loading stays up until the purchase callback or the catch block hides it.
            Loading.showLoading();
            try
            {

                // The hero unlocked is the heroID passed back by the purchaser callback.
                m_iapPurchase.BuyHero(m_CurrentItem.SoldierID, (heroID, success) =>
                {
                    Loading.hideLoading();

                    if (success)
                    {
                        Singleton<UserManager>.getInstance().UnlockHero(heroID);
                        m_LockObject.gameObject.SetActive(false);
                        Popup.showPopup("Unlock hero", "Hero unlocked!");
                    }
                    else
                    {
                        Popup.showPopup("Unlock hero", "Unlock hero failed!");
                    }
                });
            }
            catch(System.Exception er)
            {
                // This path handles exceptions thrown directly by BuyHero. Failures reported
                // through the callback take the success == false branch instead.
                Debug.LogError(er);
                Loading.hideLoading();
                Popup.showPopup("Unlock hero", "Unlock hero failed!");
            }
        });
        p.addCallback(1, "No", null);
    }

    public void onButtonUnlockDiamond()
    {
        Popup p = Popup.showPopup("Unlock hero", "Do you want to unlock this hero?");
        p.addCallback(0, "Yes", () =>
        {
            // The cost and ID come from the model table, not from the price label.
            SoldierInfoModel model = Singleton<ModelManager>.getInstance().SoldierInfoByID(m_CurrentItem.SoldierID);
            if (Singleton<UserManager>.getInstance().IsHeroUnlocked(model.ID))
            {
                Debug.Log("already unlock");
                m_LockObject.gameObject.SetActive(false);
                return;
            }

            // A false result is treated as too few diamonds, and the hero stays locked.
            if (Singleton<UserManager>.getInstance().UseDiamond(model.CostUnlock))
            {

                Singleton<UserManager>.getInstance().UnlockHero(model.ID);
                m_LockObject.gameObject.SetActive(false);
                Popup.showPopup("Unlock hero", "Hero unlocked!");
            }
            else
            {
                Popup.showPopup("Unlock hero", "Not enough diamond!");
            }
        });
        p.addCallback(1, "No", null);
    }

    public void onPageSnapChange(int page)
    {
        // Out-of-range pages, such as -1 or Count, are ignored and leave the UI unchanged. An
        // empty list rejects every page.
        if (page < 0 || page > m_ListItems.Count - 1)
        {
            return;
        }

        updateItemByPage(page);
        updateUIByPage(page);
    }

    void updateItemByPage(int page)
    {
        // Exactly one item stays active. m_CurrentItem is set here, and updateUIByPage relies on
        // it, so this must run first.
        for (int i = 0; i < m_ListItems.Count; i++)
        {
            if (page == i)
            {
                m_ListItems[i].gameObject.SetActive(true);
                m_CurrentItem = m_ListItems[page];
            }
            else
            {
                m_ListItems[i].gameObject.SetActive(false);
            }
        }
    }

    void updateUIByPage(int page)
    {
        // With 3 pages, page 0 disables Prev, page 2 disables Next, and page 1 enables both.
        m_ButtonPrev.interactable = (page != 0);
        m_ButtonNext.interactable = (page != (m_ListItems.Count - 1));

        if (!Singleton<UserManager>.getInstance().IsHeroUnlocked(m_CurrentItem.SoldierID))
        {
            updateCostDiamond();

            updateCostIAP(page);

            m_LockObject.SetActive(true);

            // Heroes unlock in order. For example, on page 2 with page 1's hero still locked, both
            // unlock buttons are disabled and the hint is shown. Page 0 has no predecessor, so its
            // buttons are always enabled while its hero is locked.
            if (page > 0 && !Singleton<UserManager>.getInstance().IsHeroUnlocked(m_ListItems[page - 1].SoldierID))
            {
                m_TextUnlockPreHero.SetActive(true);
                m_btnUnlockDiamond.interactable = false;
                m_btnUnlockIAP.interactable = false;
            }
            else
            {
                m_TextUnlockPreHero.SetActive(false);
                m_btnUnlockDiamond.interactable = true;
                m_btnUnlockIAP.interactable = true;
            }
        }
        else
        {
            m_TextUnlockPreHero.SetActive(false);

            m_LockObject.SetActive(false);
        }
    }

    void updateCostDiamond()
    {
        SoldierInfoModel soldierInfo = Singleton<ModelManager>.getInstance().SoldierInfoByID(m_CurrentItem.SoldierID);
        m_TextPrice.text = soldierInfo.CostUnlock.ToString();
    }

    /// <summary>
    /// Pages without a loaded price hide the IAP button, including every page before prices arrive.
    /// For example, with 2 prices, page 2 fails the check (2 &lt;= 1) and the button is hidden.
    /// </summary>
    void updateCostIAP(int page)
    {
        if (page <= m_ListPriceString.Count - 1)
        {
            m_TextPriceIAP.text = m_ListPriceString[page];
            m_btnUnlockIAP.gameObject.SetActive(true);
        }
        else
        {
            m_btnUnlockIAP.gameObject.SetActive(false);
        }
    }
}

/*
 * A selectable soldier card that shows its sprite, in a locked or unlocked variant, and its meat
 * price, and reports selection to a callback supplied by GameplayCanvas. Tapping a locked soldier
 * opens an unlock popup instead of selecting it, and choosing Yes leaves gameplay for the Epic
 * scene.
 */
using external;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SoldierCard : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    [SerializeField]
    private Text m_Price;

    [SerializeField]
    private Button m_Button;

    [SerializeField]
    private GameObject m_SelectImage;

    public int HeroID { get; private set; }

    private UnityEngine.Events.UnityAction<int, bool> m_OnSelect;

    public void updateData(SoldierInfoModel model, UnityEngine.Events.UnityAction<int, bool> selectCallback)
    {
        HeroID = model.ID;
        m_OnSelect = selectCallback;
        bool isLock = !Singleton<UserManager>.getInstance().IsHeroUnlocked(HeroID);
        m_Image.sprite = SoldierUtils.Instance.getSoldierCardSprite(HeroID, isLock);
        m_Price.text = model.CostBuyMeat.ToString();
    }

    public void onSelect()
    {
        if (Singleton<UserManager>.getInstance().IsHeroUnlocked(HeroID))
        {
            // Selecting a card that is already highlighted does nothing, so the callback only ever
            // receives true; deselection happens through unSelect, which does not call back.
            if (!m_SelectImage.activeSelf)
            {
                m_SelectImage.SetActive(!m_SelectImage.activeSelf);
                if (m_OnSelect != null)
                    m_OnSelect(HeroID, m_SelectImage.activeSelf);
            }
        }
        else
        {
            Popup.showPopup("Unlock", "Do you want to unlock this hero?", "Yes", delegate
            {
                // The persistent gameplay canvas is destroyed before the scene changes.
                GameplayCanvas.destroyInstance();
                SceneUtils.loadScene(SceneConfig.SceneEnum.Epic.ToString());

            }
            , "No");
        }
    }

    public void unSelect()
    {
        m_SelectImage.SetActive(false);
    }

    void OnValidate()
    {
        m_Button = GetComponent<Button>();
    }

    static UnityAction co;
}

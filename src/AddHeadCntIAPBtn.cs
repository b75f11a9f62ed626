/*
 * Paid counterpart of the head-count video button. It buys the slot product via CustomPurchaser
 * and, on success, adds the inherited m_valueAdd to MaxSoldierCount, refreshes the level counters
 * and disables itself.
 */
using UnityEngine;
using EpicBattle;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddHeadCntIAPBtn : CustomIAPButton
{
    protected override void OnValidate()
    {
        base.OnValidate();
        m_ProductID = "com.unlock.addhero";
    }

    protected override void OnBtn()
    {
        if (m_HasPurchased)
        {
            return;
        }

        // A failed purchase does nothing, so the button stays usable.
        CustomPurchaser.Instance.BuySlot((heroID, success) =>
        {
            if (success)
            {
                handleSuccessCase();
            }
        });
    }

    void handleSuccessCase()
    {
        GameLevelBase gameLevelBase = FindObjectOfType<GameLevelBase>();
        gameLevelBase.MaxSoldierCount += m_valueAdd;
        gameLevelBase.updateMeatAndSoldierCount();

        Disable();
    }
}

/*
 * Paid counterpart of the meat video button. It buys the gold product through CustomPurchaser and,
 * on success, raises the level's MaxMeat by the inherited m_valueAdd, refreshes the counters and
 * disables itself.
 */
using UnityEngine;
using EpicBattle;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddCoinIAPBtn : CustomIAPButton
{
    protected override void OnValidate()
    {
        base.OnValidate();
        m_ProductID = "com.unlock.gold1";
    }

    protected override void OnBtn()
    {
        if (m_HasPurchased)
        {
            return;
        }

        // A failed purchase changes nothing, so the button stays available for another try.
        CustomPurchaser.Instance.BuyGold((heroID, success) =>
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

        gameLevelBase.MaxMeat += m_valueAdd;
        gameLevelBase.updateMeatAndSoldierCount();

        Disable();
    }
}

/*
 * Part of EpicCharacterItem that holds the hero's SoldierAnimator and exposes the SoldierComponent
 * on that same object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class EpicCharacterItem : MonoBehaviour
{
    [SerializeField] private Transform m_Target, m_TargetEnemy;

    [SerializeField] private SoldierAnimator m_Soldier;
    public SoldierAnimator Soldier { get { return m_Soldier; } }

    public SoldierComponent getSoldierPrefab()
    {
        return m_Soldier.GetComponent<SoldierComponent>();
    }
}

using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
public class DesignCalculate : MonoBehaviour {

    [ReadOnly]
    [SerializeField]
    int m_enemyMeat = 0;
    [ReadOnly]
    [SerializeField]
    int m_enemyCount = 0;
    [ReadOnly]
    [SerializeField]
    float m_enemyDamagePerSec = 0f;
    [ReadOnly]
    [SerializeField]
    int m_averangeDefence = 0;

    void OnValidate () {
        OnReset();
    }


    void OnReset()
    {
        m_enemyMeat = 0;
        m_enemyCount = 0;
        m_enemyDamagePerSec = 0f;
        m_averangeDefence = 0;

        SoldierComponent[] listSoldiers = FindObjectsOfType<SoldierComponent>();

        foreach (var component in listSoldiers)
        {
            SoldierAttack attackComp = component.GetComponent<SoldierAttack>();
            if (component.Side == Side.Enemy)
            {
                m_enemyCount += 1;
                m_enemyMeat += component.CostBuyMeat;

                m_averangeDefence += component.Defence;

                m_enemyDamagePerSec += attackComp.DPS;
            }

        }

        if (m_enemyCount > 0)
        {
            m_averangeDefence /= m_enemyCount;
        }
    }

}

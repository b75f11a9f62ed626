using DG.Tweening;
using UnityEngine;

/// <summary>
/// Sends copies of a diamond image from this object to the diamond total; the last one lands
/// within 1.2 s, when the total is updated.
/// </summary>
public class FlyingDiamondInitor : MonoBehaviour
{
    private const float FLY_DURATION = 0.8f;
    private const float MAX_STAGGER = 0.4f;

    [SerializeField]
    private GameObject m_DiamondTemplate;

    [SerializeField]
    private Transform m_Target;

    public void CreateAnimate(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject diamond = Instantiate(m_DiamondTemplate, transform, false);
            diamond.transform.position = transform.position;
            diamond.SetActive(true);

            diamond.transform.DOMove(m_Target.position, FLY_DURATION)
                .SetDelay(i * MAX_STAGGER / count)
                .OnComplete(() => Destroy(diamond));
        }
    }
}

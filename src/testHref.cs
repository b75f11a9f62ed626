/*
 * Logs the link name whenever the TextPic on the same object reports an href click, listening only
 * while this component is enabled.
 */
using UnityEngine;

public class testHref : MonoBehaviour
{

    public UnityEngine.UI.Extensions.TextPic textPic;

    void Awake()
    {
        textPic = GetComponent<UnityEngine.UI.Extensions.TextPic>();
    }


    void OnEnable()
    {
        textPic.onHrefClick.AddListener(OnHrefClick);
    }
    /// <summary>
    /// Removing the listener here keeps repeated enables from adding it twice.
    /// </summary>
    void OnDisable()
    {
        textPic.onHrefClick.RemoveListener(OnHrefClick);
    }

    void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);
    }
}

/*
 * A list entry that CustomListView calls every frame: its first child Image is tinted white while
 * focused and gray otherwise, and Trigger fires an inspector-assigned UnityEvent when the list
 * reports a tap on it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class CustomListViewItem : MonoBehaviour
{
    [SerializeField] private UnityEvent _callback;

    private Image _image;

    private void Awake()
    {
        _image = GetComponentInChildren<Image>();
    }

    public virtual void Enable()
    {
        _image.color = Color.white;
    }

    public virtual void Disable()
    {
        _image.color = Color.gray;
    }
    public virtual void Trigger()
    {
        if (_callback != null)
        {
            _callback.Invoke();
        }
    }
}

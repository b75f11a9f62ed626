// Stand-in for UI Extensions' TextPic (UnityEngine.UI.Extensions): a Text whose links tell their listeners the clicked link's name.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        [Serializable]
        public class HrefClickEvent : UnityEvent<string>
        {
        }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}

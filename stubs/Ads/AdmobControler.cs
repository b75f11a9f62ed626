// Stand-in for the AdMob wrapper (external.AdmobControler): no ad network here, so no banner or
// fullscreen ad is shown; each call writes a log line instead.
using UnityEngine;

namespace external
{
    public class AdmobControler : Singleton<AdmobControler>
    {
        public void ShowBanner()
        {
            Debug.Log("AdmobControler: banner requested, no ad shown");
        }

        public void CheckShowFullscreen()
        {
            Debug.Log("AdmobControler: fullscreen ad requested, no ad shown");
        }
    }
}

using UnityEngine;

/// <summary>
/// Host for the fade coroutine, placed on an object kept across scene loads.
/// </summary>
public class SceneReplaceView : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

/*
 * Caps the frame rate at 60, then, once frame time has used up m_MinLoadingSecond, loads the main
 * menu once.
 */
using DG.Tweening;
using UnityEngine;

using UnityEngine.SceneManagement;

public class SplashScene : MonoBehaviour
{
    private bool m_IsDone = false;

    [SerializeField] private float m_MinLoadingSecond = 2;

    void Start()
    {
        Application.targetFrameRate = 60;
    }


    void Update()
    {
        if (m_IsDone)
            return;

        m_MinLoadingSecond -= Time.deltaTime;


        if (m_MinLoadingSecond < 0)
        {
            // Set first so later frames skip the countdown.
            m_IsDone = true;
            SceneUtils.loadScene(SceneConfig.SceneEnum.MainMenu.ToString());
            
        }
    }
}

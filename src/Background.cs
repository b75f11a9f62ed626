using UnityEngine;

/// <summary>
/// The level's map: the background sprite bounds the camera and the placing, the boundary sprite
/// splits the player's half from the enemy's.
/// </summary>
public class Background : MonoBehaviour
{
    public static Background Instance { get; private set; }

    [SerializeField]
    private SpriteRenderer m_BackgroundSprite;

    [SerializeField]
    private SpriteRenderer m_BoundarySprite;

    public SpriteRenderer BackgroundSprite { get { return m_BackgroundSprite; } }

    public SpriteRenderer BoundarySprite { get { return m_BoundarySprite; } }

    void Awake()
    {
        Instance = this;
    }
}

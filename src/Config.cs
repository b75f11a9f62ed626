/*
 * Holds game-wide constants: resource path formats filled with a hero number, map input factors
 * scaled to screen width, effect timings and diamond rewards; SceneConfig adds the scene enum and
 * the level-scene name format.
 */
using UnityEngine;

public class Config
{
	public const int MAX_LEVEL = 20;
	/// <summary>
	/// Composite-format slot: formatting this path with 3 yields
	/// "Characters/UnitsDoiMau/Hero_3/Card".
	/// </summary>
	public const string PATH_SOLDIER_CARD_UNLOCK = "Characters/UnitsDoiMau/Hero_{0}/Card";
	public const string PATH_SOLDIER_CARD_LOCK = "Characters/UnitsDoiMau/Hero_{0}/Card_Lock";
	public const string PATH_SOLDIER_SPRITE = "Characters/UnitsDoiMau/Hero_{0}/Idle/1";
	public const string PATH_SOLDIER_IDLE_FOLDER = "Characters/UnitsDoiMau/Hero_{0}/Idle";
	public const string PATH_SOLDIER_ATTACK_FOLDER = "Characters/UnitsDoiMau/Hero_{0}/Attack";
	public const string PATH_SOLIDER_EFFECT = "Prefabs/EffectSpawnHero";

	public const float STANDARD_SCREEN_WIDTH = 800f;
	/// <summary>
	/// Computed once when the class is first used; on an 800-pixel-wide screen this is 0.05.
	/// </summary>
	public static readonly float MAP_MOVE_FACTOR = 40f / Screen.width;
	public static readonly float MAP_PERSPECTIVE_ZOOM_FACTOR = 40f / Screen.width;
	public static readonly float MAP_ORTHO_ZOOM_FACTOR = 40f / Screen.width;
	public static float DRAG_THRESHOLD = 40f;

	public const float TOP_MENU_ANIM_DURATION = 0.3f;
	public const float EFFECT_DURATION = 0.5f;

	public const int DEFAULT_DIAMOND = 100;
	public const int DIAMOND_REWARD_WIN = 30;
	public const int DIAMOND_REWARD_LOSE = 10;
	public const int DIAMOND_REWARD_VIDEO = 100;

	public static readonly Vector3 EFFECT_DELTA_POSITION = new Vector3 (0, 0.5f, 0);
}

public class SceneConfig
{
	public static string SCENE_LEVEL_FORMAT = "lv{0}";
	
	public enum SceneEnum
	{
		Splash,
		MainMenu,
		Gameplay,
		Epic
	}
}

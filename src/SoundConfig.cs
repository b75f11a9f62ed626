/*
 * Sound clip keys passed to the audio manager; SFX_DEAD is played when a soldier's death starts.
 */
using UnityEngine;

public class SoundConfig
{
	public const string BGM = "bgm";
	public const string SFX_PUT_HERO = "put_hero";
	public const string SFX_PUT_HERO_ERROR = "put_hero_error";
	public const string SFX_REMOVE_HERO = "remove_hero";
	public const string SFX_DEAD = "dead";
}

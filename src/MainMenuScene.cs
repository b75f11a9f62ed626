/*
 * Main menu: shows the banner ad, starts background music or sets its volume to 1 if it already
 * plays, loads the settings toggles from AudioManager, and opens scenes from its buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using external;

public class MainMenuScene : MonoBehaviour {

	[SerializeField] private GameObject m_PopupSetting;
	[SerializeField] private Toggle m_ToggleBGM;
	[SerializeField] private Toggle m_ToggleSFX;

	/// <summary>
	/// Start clears this while it sets the toggles, so calls to onToggleMusic and onToggleSound
	/// during that time change nothing in AudioManager.
	/// </summary>
	private bool m_ShouldTriggerToggle = true;

	void Start()
	{
		Singleton<AdmobControler>.getInstance ().ShowBanner ();
		if (!Singleton<AudioManager>.getInstance().isBGMPlaying())
			AudioManager.playBackgroundMusic("bgm", true);
		else
			AudioManager.SetVolumeBackgroundMusic (1);
		m_ShouldTriggerToggle = false;
		m_ToggleBGM.isOn = Singleton<AudioManager>.getInstance().IsEnableBGM;
		m_ToggleSFX.isOn = Singleton<AudioManager>.getInstance().IsEnableSFX;

		m_ShouldTriggerToggle = true;
	}

	public void onButtonLevels()
	{
		int maxWonLevel = Singleton<UserManager>.getInstance().MaxWonLevel ();
		// Opens the level after the highest won one: MaxWonLevel 3 loads the scene named with 4.
		SceneUtils.loadScene(string.Format (SceneConfig.SCENE_LEVEL_FORMAT, maxWonLevel + 1));
	}

    public void onButtonEpic()
	{
        SceneUtils.loadScene(SceneConfig.SceneEnum.Epic.ToString());
	}

	public void onButtonSetting()
	{

		m_PopupSetting.SetActive(true);
	}

	public void onToggleMusic(bool isOn)
	{
		if (m_ShouldTriggerToggle)
			Singleton<AudioManager>.getInstance().enableMusic(isOn);
	}

	public void onToggleSound(bool isOn)
	{
		if (m_ShouldTriggerToggle)
			Singleton<AudioManager>.getInstance().enableSFX(isOn);
	}
}

/*
 * Fixed UI strings for win and lose titles and buttons, error and yes/no dialogs, and hero unlock
 * and purchase messages.
 */
using UnityEngine;

public class TextConfig
{
	public const string TEXT_TITLE_WIN = "Level completion !";
	/// <summary>
	/// The title carries rich-text colour tags, so the label must render rich text for it to show
	/// red.
	/// </summary>
	public const string TEXT_TITLE_LOSE = "<color=red>Level failed !</color>";
	public const string TEXT_BTN_WIN = "Next level";
	public const string TEXT_BTN_LOSE = "Play again";

	public const string TITLE_ERROR = "Error";
	public const string TEXT_BTN_OK	= "OK";

	public const string TEXT_BTN_YES	= "Yes";
	public const string TEXT_BTN_NO		= "No";

	public const string TITLE_UNLOCK_HERO		= "Unlock hero";
	public const string MSG_UNLOCK_HERO			= "Do you want to unlock this hero?";
	public const string MSG_UNLOCK_SUCCESS		= "Hero unlocked!";
	public const string MSG_UNLOCK_FAILED		= "Unlock hero failed!";
	public const string MSG_NOT_ENOUGH_DIAMOND	= "Not enough diamond!";
	public const string MSG_ADD_GOLD_FAILED		= "Add gold failed!";
	public const string MSG_ADD_SLOT_FAILED		= "Add hero failed!";
}

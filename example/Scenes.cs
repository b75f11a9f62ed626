/*
 * Registers a builder under each scene name with Engine: the splash, the main menu, the epic
 * screen and one per level, with the levels handed to Levels.Build. Each builder makes that
 * scene's objects and then gives their components references by field name through Set. The splash
 * builder fills SoldierUtils with three sprite lists, one entry per unit. The epic builder makes
 * one item per unit and finishes by sending OnValidate to the root.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes, built as the editor would have saved them. UI positions are screen pixels.
/// </summary>
static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Epic", Epic);
        // Levels run from 1 to Config.MAX_LEVEL inclusive, so MAX_LEVEL scenes are registered
        // here.
        for (int level = 1; level <= Config.MAX_LEVEL; level++)
        {
            // The lambda needs its own copy. A C# for-loop variable is one variable shared by
            // every iteration, so capturing level directly would make every level scene build
            // level MAX_LEVEL + 1 once the loop has ended.
            int n = level;
            Engine.RegisterScene(string.Format(SceneConfig.SCENE_LEVEL_FORMAT, n), () => Levels.Build(n));
        }
    }

    /// <summary>
    /// The splash also holds SoldierUtils, which keeps itself for every later scene.
    /// </summary>
    static void Splash()
    {
        Cam(10);
        Obj("SplashScene").AddComponent<SplashScene>();

        SoldierUtils utils = Obj("SoldierUtils").AddComponent<SoldierUtils>();
        List<Sprite> soldiers = new List<Sprite>(), cards = new List<Sprite>(), cardsLocked = new List<Sprite>();
        // Unit IDs start at 1, so unit id sits at index id - 1 in each of the three lists.
        for (int id = 1; id <= Prefabs.UnitCount; id++)
        {
            // Only the first of the four idle frames is kept, as the unit's still picture.
            soldiers.Add(Art.Frames(id, "Idle", 4)[0]);
            cards.Add(Art.Card(id, false));
            cardsLocked.Add(Art.Card(id, true));
        }
        Set(utils, "m_SoldierSprites", soldiers);
        Set(utils, "m_CardSprites", cards);
        Set(utils, "m_CardLockSprites", cardsLocked);
    }

    static void MainMenu()
    {
        Cam(10);
        GameObject root = Obj("MainMenu");
        MainMenuScene menu = root.AddComponent<MainMenuScene>();
        Btn("Levels", root.transform, "Levels", menu.onButtonLevels, 400, 300);
        Btn("Epic", root.transform, "Epic", menu.onButtonEpic, 400, 220);
        Btn("Setting", root.transform, "Setting", menu.onButtonSetting, 400, 140);

        GameObject popup = Obj("PopupSetting", root.transform, 400, 240);
        popup.AddComponent<Cover>();
        Toggle bgm = Tog("BGM", popup.transform, "Music", menu.onToggleMusic, 0, 40);
        Toggle sfx = Tog("SFX", popup.transform, "Sound", menu.onToggleSound, 0, -40);
        // The Close button takes a null menu handler and only gets a listener that hides the popup
        // again.
        Btn("Close", popup.transform, "Close", null, 0, -120).onClick.AddListener(() => popup.SetActive(false));
        // The popup is hidden only after its toggles and button exist. An object inactive when the
        // scene's batch ends is not woken, so Cover and the toggles wait until the popup is first
        // shown.
        popup.SetActive(false);

        Set(menu, "m_PopupSetting", popup);
        Set(menu, "m_ToggleBGM", bgm);
        Set(menu, "m_ToggleSFX", sfx);
    }

    /// <summary>
    /// One EpicCharacterItem a unit, in ID order; EpicScene keeps those still to unlock as pages.
    /// </summary>
    static void Epic()
    {
        Cam(10);
        GameObject root = Obj("Epic");
        EpicScene epic = root.AddComponent<EpicScene>();

        RectTransform container = Rect("Characters", root.transform, 400, 260);
        for (int id = 1; id <= Prefabs.UnitCount; id++)
        {
            // D2 pads the ID to two digits, so unit 7 is named Hero_07, the same form as the
            // Resources path below.
            GameObject item = Obj("Hero_" + id.ToString("D2"), container);
            EpicCharacterItem character = item.AddComponent<EpicCharacterItem>();
            Sprite[] idle = Art.Frames(id, "Idle", 4);
            Set(character, "m_CharacterIdleImage", Img("Idle", item.transform, idle[0]));
            Set(character, "m_CharacterAttImage", Img("Attack", item.transform));
            Set(character, "m_SoliderID", id);
            Set(character, "m_IdleSprites", new List<Sprite>(idle));
            Set(character, "m_AttackSprites", new List<Sprite>(Art.Frames(id, "Attack", 4)));
            // Resources.Load gives null when nothing is registered under Units/Hero_NN, and that
            // null is what m_Soldier then holds.
            Set(character, "m_Soldier", Resources.Load<SoldierAnimator>("Units/Hero_" + id.ToString("D2")));
            Label("Name", item.transform, "Hero " + id, 0, -80);
        }

        Set(epic, "m_CharacterContainer", container);
        Set(epic, "m_TextTotalDiamond", Label("TotalDiamond", root.transform, "", 700, 450));
        Set(epic, "m_LockObject", Label("Lock", root.transform, "LOCKED", 400, 260).gameObject);
        Set(epic, "m_TextUnlockPreHero", Label("UnlockPreHero", root.transform, "Unlock the previous hero first", 400, 120).gameObject);
        Set(epic, "m_ButtonPrev", Btn("Prev", root.transform, "<", epic.onButtonPrev, 100, 260));
        Set(epic, "m_ButtonNext", Btn("Next", root.transform, ">", epic.onButtonNext, 700, 260));
        Btn("Back", root.transform, "Back", epic.onButtonBack, 60, 450);

        // The button gets no caption of its own; the price label made next as its child is the
        // text it shows.
        Button unlockDiamond = Btn("UnlockDiamond", root.transform, null, epic.onButtonUnlockDiamond, 300, 60);
        Set(epic, "m_TextPrice", Label("Price", unlockDiamond.transform, ""));
        Set(epic, "m_btnUnlockDiamond", unlockDiamond);
        Button unlockIAP = Btn("UnlockIAP", root.transform, null, epic.onButtonUnlockIAP, 500, 60);
        Set(epic, "m_TextPriceIAP", Label("PriceIAP", unlockIAP.transform, ""));
        Set(epic, "m_btnUnlockIAP", unlockIAP);

        // OnValidate is sent last, so that it runs after every field of EpicScene has been set
        // above.
        root.SendMessage("OnValidate");
    }
}

/*
 * Each test drives the game's own scenes from a fresh start: the H helpers reach the menu, a level
 * or the Epic screen, and Game clicks, taps, drags and waits as a player would. The screen is read
 * as the text lines of Game.Look, where the tests expect a trailing "(off)" on buttons that are
 * switched off. Each test begins with H.Start, which clears PlayerPrefs; progress such as won
 * levels is written straight through H.User. The static UnityPurchasing.testPurchasesPay is set
 * only inside try blocks and reset in finally, because the tests run one after another and would
 * otherwise inherit paid purchases.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using external;

/// <summary>
/// One test a job of shared/JOBS.md, through the example's scenes as a player meets them.
/// </summary>
public class JobTests
{
    [Fact]
    public void J01_SplashFadesIntoTheMainMenu()
    {
        Game game = H.Start();
        // 2.1 s is past the splash's 2 s but not past its fade, so the splash is still the scene
        // and its canvas alpha is part-way.
        game.Wait(2.1f);
        Assert.Equal("Splash", H.Scene);
        Assert.InRange(Object.FindObjectOfType<SceneReplaceView>().GetComponent<CanvasGroup>().alpha, 0.1f, 0.95f);
        // By 2.7 s the menu has loaded and the fading view is gone with the splash.
        game.Wait(0.6f);
        Assert.Equal("MainMenu", H.Scene);
        Assert.Null(Object.FindObjectOfType<SceneReplaceView>());
        H.Sees(game, "button Levels [Levels]", "button Epic [Epic]", "button Setting [Setting]");
    }

    [Fact]
    public void J02_LevelsOpensTheLevelAfterTheHighestWon()
    {
        Game game = H.Level();
        H.Sees(game, "text TextLevel: Level 1");
        game.Click("Home");
        game.Wait(0.6f);
        Assert.Equal("MainMenu", H.Scene);

        // The progress is written straight to UserManager, so Levels opens level won + 1, which is
        // lv4.
        H.User.WinLevel(3);
        game.Click("Levels");
        game.Wait(0.6f);
        Assert.Equal("lv4", H.Scene);
        H.Sees(game, "text TextLevel: Level 4");
        H.Misses(game, "Level locked");
    }

    [Fact]
    public void J03_SettingsSwitchMusicAndSoundAndKeepThem()
    {
        Game game = H.Menu();
        // Music is already playing on the menu before any setting is touched.
        Assert.True(Singleton<AudioManager>.getInstance().isBGMPlaying());
        game.Click("Setting");
        H.Sees(game, "toggle BGM on", "toggle SFX on");
        game.Click("BGM");
        game.Click("SFX");
        // Turning BGM off stops the music at once, not at the next start.
        Assert.False(Singleton<AudioManager>.getInstance().isBGMPlaying());
        game.Click("Close");
        // No toggle line is left on the screen, so the settings panel has closed.
        H.Misses(game, "toggle");

        // game.Start is called without H.Start, so PlayerPrefs are not cleared and both off
        // settings must survive the restart.
        game.Start();
        H.Menu(game);
        game.Click("Setting");
        H.Sees(game, "toggle BGM off", "toggle SFX off");
        game.Click("Close");
        game.Click("Levels");
        game.Wait(0.5f);
        // Placing a soldier would normally play a sound; the check below requires that every
        // AudioSource under AudioManager stays silent.
        H.Place(game, 200, 240);
        H.Sees(game, "text TextCount: 1/10");
        AudioSource[] sources = Singleton<AudioManager>.getInstance().GetComponentsInChildren<AudioSource>();
        Assert.NotEmpty(sources);
        Assert.All(sources, source => Assert.Empty(source.played));
    }

    [Fact]
    public void J04_EpicOpensAndBackReturnsToTheMenu()
    {
        Game game = H.Epic();
        // A new player starts with 100 diamonds.
        H.Sees(game, "text TotalDiamond: 100");
        game.Click("Back");
        game.Wait(0.6f);
        Assert.Equal("MainMenu", H.Scene);
    }

    [Fact]
    public void J05_EpicPagesThroughTheHeroesToUnlock()
    {
        Game game = H.Epic();
        // The first page shows hero 3, with Prev switched off; the IAP button shows the price the
        // store gives every product.
        H.Sees(game, "text Name: Hero 3", "text Lock: LOCKED", "text Price: 80", "button Prev [<] (off)", "button Next [>]",
            "button UnlockDiamond [80]", "button UnlockIAP [$0.99]");
        H.Misses(game, "Hero 1", "Hero 2", "Hero 4", "Unlock the previous hero first");

        game.Click("Next");
        // Hero 4 waits for hero 3: both of its unlock buttons are switched off and the note asks
        // for the previous hero first.
        H.Sees(game, "text Name: Hero 4", "text Lock: LOCKED", "text Price: 150", "button Prev [<]", "button Next [>] (off)",
            "text UnlockPreHero: Unlock the previous hero first", "button UnlockDiamond [150] (off)", "button UnlockIAP [$0.99] (off)");
        H.Misses(game, "Hero 3");

        game.Click("Prev");
        H.Sees(game, "text Name: Hero 3", "button Prev [<] (off)", "button UnlockDiamond [80]");
    }

    [Fact]
    public void J06_EpicUnlocksWithEnoughDiamondsOnly()
    {
        Game game = H.Epic();
        game.Click("UnlockDiamond");
        H.Sees(game, "text Content: Do you want to unlock this hero?", "button Button1 [Yes]", "button Button2 [No]");
        // Confirming spends the 80-diamond price: 100 - 80 leaves the 20 shown after OK.
        game.Click("Yes");
        H.Sees(game, "text Content: Hero unlocked!");
        game.Click("OK");
        H.Sees(game, "text TotalDiamond: 20");
        H.Misses(game, "LOCKED");
        Assert.True(H.User.IsHeroUnlocked(3));

        game.Click("Next");
        H.Sees(game, "text Name: Hero 4", "button UnlockDiamond [150]");
        game.Click("UnlockDiamond");
        // The 150 needed exceed the 20 held, so the confirmation ends in a refusal and nothing is
        // spent.
        game.Click("Yes");
        H.Sees(game, "text Content: Not enough diamond!");
        game.Click("OK");
        H.Sees(game, "text TotalDiamond: 20", "text Lock: LOCKED");
        Assert.False(H.User.IsHeroUnlocked(4));
        Assert.Equal(20, H.User.CurrentDiamond);
    }

    [Fact]
    public void J07_EpicUnlockByPurchase()
    {
        Game game = H.Menu();
        game.Click("Epic");
        // H.To stops as soon as the scene is active, before the store has answered, so the IAP
        // button is still absent and the loading overlay shows.
        H.To("Epic");
        H.Misses(game, "UnlockIAP");
        H.Sees(game, "text Text: Loading...");
        // The store answers on a later frame; within 1.2 s the button appears with its price and
        // the overlay has faded out.
        game.Wait(1.2f);
        H.Sees(game, "button UnlockIAP [$0.99]");
        H.Misses(game, "Loading...");

        game.Click("UnlockIAP");
        // With testPurchasesPay off, the store declines the payment, and the failure popup appears
        // once the answer has come.
        game.Click("Yes");
        // The answer's popup stands over the loading overlay, which fades out behind it.
        game.Wait(1.1f);
        H.Sees(game, "text Content: Unlock hero failed!");
        game.Click("OK");
        H.Sees(game, "text Lock: LOCKED");
        Assert.False(H.User.IsHeroUnlocked(3));

        // Only this block pays, and the finally block resets the flag even if a click throws, so
        // later tests get declined purchases again.
        UnityPurchasing.testPurchasesPay = true;
        try
        {
            game.Click("UnlockIAP");
            game.Click("Yes");
            game.Wait(1.1f);
        }
        finally
        {
            UnityPurchasing.testPurchasesPay = false;
        }
        H.Sees(game, "text Content: Hero unlocked!");
        game.Click("OK");
        // The purchase unlocks the hero without spending diamonds, which stay at 100.
        H.Sees(game, "text TotalDiamond: 100");
        H.Misses(game, "LOCKED");
        Assert.True(H.User.IsHeroUnlocked(3));
    }

    [Fact]
    public void J08_CardsSelectOneAndALockedOneLeadsToEpic()
    {
        Game game = H.Level();
        // Exactly one card carries the selected mark, before and after choosing the card marked
        // 15.
        Assert.Equal(1, H.Count(game, "text Selected:"));
        game.Click("15");
        Assert.Equal(1, H.Count(game, "text Selected:"));
        H.Place(game, 200, 240);
        // The hero is placed from the selected card, and 40 - 15 leaves 25 meat.
        H.Sees(game, "sprite Hero_02(Clone)/body at 200 240", "text TextMeat: 25");

        game.Click("25");
        // The card marked 25 is locked, so tapping it asks whether to unlock the hero instead of
        // selecting it.
        H.Sees(game, "text Content: Do you want to unlock this hero?", "button Button1 [Yes]", "button Button2 [No]");
        game.Click("No");
        H.Misses(game, "Content");
        game.Click("25");
        game.Click("Yes");
        game.Wait(0.6f);
        // Yes leads to the Epic screen, and its Back returns to the level it came from, not to the
        // menu.
        Assert.Equal("Epic", H.Scene);
        game.Click("Back");
        game.Wait(0.6f);
        Assert.Equal("lv1", H.Scene);
    }

    [Fact]
    public void J09_TapsPlaceSoldiersWithinTheLimits()
    {
        // Level 8: 110 meat, room for ten of unit 1 (10 meat each) with 10 to spare.
        Game game = H.Level(7);
        // Play is not shown while no soldier is placed.
        H.Sees(game, "text TextMeat: 110", "text TextCount: 0/10");
        H.Misses(game, "button Play");
        game.Tap(100, 150);
        // A tap first shows only the spawn effect, drawn 12 px above the tapped point; the soldier
        // appears once the effect ends after 0.6 s.
        H.Sees(game, "sprite EffectSpawnHero(Clone) at 100 162");
        H.Misses(game, "Hero_01(Clone)");
        game.Wait(0.6f);
        // Each unit 1 costs 10 meat: 110 - 10 = 100, and Play appears with the first soldier.
        H.Sees(game, "sprite Hero_01(Clone)/body at 100 150", "text TextMeat: 100", "text TextCount: 1/10", "button Play [Play]");
        H.Misses(game, "EffectSpawnHero");

        game.Tap(390, 240);
        // A tap at that point places nothing and spends nothing.
        H.Sees(game, "text TextMeat: 100", "text TextCount: 1/10");
        Assert.Equal(1, H.Count(game, "(Clone)/body"));

        H.Place(game, 40, 150, 160, 150, 220, 150, 280, 150, 40, 300, 100, 300, 160, 300, 220, 300, 280, 300);
        // Nine more soldiers cost 90: 100 - 90 = 10 meat, and the head count is full at 10/10.
        H.Sees(game, "text TextMeat: 10", "text TextCount: 10/10");
        Text meat = H.Find<Text>("TextMeat"), count = H.Find<Text>("TextCount");
        // Refused by the head count, then (unit 2 costs 15) by the meat: each pulses its own label.
        game.Tap(340, 400);
        H.Sees(game, "text TextMeat: 10", "text TextCount: 10/10");
        // The count label has grown for its pulse while the meat label has kept scale 1, so only
        // the limit that refused the tap is signalled.
        Assert.True(count.transform.localScale.x > 1.05f && meat.transform.localScale.x == 1);
        game.Click("15");
        game.Tap(340, 400);
        // With the head count still full and the card costing 15 against 10 meat held, the meat
        // label now pulses too.
        Assert.True(meat.transform.localScale.x > 1.05f);
        H.Sees(game, "text TextMeat: 10", "text TextCount: 10/10");
        Assert.Equal(10, H.Count(game, "(Clone)/body"));
    }

    [Fact]
    public void J10_TapsRemoveSoldiersAndClearRemovesAll()
    {
        Game game = H.Level();
        H.Place(game, 100, 150, 200, 300);
        // Two soldiers take 20 of level 1's 40 meat.
        H.Sees(game, "text TextMeat: 20", "text TextCount: 2/10");
        // Tapping on a placed soldier removes it and refunds its 10 meat.
        game.Tap(100, 150);
        H.Sees(game, "text TextMeat: 30", "text TextCount: 1/10", "sprite Hero_01(Clone)/body at 200 300", "button Play [Play]");
        H.Misses(game, "at 100 150");
        game.Click("Clear");
        // Clear refunds every placed soldier, back to the level's 40, and Play goes away.
        H.Sees(game, "text TextMeat: 40", "text TextCount: 0/10");
        H.Misses(game, "Hero_01", "button Play");
    }

    [Fact]
    public void J11_PlayFightsToAWinThatIsPaidAndSaved()
    {
        Game game = H.Level();
        // Four of unit 1 at x 330 are the winning placement that H.Battle also uses.
        H.Place(game, 330, 120, 330, 200, 330, 280, 330, 360);
        game.Click("Play");
        H.Misses(game, "button Play");
        game.Wait(1);
        // One second into the fight, at least one hero has advanced past x -2.
        Assert.Contains(Object.FindObjectsOfType<SoldierComponent>(), s => s.Side == Side.Hero && s.transform.position.x > -2);
        H.Finish(game, true);
        // A win pays 30 diamonds: 100 + 30 = 130; the enemy is gone and level 1 counts as won.
        H.Sees(game, "text Title: Level completion !", "text BonusDiamond: + 30", "text TotalDiamond: 130", "button Next [Next level]");
        H.Misses(game, "Enemy_01");
        Assert.Equal(1, H.User.MaxWonLevel());

        game.Click("EndHome");
        game.Wait(0.6f);
        Assert.Equal("MainMenu", H.Scene);
    }

    [Fact]
    public void J12_EndPanelPlaysAgainAfterALossAndGoesOnAfterAWin()
    {
        Game game = H.Level();
        H.Battle(game, false);
        // A loss still pays 10 diamonds, which makes 110, and leaves no level won.
        H.Sees(game, "text Title: <color=red>Level failed !</color>", "text BonusDiamond: + 10", "text TotalDiamond: 110",
            "button Next [Play again]", "button AddDiamondBtn [+ 100]");
        Assert.Equal(0, H.User.MaxWonLevel());

        game.Click("Next");
        // Play again reloads lv1 within the click itself, so the scene is checked without waiting.
        Assert.Equal("lv1", H.Scene);
        // The reloaded level starts empty, with its enemy back at its starting point.
        H.Sees(game, "text TextCount: 0/10", "sprite Enemy_01/body at 520 144");
        H.Misses(game, "Title", "Hero_02");

        H.Battle(game, true);
        game.Click("Next");
        Assert.Equal("lv2", H.Scene);
        // Next after a win opens lv2, unlocked by that win, with its own 50 meat.
        H.Sees(game, "text TextLevel: Level 2", "text TextMeat: 50");
        H.Misses(game, "Title", "Level locked");
    }

    [Fact]
    public void J13_EndPanelVideoPaysOncePerShowing()
    {
        Game game = H.Level();
        H.Battle(game, true);
        H.Sees(game, "button AddDiamondBtn [+ 130]", "text TotalDiamond: 130");
        game.Click("AddDiamondBtn");
        // The video reward sends two diamond images toward the total; the total only changes once
        // they have landed.
        Assert.Equal(2, Object.FindObjectsOfType<Image>().Count(image => image.name == "Diamond(Clone)"));
        H.Sees(game, "text TotalDiamond: 130");
        game.Wait(1.3f);
        // After 1.3 s the reward of 130 is added, 130 + 130 = 260, the images are gone and the
        // button is switched off.
        H.Sees(game, "text TotalDiamond: 260", "button AddDiamondBtn [+ 130] (off)");
        Assert.DoesNotContain(Object.FindObjectsOfType<Image>(), image => image.name == "Diamond(Clone)");

        game.Click("AddDiamondBtn");
        game.Wait(1.3f);
        // A second click on the switched-off button adds nothing.
        Assert.Equal(260, H.User.CurrentDiamond);
    }

    [Fact]
    public void J14_BoostsGiveMeatAndHeadCountThenReArm()
    {
        Game game = H.Level();
        H.Misses(game, "IAPBtn");
        // The free boost adds 50 meat, 40 + 50 = 90, and is replaced by a paid boost showing the
        // store's price.
        game.Click("AddCoinBtn");
        H.Sees(game, "text TextMeat: 90", "button AddCoinIAPBtn [+100]", "text Price: $0.99");
        H.Misses(game, "button AddCoinBtn");
        game.Click("AddCoinIAPBtn");
        game.Wait(0.2f);
        // The declined purchase leaves the meat at 90 and the paid button in place.
        H.Sees(game, "text TextMeat: 90", "button AddCoinIAPBtn [+100]");

        // With no video ready, the head-count boost shows the try-later popup and leaves the count
        // at 10.
        Singleton<RewardController>.getInstance().videoReady = false;
        game.Click("AddHeadCntBtn");
        H.Sees(game, "text Content: Don't have video reward right now!\\nPlease try again later!");
        game.Click("OK");
        H.Sees(game, "text TextCount: 0/10");
        Singleton<RewardController>.getInstance().videoReady = true;
        game.Click("AddHeadCntBtn");
        // The video adds 2 to the head count, 10 to 12, and offers a paid +2 in its place.
        H.Sees(game, "text TextCount: 0/12", "button AddHeadCntIAPBtn [+2]");

        UnityPurchasing.testPurchasesPay = true;
        try
        {
            game.Click("AddHeadCntIAPBtn");
            game.Wait(0.2f);
        }
        finally
        {
            UnityPurchasing.testPurchasesPay = false;
        }
        // The paid boost adds 2 more, 12 to 14, and its button is switched off.
        H.Sees(game, "text TextCount: 0/14", "button AddHeadCntIAPBtn [+2] (off)");

        // To the locked level 2 and back.
        game.Click("NextLevel");
        // OK on the lock screen returns to lv1, which reloads with its own 40 meat, a 10 head
        // count and both free boosts offered again.
        game.Click("OK");
        Assert.Equal("lv1", H.Scene);
        H.Sees(game, "text TextMeat: 40", "text TextCount: 0/10", "button AddCoinBtn [+50]", "button AddHeadCntBtn [+2]");
        H.Misses(game, "IAPBtn");
    }

    [Fact]
    public void J15_LevelArrowsAndTheLockScreen()
    {
        Game game = H.Level();
        game.Click("PrevLevel");
        // PrevLevel on level 1 stays on lv1.
        Assert.Equal("lv1", H.Scene);
        game.Click("NextLevel");
        Assert.Equal("lv2", H.Scene);
        // Level 2 is still locked, so the lock screen shows in place of the level's title.
        H.Sees(game, "text Message: Level locked", "text TextLevelLock: Level 2", "button UnlockLevelBtn [+100]");
        H.Misses(game, "TextLevel:");

        game.Click("UnlockLevelBtn");
        game.Wait(0.2f);
        // The unlock purchase is declined, so level 2 stays locked.
        H.Sees(game, "text Message: Level locked");
        game.Click("NextLevel");
        // NextLevel moves on to level 3's lock screen, whose unlock button is switched off.
        H.Sees(game, "text TextLevelLock: Level 3", "button UnlockLevelBtn [+100] (off)");
        // The lock screen takes the touches and clicks over what it covers.
        game.Tap(200, 240);
        // The tap places no soldier, and the level's own controls are not reachable behind the
        // lock screen.
        H.Misses(game, "EffectSpawnHero", "Clear");
        // Click returns false because there is no clickable Play.
        Assert.False(game.Click("Play"));
        game.Click("OK");
        // Each OK steps one level back, from level 3 to level 2 and then to level 1.
        game.Click("OK");
        // Two steps back: level 3, level 2, level 1.
        Assert.Equal("lv1", H.Scene);
        H.Sees(game, "text TextLevel: Level 1");
        H.Misses(game, "Level locked");

        game.Click("NextLevel");
        UnityPurchasing.testPurchasesPay = true;
        try
        {
            game.Click("UnlockLevelBtn");
            game.Wait(0.2f);
        }
        finally
        {
            UnityPurchasing.testPurchasesPay = false;
        }
        // A paid unlock opens lv2 at once and records level 1 as won.
        Assert.Equal("lv2", H.Scene);
        H.Sees(game, "text TextLevel: Level 2");
        H.Misses(game, "Level locked");
        Assert.Equal(1, H.User.MaxWonLevel());
    }

    [Fact]
    public void J16_MenuTogglesHideAndShowTheirMenus()
    {
        Game game = H.Level();
        Transform top = H.Find<Transform>("TopMenu"), topToggle = H.Find<Transform>("TopMenuToggle");
        Transform bottom = H.Find<Transform>("BottomMenu"), bottomToggle = H.Find<Transform>("BottomMenuToggle");
        game.Click("TopMenuToggle");
        // 0.3 s lets the menu's slide finish before its position is read.
        game.Wait(0.3f);
        // Hiding moves the top menu 100 px up, from 450 to 550, and flips its toggle's y scale
        // from -1 to 1.
        Assert.Equal(550, top.position.y, 2);
        Assert.Equal(1, topToggle.localScale.y);
        H.Misses(game, "TextLevel", "button Home");
        game.Click("TopMenuToggle");
        game.Wait(0.3f);
        Assert.Equal(450, top.position.y, 2);
        Assert.Equal(-1, topToggle.localScale.y);
        H.Sees(game, "text TextLevel: Level 1");

        game.Click("BottomMenuToggle");
        game.Wait(0.3f);
        // The bottom menu slides from 40 to -60, and its toggle turns from 90 to 270 degrees;
        // adding 360 before the modulo keeps a negative angle in range.
        Assert.Equal(-60, bottom.position.y, 2);
        Assert.Equal(270, (bottomToggle.localEulerAngles.z + 360) % 360, 2);
        H.Misses(game, "TextMeat", "button Clear");
        game.Click("BottomMenuToggle");
        game.Wait(0.3f);
        Assert.Equal(40, bottom.position.y, 2);
        Assert.Equal(90, (bottomToggle.localEulerAngles.z + 360) % 360, 2);
        H.Sees(game, "text TextMeat: 40");
    }

    [Fact]
    public void J17_MapDragPansAndPinchZoomsWithinLimits()
    {
        Game game = H.Level();
        Camera camera = Camera.main;
        // 60 px at moveSpeed 2.5 and 1/60 s a frame: 2.5 units; the limits are (-4, -2) to (4, 2), sizes 8.5 to 12.
        game.Drag(400, 240, 340, 240);
        // 60 px at 2.5 per px per second over a 1/60 s frame gives 60 × 2.5 / 60 = 2.5 units; a
        // drag to the left moves the camera to the right.
        Assert.Equal(2.5f, camera.transform.position.x, 2);
        Assert.Equal(0, camera.transform.position.y, 2);
        H.Sees(game, "text TextCount: 0/10");
        // A long drag to the left and down is stopped at the corner of the limits, (4, 2).
        game.Drag(400, 240, 100, 40);
        Assert.Equal(4, camera.transform.position.x, 2);
        Assert.Equal(2, camera.transform.position.y, 2);

        game.Pinch(-200);
        // Zooming out stops at size 12, and zooming in stops at 8.5.
        Assert.Equal(12, camera.orthographicSize, 2);
        game.Pinch(400);
        Assert.Equal(8.5f, camera.orthographicSize, 2);
        H.Sees(game, "text TextCount: 0/10");

        // A pinch whose right finger lifts while the left one drags on to the right: the pan goes on
        // from where that finger is, 10 px a frame, with no jump for the way it moved while pinching.
        Fingers(new Touch { fingerId = 0, position = new Vector2(300, 240), phase = TouchPhase.Began });
        Fingers(new Touch { fingerId = 0, position = new Vector2(300, 240), phase = TouchPhase.Stationary },
            new Touch { fingerId = 1, position = new Vector2(500, 240), phase = TouchPhase.Began });
        // Finger 0 moves 80 px in the frame in which finger 1 lifts; that movement belongs to the
        // pinch and must not pan.
        Fingers(new Touch { fingerId = 0, position = new Vector2(380, 240), phase = TouchPhase.Moved },
            new Touch { fingerId = 1, position = new Vector2(420, 240), phase = TouchPhase.Ended });
        // Three 10 px steps follow: 390, 400 and 410.
        for (int x = 390; x <= 410; x += 10)
        {
            Fingers(new Touch { fingerId = 0, position = new Vector2(x, 240), phase = TouchPhase.Moved });
        }
        Fingers();
        // Only two of the three steps pan, so the first single-finger frame after the pinch takes
        // the finger's position as the new start: 4 - 2 × 10 × 2.5 / 60 = 3.17.
        Assert.Equal(4 - 2 * 10 * 2.5f / 60, camera.transform.position.x, 2);
    }

    /// <summary>
    /// Sets the touches of one frame and runs that frame; no touches at all lifts every finger.
    /// </summary>
    static void Fingers(params Touch[] touches)
    {
        Input.SetTouches(touches);
        Engine.Step();
    }

    [Fact]
    public void J20_PopupsOneAtATimeAndTheLoadingOverlay()
    {
        Game game = H.Menu();
        Popup.showPopup("First", "one");
        // A popup given no buttons gets a single OK.
        H.Sees(game, "text Title: First", "button Button1 [OK]");
        H.Misses(game, "Button2");
        int pressed = 0;
        Popup.showPopup("Choose", "three", "A", () => pressed = 1, "B", () => pressed = 2, "C", () => pressed = 3);
        game.Wait(0.05f);
        // The second popup replaces the first instead of stacking over it, with one button for
        // each label and action pair.
        H.Sees(game, "text Title: Choose", "button Button1 [A]", "button Button2 [B]", "button Button3 [C]");
        H.Misses(game, "First", "button Levels");
        // The popup takes the clicks that would reach the menu behind it.
        Assert.False(game.Click("Levels"));
        game.Click("B");
        // Clicking B runs the action given with B, and the popup closes.
        Assert.Equal(2, pressed);
        H.Misses(game, "Title", "Button");

        Loading.showLoading();
        Loading.showLoading();
        game.Wait(0.5f);
        // Two calls to showLoading show a single overlay, fully opaque after 0.5 s.
        Assert.Equal(1, H.Count(game, "Loading..."));
        Assert.Equal(1, H.Find<CanvasGroup>("Fade").alpha, 2);
        Loading.hideLoading();
        // Half a second at full alpha, then half a second's fade, then gone.
        game.Wait(0.75f);
        // 0.75 s after hideLoading the fade is part-way, and by 1.05 s the overlay is gone.
        Assert.InRange(H.Find<CanvasGroup>("Fade").alpha, 0.05f, 0.95f);
        game.Wait(0.3f);
        H.Misses(game, "Loading...");
    }

    [Fact]
    public void J22_DesignCalculateTotalsTheLevelsEnemies()
    {
        // Level 4's enemies: units 1, 1 and 2; a hero placed does not count.
        Game game = H.Level(3);
        H.Place(game, 200, 240);
        DesignCalculate design = null;
        // The component is added inside an engine batch, as a scene load would add it, and its
        // editor-time OnValidate is then called to fill in the totals.
        Engine.Batch(() => design = Ed.Obj("DesignCalculate").AddComponent<DesignCalculate>());
        design.SendMessage("OnValidate");
        Assert.Equal(3, Ed.Get(design, "m_enemyCount"));
        // Two of unit 1 at 10 meat and one of unit 2 at 15 make 10 + 10 + 15 = 35; the hero placed
        // is not counted among the enemies.
        Assert.Equal(35, Ed.Get(design, "m_enemyMeat"));
        Assert.Equal(104f, Ed.Get(design, "m_enemyDamagePerSec"));
        Assert.Equal(1, Ed.Get(design, "m_averangeDefence"));
    }

    [Fact]
    public void J23_EnemyBodyMovesToTheOffsetOfItsState()
    {
        Game game = H.Level();
        SoldierComponent enemy = H.Find<SoldierComponent>("Enemy_01");
        Transform body = enemy.transform.Find("body");
        Engine.Batch(() =>
        {
            // The component goes on the enemy's body with three different x offsets, so that the
            // offset in use shows which state the enemy is in.
            EnemyBodyChangePosition change = body.gameObject.AddComponent<EnemyBodyChangePosition>();
            Ed.Set(change, "IdlePosition", new Vector2(0.1f, 0.5f));
            Ed.Set(change, "MovePosition", new Vector2(0.2f, 0.5f));
            Ed.Set(change, "AttackPosition", new Vector2(0.3f, 0.5f));
        });
        game.Wait(0.1f);
        // Before the battle, the idle offset is applied.
        Assert.Equal(new Vector3(0.1f, 0.5f, 0), body.localPosition);

        H.Place(game, 330, 240);
        game.Click("Play");
        var seen = new System.Collections.Generic.List<float>();
        // Runs at most 400 frames, stopping once the enemy has been destroyed, since a destroyed
        // object compares equal to null.
        for (int i = 0; i < 400 && enemy != null; i++)
        {
            // Only changes of x are recorded, so the list holds the order of states: idle, then
            // move, then attack.
            if (seen.Count == 0 || seen[seen.Count - 1] != body.localPosition.x)
                seen.Add(body.localPosition.x);
            Engine.Step();
        }
        Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, seen.Take(3));
    }

    [Fact]
    public void J24_EpicCharacterLoopsIdleFiveTimesThenAttacks()
    {
        Game game = H.Menu();
        game.Click("Epic");
        H.To("Epic");
        EpicCharacterItem item = H.Find<EpicCharacterItem>("Hero_03");
        Image idle = item.transform.Find("Idle").GetComponent<Image>(), attack = item.transform.Find("Attack").GetComponent<Image>();
        var shown = new System.Collections.Generic.List<string>();
        // Records each change of the shown sprite, from Idle or Attack depending on which is
        // active, for up to 300 frames or until 25 changes.
        for (int i = 0; i < 300 && shown.Count < 25; i++)
        {
            string sprite = idle.gameObject.activeSelf ? idle.sprite.name : attack.sprite.name;
            if (shown.Count == 0 || shown[shown.Count - 1] != sprite)
                shown.Add(sprite);
            Engine.Step();
        }
        // Five rounds of the four idle frames make 20, then the four attack frames and the return
        // to Idle/1 make 25.
        var expected = Enumerable.Repeat(new[] { "Idle/1", "Idle/2", "Idle/3", "Idle/4" }, 5).SelectMany(x => x)
            .Concat(new[] { "Attack/1", "Attack/2", "Attack/3", "Attack/4", "Idle/1" }).Select(s => "Hero_03/" + s);
        Assert.Equal(expected, shown);

        // updateData switches the item to hero 4's model and shows its first idle frame; the
        // soldier prefab the item returns keeps ID 3.
        item.updateData(Singleton<ModelManager>.getInstance().SoldierInfoByID(4));
        Assert.Equal("Hero_04/Idle/1", idle.sprite.name);
        Assert.Equal(4, item.Model.ID);
        Assert.Equal(3, item.getSoldierPrefab().ID);
    }
}

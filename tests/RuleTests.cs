/*
 * Checks the game's core rules on live scene objects: the user's diamonds, unlocks and level
 * progress, the unit data, damage and death, target finding, range checks, the end of a battle,
 * and the faded scene load. Each test sets up a scene and steps the game through its Game handle.
 * The assertions depend on each setup's starting values, such as 100 diamonds and the enemies'
 * placement.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using external;

/// <summary>
/// The rules the jobs rest on, their branches and error paths, on the real objects of a scene.
/// </summary>
public class RuleTests
{
    [Fact]
    public void UserManagerKeepsDiamondsUnlocksAndProgress()
    {
        Game game = H.Menu();
        UserManager user = H.User;
        var heard = new List<int>();
        // Only successful changes should reach this list, so the two rejected calls and the
        // rejected spend of 121 add nothing.
        user.OnDiamondChanged += (diamond, delay) => heard.Add(diamond);
        Assert.Equal(100, user.CurrentDiamond);
        Assert.False(user.AddDiamond(-5));
        Assert.True(user.AddDiamond(20));
        Assert.False(user.UseDiamond(-1));
        // 121 is one more than the 120 now held, so the spend is refused and the balance stays the
        // same.
        Assert.False(user.UseDiamond(121));
        Assert.Equal(120, user.CurrentDiamond);
        Assert.True(user.UseDiamond(113));
        Assert.Equal(7, user.CurrentDiamond);
        Assert.Equal(new[] { 120, 7 }, heard);

        Assert.True(user.IsHeroUnlocked(2));
        Assert.False(user.IsHeroUnlocked(4));
        // Hero 2 is unlocked from the start, so only 3 and 4 are listed, in ascending order.
        Assert.Equal(new[] { 3, 4 }, user.ListLockedHero());
        user.UnlockHero(4);
        Assert.True(user.IsHeroUnlocked(4));
        Assert.Equal(new[] { 3 }, user.ListLockedHero());

        Assert.Equal(0, user.MaxWonLevel());
        // A win of 25 is stored as 20, so the value is capped.
        user.WinLevel(25);
        Assert.Equal(20, user.MaxWonLevel());
        // The later, lower win replaces 20 with 6, so the stored value follows the last win rather
        // than the highest.
        user.WinLevel(6);
        Assert.Equal(6, user.MaxWonLevel());

        // The values are read again from a fresh menu, to show that all three survive the restart.
        game.Start();
        H.Menu(game);
        user = H.User;
        Assert.Equal(7, user.CurrentDiamond);
        Assert.Equal(new[] { 3 }, user.ListLockedHero());
        Assert.Equal(6, user.MaxWonLevel());
    }

    [Fact]
    public void ModelManagerReadsTheUnitPrefabs()
    {
        Game game = H.Menu();
        ModelManager models = Singleton<ModelManager>.getInstance();
        SoldierInfoModel[] units = models.SoldierArray;
        Assert.Equal(new[] { 1, 2, 3, 4 }, units.Select(unit => unit.ID));
        SoldierInfoModel archer = models.SoldierInfoByID(2);
        Assert.Equal("Hero_02", archer.Name);
        Assert.Equal(SoldierType.Range, archer.Type);
        Assert.Equal(60, archer.InitHP);
        Assert.Equal(12, archer.Damage);
        Assert.Equal(6f, archer.AttackRange);
        Assert.Equal(2.5f, archer.MoveSpeed);
        Assert.Equal(15, archer.CostBuyMeat);
        Assert.Equal(0, archer.CostUnlock);
        Assert.Equal(150, units[3].CostUnlock);
        // An ID outside 1 to 4 throws rather than returning null.
        Assert.Throws<KeyNotFoundException>(() => models.SoldierInfoByID(5));

        game.Wait(0.05f);
        // Reading the unit data must not leave any soldier objects in the scene.
        Assert.Empty(Object.FindObjectsOfType<SoldierComponent>(true));
    }

    [Fact]
    public void HitDamageTakesDefenceAndStopsAtZero()
    {
        Game game = H.Level();
        SoldierComponent enemy = H.Find<SoldierComponent>("Enemy_01");
        enemy.HitDamage(2);
        Assert.Equal(100, enemy.HP);
        // Hits of 2 and 1 change nothing, and 12 removes 10, so HP never rises from a small hit.
        enemy.HitDamage(1);
        Assert.Equal(100, enemy.HP);
        enemy.HitDamage(12);
        Assert.Equal(90, enemy.HP);
        // An overkill of 500 stops HP at 0 instead of going negative.
        enemy.HitDamage(500);
        Assert.Equal(0, enemy.HP);

        game.Wait(0.2f);
        Assert.True(enemy.GetComponent<SoldierDie>().enabled);
        Assert.False(enemy.IsIdle());
        game.Wait(1);
        // Unity's overloaded equality makes a destroyed component compare equal to null.
        Assert.True(enemy == null);
        Assert.Equal(GameState.Idle, GameController.Instance.CurrentState);
    }

    [Fact]
    public void GameControllerFindsTargetsJudgesRangeAndEndsTheBattle()
    {
        Game game = H.Level(1);
        H.Place(game, 300, 240);
        GameController controller = GameController.Instance;
        SoldierComponent hero = H.Find<SoldierComponent>("Hero_01(Clone)");
        SoldierComponent[] enemies = Object.FindObjectsOfType<SoldierComponent>().Where(s => s.Side == Side.Enemy).ToArray();
        Assert.Equal(-4, enemies[0].transform.position.y);
        Assert.Equal(0, enemies[1].transform.position.y);
        // Before StartGame no target is returned, even though enemies are present.
        Assert.Null(controller.FindNearestAliveEnemy(hero));

        controller.StartGame();
        // enemies[1], at y 0, is chosen over enemies[0], at y -4, and a dead enemy is skipped in
        // the next check.
        Assert.Same(enemies[1], controller.FindNearestAliveEnemy(hero));
        Assert.Same(hero, controller.FindNearestAliveEnemy(enemies[0]));
        enemies[1].HitDamage(1000);
        Assert.Same(enemies[0], controller.FindNearestAliveEnemy(hero));

        Assert.False(controller.CanAttack(hero, null));
        Assert.False(controller.CanAttack(hero, enemies[1]));
        Assert.False(controller.CanAttack(hero, enemies[0]));
        // A gap of 1.5 is in range and 1.6 is not, so the limit lies between the two.
        enemies[0].transform.position = hero.transform.position + new Vector3(1.5f, 0, 0);
        Assert.True(controller.CanAttack(hero, enemies[0]));
        enemies[0].transform.position += new Vector3(0.1f, 0, 0);
        Assert.False(controller.CanAttack(hero, enemies[0]));

        // Removing one of two enemies keeps the battle running; only the last removal ends it as a
        // win.
        controller.RemoveSoldier(enemies[1].gameObject);
        Assert.Equal(GameState.Playing, controller.CurrentState);
        // This runs before the last removal, so the assertion below checks that winning the battle
        // leaves the stored 3 in place.
        H.User.WinLevel(3);
        controller.RemoveSoldier(enemies[0].gameObject);
        Assert.Equal(GameState.End_Win, controller.CurrentState);
        Assert.Equal(130, H.User.CurrentDiamond);
        Assert.Equal(3, H.User.MaxWonLevel());
        game.Wait(1.6f);
        H.Sees(game, "text Title: Level completion !", "text TotalDiamond: 130");
    }

    [Fact]
    public void SceneUtilsFadesAroundTheLoadAndKeepsTheLastScene()
    {
        Game game = H.Menu();
        Assert.Equal("Splash", SceneUtils.LastSceneName);
        SceneUtils.loadScene("Epic", 0f);
        Assert.Null(Object.FindObjectOfType<SceneReplaceView>());
        Engine.Step();
        Assert.Equal("Epic", H.Scene);
        Assert.Equal("Splash", SceneUtils.LastSceneName);

        int called = 0, frames = 0;
        float alphaAtLoad = -1;
        SceneUtils.loadScene("MainMenu", Color.black, 1f, () => called++);
        Assert.Equal("Epic", SceneUtils.LastSceneName);
        CanvasGroup fade = Object.FindObjectOfType<SceneReplaceView>().GetComponent<CanvasGroup>();
        // Steps until the fade object is destroyed, with 120 frames as a guard, and records the
        // alpha seen in the frame before the scene changed.
        for (; fade != null && frames < 120; frames++)
        {
            string before = H.Scene;
            float alpha = fade.alpha;
            Engine.Step();
            if (before != H.Scene)
                alphaAtLoad = alpha;
        }
        // The scene must switch while the overlay is fully opaque.
        Assert.Equal(1, alphaAtLoad, 2);
        Assert.Equal("MainMenu", H.Scene);
        Assert.InRange(frames, 58, 66);
        Assert.Equal(1, called);
    }
}

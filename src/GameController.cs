/*
 * Holds the soldiers of each side for one battle. StartGame collects them and switches to Playing.
 * Soldier code asks FindNearestAliveEnemy and CanAttack for targets, and reports deaths through
 * RemoveSoldier. The first removal that empties a side calls EndGame, which pays diamonds, saves a
 * newly won level and tells GameplayCanvas.
 */
using System.Collections.Generic;
using UnityEngine;
using external;

public enum GameState
{
    Idle,
    Playing,
    End_Win,
    End_Lose
}

/// <summary>
/// Runs one battle: holds the soldiers of each side, answers target and range queries, and ends
/// the level when one side has no soldier left.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance { get; private set; }

    [SerializeField]
    [ReadOnly]
    private GameState m_CurrentState = GameState.Idle;

    public GameState CurrentState { get { return m_CurrentState; } }

    // One list a side, indexed by (int)Side.
    private List<SoldierComponent>[] m_Soldiers;

    void Awake()
    {
        Instance = this;

        // One list per Side value, so (int)Side.Hero and (int)Side.Enemy index it directly.
        m_Soldiers = new List<SoldierComponent>[Constant.Side_max];
        for (int i = 0; i < m_Soldiers.Length; i++)
        {
            m_Soldiers[i] = new List<SoldierComponent>();
        }
    }

    public void StartGame()
    {
        // StartGame is the only place soldiers are added, so a soldier created later is never a
        // target and never counts toward the end of the battle.
        m_CurrentState = GameState.Playing;

        // Heroes still hidden behind their spawn effect fight too.
        foreach (SoldierComponent soldier in FindObjectsOfType<SoldierComponent>(true))
        {
            m_Soldiers[(int)soldier.Side].Add(soldier);
        }
    }

    public SoldierComponent FindNearestAliveEnemy(SoldierComponent soldier)
    {
        SoldierComponent nearest = null;
        float nearestDistance = float.MaxValue;

        // Every side other than the soldier's own is searched.
        for (int side = 0; side < m_Soldiers.Length; side++)
        {
            if (side == (int)soldier.Side)
            {
                continue;
            }

            foreach (SoldierComponent enemy in m_Soldiers[side])
            {
                float distance = Vector2.Distance(soldier.Position, enemy.Position);
                // The comparison is strict, so among enemies at equal distance the first one found
                // stays the nearest. Null is returned when no enemy is alive.
                if (enemy.HP > 0 && distance < nearestDistance)
                {
                    nearest = enemy;
                    nearestDistance = distance;
                }
            }
        }

        return nearest;
    }

    public bool CanAttack(SoldierComponent attacker, SoldierComponent target)
    {
        if (target == null || target.HP <= 0)
        {
            return false;
        }

        // The range is inclusive: with range 1.5, a target exactly 1.5 away can be attacked.
        return Vector2.Distance(attacker.Position, target.Position) <= attacker.AttackComp.AttackRange;
    }

    public void RemoveSoldier(GameObject soldierObject)
    {
        SoldierComponent soldier = soldierObject.GetComponent<SoldierComponent>();
        m_Soldiers[(int)soldier.Side].Remove(soldier);

        // A soldier removed after the end is only taken off its list, so a battle never ends
        // twice.
        if (m_CurrentState != GameState.Playing)
        {
            return;
        }

        // The enemy side is checked first, so a removal that leaves both sides empty counts as a
        // win.
        if (m_Soldiers[(int)Side.Enemy].Count == 0)
        {
            EndGame(true);
        }
        else if (m_Soldiers[(int)Side.Hero].Count == 0)
        {
            EndGame(false);
        }
    }

    void EndGame(bool win)
    {
        m_CurrentState = win ? GameState.End_Win : GameState.End_Lose;

        UserManager user = Singleton<UserManager>.getInstance();
        user.AddDiamond(win ? Config.DIAMOND_REWARD_WIN : Config.DIAMOND_REWARD_LOSE);

        // Only a level above the saved one is recorded, so replaying an old level keeps progress.
        int level = GameLevelBase.Instance.CurrentLevel;
        if (win && level > user.MaxWonLevel())
        {
            user.WinLevel(level);
        }

        GameplayCanvas.Instance.endGame();
    }
}

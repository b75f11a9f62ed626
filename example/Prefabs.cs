using UnityEngine;
using static Build;

/// <summary>
/// The prefabs and sounds under Resources: units, popup, loading overlay, scene fade, spawn effect.
/// </summary>
static class Prefabs
{
    public const float UNIT_WIDTH = 1.5f;
    public const float UNIT_HEIGHT = 2f;

    struct Unit
    {
        public int ID;
        public SoldierType Type;
        public int HP, Defence, Meat, Unlock, Damage;
        public float Range, Speed;

        public Unit(int id, SoldierType type, int hp, int defence, int meat, int unlock, int damage, float range, float speed)
        {
            ID = id; Type = type; HP = hp; Defence = defence; Meat = meat; Unlock = unlock; Damage = damage; Range = range; Speed = speed;
        }
    }

    // Units 1 and 2 are free; 3 costs less than a new player's 100 diamonds, 4 more.
    static readonly Unit[] s_Units =
    {
        new Unit(1, SoldierType.Melee, 100, 2, 10, 0, 20, 1.5f, 3f),
        new Unit(2, SoldierType.Range, 60, 0, 15, 0, 12, 6f, 2.5f),
        new Unit(3, SoldierType.Melee, 200, 6, 25, 80, 30, 1.5f, 2.5f),
        new Unit(4, SoldierType.Range, 160, 4, 40, 150, 35, 7f, 2f),
    };

    public static int UnitCount { get { return s_Units.Length; } }

    public static void Register()
    {
        Engine.Batch(() =>
        {
            foreach (Unit unit in s_Units)
            {
                Engine.RegisterAsset("Units/Hero_" + unit.ID.ToString("D2"), MakeUnit(unit));
            }
            Engine.RegisterAsset("Prefabs/Popup", MakePopup());
            Engine.RegisterAsset("Prefabs/Loading", MakeLoading());
            Engine.RegisterAsset("Prefabs/ReplaceSceneFx", MakeReplaceSceneFx());
            Engine.RegisterAsset("Prefabs/EffectSpawnHero", MakeSpawnEffect());

            foreach (string sound in new[] { SoundConfig.BGM, SoundConfig.SFX_PUT_HERO, SoundConfig.SFX_PUT_HERO_ERROR, SoundConfig.SFX_REMOVE_HERO, SoundConfig.SFX_DEAD })
            {
                Engine.RegisterAsset("Sounds/" + sound, AudioClip.Create(sound, 44100, 1, 44100, false));
            }
        });
    }

    static GameObject MakeUnit(Unit unit)
    {
        GameObject go = Obj("Hero_" + unit.ID.ToString("D2"));

        // First, so its Awake hands the body renderer and the states to the others.
        SoldierComponent soldier = go.AddComponent<SoldierComponent>();
        soldier.ID = unit.ID;
        soldier.Type = unit.Type;
        soldier.Side = Side.Hero;
        soldier.HP = unit.HP;
        soldier.Defence = unit.Defence;
        soldier.CostBuyMeat = unit.Meat;
        soldier.CostBuy = unit.Meat;
        soldier.CostUnlock = unit.Unlock;

        Sprite[] idle = Art.Frames(unit.ID, "Idle", 4);
        SpriteObj("body", go.transform, idle[0]);
        SpriteObj("shadow", go.transform, Art.Get("shadow", 1.2f, 0.4f), 0, -UNIT_HEIGHT / 2, 0.01f);

        SoldierIdle idleState = go.AddComponent<SoldierIdle>();
        Set(idleState, "m_sprites", idle);
        Set(idleState, "m_fps", 8f);

        SoldierMove move = go.AddComponent<SoldierMove>();
        Set(move, "m_sprites", Art.Frames(unit.ID, "Move", 4));
        Set(move, "m_fps", 8f);
        Set(move, "m_maxSpeed", unit.Speed);

        SoldierAttack attack = go.AddComponent<SoldierAttack>();
        Set(attack, "m_sprites", Art.Frames(unit.ID, "Attack", 4));
        Set(attack, "m_fps", 8f);
        Set(attack, "m_attackRange", unit.Range);
        Set(attack, "m_damage", unit.Damage);

        SoldierDie die = go.AddComponent<SoldierDie>();
        Set(die, "m_sprites", Art.Frames(unit.ID, "Die", 3));
        Set(die, "m_fps", 12f);
        Set(die, "m_delayDestroy", 1f);

        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(UNIT_WIDTH, UNIT_HEIGHT, 0.2f);
        go.AddComponent<SoldierAnimator>();
        return go;
    }

    static GameObject MakePopup()
    {
        GameObject go = Obj("Popup", null, 400, 240);
        go.AddComponent<Cover>();
        Popup popup = go.AddComponent<Popup>();
        Set(popup, "m_TextTitle", Label("Title", go.transform, "", 0, 100));
        Set(popup, "m_TextContent", Label("Content", go.transform, ""));
        Set(popup, "m_Buttons", new[]
        {
            Btn("Button1", go.transform, "OK", null, -150, -100),
            Btn("Button2", go.transform, "", null, 0, -100),
            Btn("Button3", go.transform, "", null, 150, -100),
        });
        return go;
    }

    static GameObject MakeLoading()
    {
        GameObject go = Obj("Loading", null, 400, 240);
        go.AddComponent<Cover>();
        GameObject fade = Obj("Fade", go.transform);
        fade.AddComponent<CanvasGroup>().alpha = 0;
        fade.AddComponent<CanvasGroupFadeEffect>();
        Label("Text", fade.transform, "Loading...");
        fade.SendMessage("OnValidate");
        go.AddComponent<Loading>();
        go.SendMessage("OnValidate");
        return go;
    }

    static GameObject MakeReplaceSceneFx()
    {
        GameObject go = Obj("ReplaceSceneFx", null, 400, 240);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<SceneReplaceView>();
        return go;
    }

    /// <summary>
    /// Its clip of 0.5 s ends with the event that tells the effect it is done.
    /// </summary>
    static GameObject MakeSpawnEffect()
    {
        GameObject go = Obj("EffectSpawnHero");
        go.AddComponent<SpriteRenderer>().sprite = Art.Get("spawn", 2, 2);
        go.AddComponent<SoldierSpawnEffect>();
        AnimationClip clip = new AnimationClip();
        clip.name = "spawn";
        clip.length = 0.5f;
        AnimationEvent done = new AnimationEvent();
        done.functionName = "onCompleteAnimation";
        done.time = 0.5f;
        clip.events = new[] { done };
        go.AddComponent<Animator>().clip = clip;
        return go;
    }
}

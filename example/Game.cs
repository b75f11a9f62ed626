using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The game as a player meets it: a start, what the screen shows, and a finger on it. The typed
/// commands and the tests both go through here.
/// </summary>
public class Game
{
    // Frames run after a click or a touch, so that what it started shows.
    const int FRAMES_AFTER = 5;
    // Frames a drag or a pinch takes to move.
    const int MOVE_FRAMES = 10;

    public void Start()
    {
        Engine.Reset();
        Screen.width = 800;
        Screen.height = 480;
        SceneUtils.LastSceneName = string.Empty;
        Art.Clear();

        Scenes.Register();
        Prefabs.Register();

        SceneManager.LoadScene("Splash");
        Engine.Step();
    }

    /// <summary>
    /// The scene's name, its texts, buttons and toggles on the screen, and where each visible
    /// sprite stands in screen pixels.
    /// </summary>
    public string Look()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
        foreach (Text text in OnScreen<Text>())
        {
            sb.AppendLine("text " + text.name + ": " + text.text.Replace("\n", "\\n"));
        }
        foreach (Button button in OnScreen<Button>())
        {
            Text label = button.GetComponentInChildren<Text>();
            sb.AppendLine("button " + button.name + " [" + (label != null ? label.text : "") + "]" + (button.interactable ? "" : " (off)"));
        }
        foreach (Toggle toggle in OnScreen<Toggle>())
        {
            sb.AppendLine("toggle " + toggle.name + " " + (toggle.isOn ? "on" : "off"));
        }
        Camera camera = Camera.main;
        if (camera != null)
        {
            foreach (SpriteRenderer sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
            {
                if (!sprite.enabled)
                {
                    continue;
                }
                Vector3 screen = camera.WorldToScreenPoint(sprite.transform.position);
                sb.AppendLine("sprite " + PathOf(sprite.transform) + " at " + Mathf.RoundToInt(screen.x) + " " + Mathf.RoundToInt(screen.y));
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// The active UI of that kind that stands on the screen (a hidden menu is moved off it) and
    /// that a click can reach.
    /// </summary>
    static T[] OnScreen<T>() where T : Component
    {
        Predicate<Component> reachable = Reachable();
        return Array.FindAll(UnityEngine.Object.FindObjectsOfType<T>(), ui =>
        {
            Vector3 p = ui.transform.position;
            return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height && reachable(ui);
        });
    }

    /// <summary>
    /// What a click or a finger reaches, as Unity's UI raycast stops at the topmost panel that
    /// covers the screen: everything while none is up, else what is drawn from the last active
    /// Cover on, that is the panel's contents and what stands over it.
    /// </summary>
    static Predicate<Component> Reachable()
    {
        List<Transform> drawn = new List<Transform>();
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (root.parent == null)
            {
                AddDrawn(root, drawn);
            }
        }
        int cover = drawn.FindLastIndex(t => t.GetComponent<Cover>() != null);
        return ui => cover < 0 || drawn.IndexOf(ui.transform) >= cover;
    }

    /// <summary>
    /// The active objects in the order they are drawn: a parent before its children, a later
    /// sibling over an earlier one; the roots come in the order they were made.
    /// </summary>
    static void AddDrawn(Transform t, List<Transform> drawn)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        drawn.Add(t);
        for (int i = 0; i < t.childCount; i++)
        {
            AddDrawn(t.GetChild(i), drawn);
        }
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Clicks the button on the screen, or flips the toggle, named NAME; else the button whose
    /// label reads NAME (a popup's "Yes"). False when there is none.
    /// </summary>
    public bool Click(string name)
    {
        PointerEventData click = new PointerEventData();
        Button[] buttons = OnScreen<Button>();
        Button byName = Array.Find(buttons, b => b.name == name);
        Toggle toggle = Array.Find(OnScreen<Toggle>(), t => t.name == name);
        Button byLabel = Array.Find(buttons, b =>
        {
            Text label = b.GetComponentInChildren<Text>();
            return label != null && label.text == name;
        });

        if (byName != null)
        {
            byName.OnPointerClick(click);
        }
        else if (toggle != null)
        {
            toggle.OnPointerClick(click);
        }
        else if (byLabel != null)
        {
            byLabel.OnPointerClick(click);
        }
        else
        {
            return false;
        }
        Frames(FRAMES_AFTER);
        return true;
    }

    public void Tap(float x, float y)
    {
        Vector2 at = new Vector2(x, y);
        Fingers(new[] { at }, new[] { at }, 0);
    }

    public void Drag(float x1, float y1, float x2, float y2)
    {
        Fingers(new[] { new Vector2(x1, y1) }, new[] { new Vector2(x2, y2) }, MOVE_FRAMES);
    }

    /// <summary>
    /// Two fingers about the screen's centre move apart by dx pixels in all (together when
    /// negative).
    /// </summary>
    public void Pinch(float dx)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float half = 100 + Mathf.Max(0, -dx) / 2;
        Vector2 step = new Vector2(half, 0);
        Vector2 end = new Vector2(half + dx / 2, 0);
        Fingers(new[] { centre - step, centre + step }, new[] { centre - end, centre + end }, MOVE_FRAMES);
    }

    public void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// One typed command; returns what it prints.
    /// </summary>
    public string Run(string commandLine)
    {
        string[] words = commandLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        switch (words[0])
        {
            case "look":
                return Look();
            case "click" when words.Length > 1:
                string name = string.Join(" ", words, 1, words.Length - 1);
                return Click(name) ? string.Empty : "nothing to click named " + name + "\n";
            case "tap" when words.Length == 3:
                Tap(Number(words[1]), Number(words[2]));
                return string.Empty;
            case "drag" when words.Length == 5:
                Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]));
                return string.Empty;
            case "pinch" when words.Length == 2:
                Pinch(Number(words[1]));
                return string.Empty;
            case "wait" when words.Length == 2:
                Wait(Number(words[1]));
                return string.Empty;
            default:
                return "unknown command: " + commandLine + "\n";
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fingers down at from, moved to to over the given frames, then lifted: Input's touches and
    /// mouse position each frame, and the pointer handlers that the fingers reach, as a touch
    /// screen gives them.
    /// </summary>
    void Fingers(Vector2[] from, Vector2[] to, int moveFrames)
    {
        int count = from.Length;
        PointerEventData[] pointers = new PointerEventData[count];
        for (int i = 0; i < count; i++)
        {
            pointers[i] = new PointerEventData();
            pointers[i].pointerId = i;
            pointers[i].position = from[i];
        }

        SetFingers(pointers, TouchPhase.Began);
        foreach (PointerEventData pointer in pointers)
        {
            foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>())
            {
                handler.OnPointerDown(pointer);
            }
        }
        Engine.Step();

        for (int frame = 1; frame <= moveFrames; frame++)
        {
            for (int i = 0; i < count; i++)
            {
                Vector2 position = from[i] + (to[i] - from[i]) * ((float)frame / moveFrames);
                pointers[i].delta = position - pointers[i].position;
                pointers[i].position = position;
            }
            SetFingers(pointers, TouchPhase.Moved);
            foreach (PointerEventData pointer in pointers)
            {
                foreach (IDragHandler handler in Handlers<IDragHandler>())
                {
                    handler.OnDrag(pointer);
                }
            }
            Engine.Step();
        }

        foreach (PointerEventData pointer in pointers)
        {
            pointer.delta = Vector2.zero;
        }
        SetFingers(pointers, TouchPhase.Ended);
        foreach (PointerEventData pointer in pointers)
        {
            foreach (IPointerUpHandler handler in Handlers<IPointerUpHandler>())
            {
                handler.OnPointerUp(pointer);
            }
        }
        Engine.Step();
        Input.SetTouches();
        Frames(FRAMES_AFTER);
    }

    static void SetFingers(PointerEventData[] pointers, TouchPhase phase)
    {
        Touch[] touches = new Touch[pointers.Length];
        for (int i = 0; i < pointers.Length; i++)
        {
            touches[i] = new Touch();
            touches[i].fingerId = pointers[i].pointerId;
            touches[i].position = pointers[i].position;
            touches[i].deltaPosition = pointers[i].delta;
            touches[i].phase = phase;
        }
        Input.SetTouches(touches);
        Input.mousePosition = pointers[0].position;
    }

    /// <summary>
    /// The pointer handlers that a finger reaches.
    /// </summary>
    static List<T> Handlers<T>()
    {
        List<T> handlers = new List<T>();
        Predicate<Component> reachable = Reachable();
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour is T handler && behaviour.isActiveAndEnabled && reachable(behaviour))
            {
                handlers.Add(handler);
            }
        }
        return handlers;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }
}

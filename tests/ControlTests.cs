/*
 * Each test builds a small scene through Ed.Scene, whose build callback fills the local variables
 * declared before it, so they are ready once Ed.Scene returns. The test then drives that scene
 * with Game's Drag, Tap, Pinch and Wait and checks camera positions and sizes, list indices,
 * tweened scales and alphas, played sounds and the captured error log. Every test begins with
 * H.Start, which empties PlayerPrefs. The one static event touched here,
 * CustomListView.OnScrollToIndex, is unsubscribed in a finally block so that its listener does not
 * outlive the test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// Jobs whose scripts sit in no scene of the game: each builds the small scene that would use them
/// and drives it as a player or the editor would.
/// </summary>
public class ControlTests
{
    [Fact]
    public void J18_FingerMovePansAndPinchZoomsInsideTheBackground()
    {
        Game game = H.Start();
        // Left null here and assigned inside the build callback; the OnTouchEnd subscription below
        // relies on Ed.Scene having run that callback already.
        FingerMove finger = null;
        // A map of 80 x 48 units under a camera of size 10, whose view is 33.3 x 20.
        Ed.Scene(() =>
        {
            Ed.Cam(10);
            Background background = Ed.Obj("Background").AddComponent<Background>();
            SpriteRenderer sprite = Ed.Obj("BackgroundSprite", background.transform).AddComponent<SpriteRenderer>();
            sprite.sprite = Sprite.Create("background", new Vector2(80, 48));
            // The background reads its sprite from this private field, so it is written by name;
            // the sprite's 80 x 48 size is what bounds the pans below.
            Ed.Set(background, "m_BackgroundSprite", sprite);
            GameObject go = Ed.Obj("Touch");
            finger = go.AddComponent<FingerMove>();
            go.AddComponent<PinchInputModule>();
            go.AddComponent<SingleFingerInputModule>();
        });
        Transform camera = Camera.main.transform;
        int taps = 0;
        // Counts finished touches that are taps; the drags below must leave it at zero.
        finger.OnTouchEnd += position => taps++;

        // 100 px at 0.05 units a pixel; a drag is no tap.
        game.Drag(400, 240, 500, 240);
        // 100 px at 0.05 units a pixel is 5 units, and the camera moves against the finger: a drag
        // to the right takes it from 0 to -5.
        Assert.Equal(-5, camera.position.x, 3);
        // Far off: stopped 5 units inside the map's corner.
        game.Drag(100, 40, 700, 440);
        // With the map spanning -40..40 by -24..24 and a view of 33.3 x 20, the farthest centre is
        // -40 + 16.667 + 5 = -18.333 across and -24 + 10 + 5 = -9 up.
        Assert.Equal(-18.333f, camera.position.x, 2);
        Assert.Equal(-9, camera.position.y, 2);
        Assert.Equal(0, taps);
        // A touch that does not move ends as a tap, so OnTouchEnd fires exactly once.
        game.Tap(300, 200);
        Assert.Equal(1, taps);

        // Zooming out stops while the view still fits the map from the corner (size 13 at most);
        // two fingers do not pan.
        game.Pinch(-200);
        // At x -18.333 the view's left edge must stay at or right of -40, so size × 1.667 ≤
        // 21.667, which gives a size of 13 at most; the lower bound allows zoom steps that stop
        // short of it.
        Assert.InRange(Camera.main.orthographicSize, 12.4f, 13.01f);
        game.Pinch(400);
        Assert.Equal(8.5f, Camera.main.orthographicSize, 3);
        // The camera keeps its x through both pinches, which shows that two fingers do not pan.
        Assert.Equal(-18.333f, camera.position.x, 2);
    }

    [Fact]
    public void J19_ListViewScrollsSnapsFocusesAndFires()
    {
        Game game = H.Start();
        CustomListView list = null;
        var items = new CustomListViewItem[4];
        Ed.Scene(() =>
        {
            Ed.Cam(10);
            GameObject go = Ed.Obj("List");
            go.AddComponent<EventTrigger>();
            list = go.AddComponent<CustomListView>();
            // The anchor sits 2 units left of the list's origin.
            list.mLeftAnchor = Ed.Obj("LeftAnchor", go.transform, -2).transform;
            list.mContentView = Ed.Obj("Content", go.transform).transform;
            list.mListItem = new List<CustomListViewItem>();
            for (int i = 0; i < items.Length; i++)
            {
                GameObject item = Ed.Obj("Item" + i, list.mContentView);
                item.AddComponent<Image>();
                // Gives each item a hit area, so that the tap below can reach the focused item.
                item.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.1f);
                items[i] = item.AddComponent<CustomListViewItem>();
                AudioSource sound = item.AddComponent<AudioSource>();
                sound.clip = AudioClip.Create("click" + i, 441, 1, 44100, false);
                UnityEvent callback = new UnityEvent();
                // Each item's callback plays its own clip, so a played clip shows which item a tap
                // fired.
                callback.AddPersistentListener(sound.Play);
                Ed.Set(items[i], "_callback", callback);
            }
            // Runs the list's editor-time setup, which lays the items out before any frame runs;
            // item 3 ends at x 6.
            go.SendMessage("OnValidate");
        });
        Assert.Equal(6, items[3].transform.position.x, 3);
        var raised = new List<int>();
        // The delegate is kept in a variable so that the same instance can be removed in the
        // finally block; the event is static and would otherwise keep this list across tests.
        CustomListView.ScrollToIndexDelegate onScroll = raised.Add;
        CustomListView.OnScrollToIndex += onScroll;
        try
        {
            game.Wait(0.5f);
            Assert.Equal(0, list.mCurrentIndex);
            // A 48 px drag to the left moves the list one item's width; after the snap settles,
            // the event has fired once, with index 2.
            game.Drag(400, 240, 352, 240);
            game.Wait(1.5f);
            // Dragged one item's width: the snap carries it one further.
            Assert.Equal(new[] { 2 }, raised);
            Assert.Equal(2, list.mCurrentIndex);
            for (int i = 0; i < items.Length; i++)
            {
                bool focus = i == list.mCurrentIndex;
                // Only the focused item keeps full green and a scale near 1; the others are tinted
                // to 0.5 green and are smaller.
                Assert.Equal(focus ? 1f : 0.5f, items[i].GetComponent<Image>().color.g);
                Assert.Equal(focus, items[i].transform.localScale.x > 0.99f);
            }
            // The snap brings the focused item to x 0, under the middle of the screen where the
            // next tap lands.
            Assert.Equal(0, items[list.mCurrentIndex].transform.position.x, 2);

            game.Tap(400, 240);
            for (int i = 0; i < items.Length; i++)
            {
                // Only the tapped, focused item plays its click, and it plays it once.
                Assert.Equal(i == list.mCurrentIndex ? 1 : 0, items[i].GetComponent<AudioSource>().played.Count);
            }
        }
        finally
        {
            CustomListView.OnScrollToIndex -= onScroll;
        }
    }

    [Fact]
    public void J21_EffectsScaleFadeZoomAndRotate()
    {
        Game game = H.Start();
        ScaleEffect scale = null;
        CanvasGroup group = null;
        CanvasGroupFadeEffect fade = null;
        ZoomInAction zoom = null;
        AutoRotate rotate = null;
        Ed.Scene(() =>
        {
            Ed.Cam(10);
            scale = Ed.Obj("Scale").AddComponent<ScaleEffect>();
            GameObject fadeObject = Ed.Obj("Fade");
            group = fadeObject.AddComponent<CanvasGroup>();
            // Starting from 0 makes the fade-in measurable part of the way through.
            group.alpha = 0;
            fade = fadeObject.AddComponent<CanvasGroupFadeEffect>();
            fadeObject.SendMessage("OnValidate");
            GameObject zoomObject = Ed.Obj("Zoom");
            zoomObject.transform.localScale = Vector3.one * 2;
            Ed.Set(zoomObject.AddComponent<ZoomInAction>(), "m_AnimateDone", new UnityEvent());
            // The editor validates the prefab; a player loads only what it saved.
            zoomObject.SendMessage("OnValidate");
            Engine.RegisterAsset("Zoom", zoomObject);
            zoom = Object.Instantiate(zoomObject).GetComponent<ZoomInAction>();
            rotate = Ed.Obj("Rotate").AddComponent<AutoRotate>();
        });
        int done = 0;
        // Counts completions of the zoom-in, which must happen once and only once the animation
        // has ended.
        zoom.AnimationDone.AddListener(() => done++);
        // The starting angle, for measuring the rotation after 0.25 s.
        float angle = rotate.transform.localEulerAngles.z;

        game.Wait(0.15f);
        // At 0.15 s the scale, fade and zoom are all part-way, and the zoom has not reported
        // completion yet.
        Assert.InRange(scale.transform.localScale.x, 1.05f, 1.45f);
        Assert.InRange(group.alpha, 0.05f, 0.95f);
        Assert.InRange(zoom.transform.localScale.x, 0.1f, 2.5f);
        Assert.Equal(0, done);
        game.Wait(0.1f);
        // After 0.25 s the z angle has dropped by 90; adding 360 before the modulo removes the
        // wrap, so 0 to 270 gives (0 - 270 + 360) % 360 = 90.
        Assert.Equal(90, (angle - rotate.transform.localEulerAngles.z + 360) % 360, 0);

        game.Wait(0.4f);
        // By 0.65 s each effect has ended: the scale is 1.5, the group is opaque and the zoom is
        // back at its prefab scale of 2.
        Assert.Equal(1.5f, scale.transform.localScale.x, 3);
        Assert.Equal(1, group.alpha, 3);
        Assert.Equal(2, zoom.transform.localScale.x, 3);
        Assert.Equal(1, done);

        fade.hideEffect();
        // After deactivation the zoomed object's scale must reach 0 by the end of the test.
        zoom.gameObject.SetActive(false);
        game.Wait(0.25f);
        // At 0.25 s into hideEffect the fade-out is part-way; by 0.6 s the alpha has reached 0.
        Assert.InRange(group.alpha, 0.05f, 0.95f);
        game.Wait(0.35f);
        Assert.Equal(0, group.alpha, 3);
        Assert.Equal(0, zoom.transform.localScale.x, 3);
    }

    [Fact]
    public void J25_TestHrefLogsTheClickedLink()
    {
        Game game = H.Start();
        TextPic text = null;
        Ed.Scene(() =>
        {
            GameObject go = Ed.Obj("Text");
            text = go.AddComponent<TextPic>();
            go.AddComponent<testHref>();
        });
        // H.Log captures Console.Error while the click event runs, so the component's message for
        // the link appears in the returned text.
        Assert.Contains("Click on the hero_3", H.Log(() => text.onHrefClick.Invoke("hero_3")));

        text.gameObject.SetActive(false);
        // While the object is inactive a click produces no message.
        Assert.DoesNotContain("Click on the", H.Log(() => text.onHrefClick.Invoke("shop")));
        text.gameObject.SetActive(true);
        string log = H.Log(() => text.onHrefClick.Invoke("shop"));
        // After reactivation exactly one line is logged, so enabling the object again does not
        // leave the handler registered twice.
        Assert.Single(log.Split('\n'), line => line.Contains("Click on the shop"));
    }
}

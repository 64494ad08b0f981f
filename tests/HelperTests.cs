/*
 * Drives the game's helper components inside this process on the stub engine, each test class
 * starting from a fresh EngineHost and reset statics through EngineTest. Time moves only when a
 * test calls Frames or Seconds, at 60 frames a second, so the timings below are counted in frames:
 * Seconds(0.5f) runs 30 frames. Mouse input is set through EngineHost.SetMouse before the frames
 * that should see it, and callbacks are counted in locals captured by lambdas. EngineTest.Dispose
 * then fails any test during which EngineHost counted an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ExtensionMethods;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Gives the tests a MonoBehaviour to pass to helpers that take one and to start coroutines on.
/// </summary>
public class HelperRunner : MonoBehaviour { }

public class HelperTaskTests : EngineTest {
  /// <summary>
  /// Records how often the finishing hook ran and on which managed thread, so the test can check
  /// that it runs once and on the test's own thread.
  /// </summary>
  class Finish : AsyncTest {
    public int finishes, thread;
    protected override void OnFinishedTask () { finishes++; thread = Environment.CurrentManagedThreadId; }
  }

  /// <summary>
  /// Reads AsyncTest's private instance field step by reflection, so the test can see which stage
  /// the task has reached.
  /// </summary>
  static int Step (AsyncTest task) {
    return (int)typeof(AsyncTest).GetField("step", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(task);
  }

  [Fact]
  public void AsyncTestStepsOnStartThenInBackgroundAndFinishesOnceOnMainThread () {
    var task = new Finish();
    // Execute takes the first step at once, before any frame runs, so step is already 1.
    task.Execute();
    Assert.Equal(1, Step(task));
    Frames(3);
    Assert.False(task.IsDone);
    // While the task runs, the test expects a progress object named _asyncProgressObject to exist.
    Assert.NotNull(GameObject.Find("_asyncProgressObject"));
    // The background step takes real time rather than frames, so the test polls a stopwatch for up
    // to 5 s and expects at least 1.5 s to pass before IsDone turns true.
    var clock = Stopwatch.StartNew();
    while (!task.IsDone && clock.ElapsedMilliseconds < 5000) Thread.Sleep(20);
    Assert.True(clock.ElapsedMilliseconds >= 1500);
    Assert.Equal(2, Step(task));
    // IsDone is already true but the hook has not run: it waits for frames on the main thread.
    Assert.Equal(0, task.finishes);
    Frames(3);
    // After three frames the hook has run exactly once, on this thread, and the progress object is
    // gone.
    Assert.Equal(1, task.finishes);
    Assert.Equal(Environment.CurrentManagedThreadId, task.thread);
    Assert.Null(GameObject.Find("_asyncProgressObject"));
  }
}

public class HelperTweenTests : EngineTest {
  // Each form moves one value from 0 to 1 over one second; read gives where it stands.
  [Theory]
  [InlineData("Move")]
  [InlineData("Zoom")]
  [InlineData("Rotate")]
  [InlineData("FadeImage")]
  [InlineData("ColorSprite")]
  [InlineData("ExtFadeParticles")]
  [InlineData("ExtMoveTo")]
  [InlineData("ActionsFadeTo")]
  [InlineData("ActionsZoomTo")]
  public void TweenGoesHalfwayThenReachesTarget (string form) {
    var go = new GameObject("Tweened");
    Transform t = go.transform;
    var runner = go.AddComponent<HelperRunner>();
    int done = 0;
    // Counts the callbacks; the ok argument is ignored, so only the number of calls is checked.
    Action<bool> isDone = ok => done++;
    // read maps each form onto 0 at the start and 1 at the target, e.g. Zoom goes from scale 1 to
    // 3, so scale 2 reads (2 - 1) / 2 = 0.5.
    Func<float> read;
    // Set false for the forms that take no callback; for them done must stay 0.
    bool callsBack = true;
    switch (form) {
    case "Move": TransformService.Move(t, new Vector3(2, 0, 0), 1, isDone); read = () => t.localPosition.x / 2; break;
    case "Zoom": TransformService.Zoom(t, new Vector3(3, 3, 3), 1, isDone); read = () => (t.localScale.x - 1) / 2; break;
    // This Rotate takes a Quaternion, a duration and a callback, which no Transform overload does,
    // so it is an extension method.
    case "Rotate": t.Rotate(Quaternion.Euler(0, 90, 0), 1, isDone); read = () => t.localEulerAngles.y / 90; break;
    case "FadeImage": { var image = go.AddComponent<Image>(); TransformService.Fade(image, 0, 1, isDone); read = () => 1 - image.color.a; break; }
    case "ColorSprite": { var sr = go.AddComponent<SpriteRenderer>(); TransformService.ChangeColor(sr, new Color(0, 1, 1, 1), 1, isDone); read = () => 1 - sr.color.r; break; }
    case "ExtFadeParticles": { var ps = go.AddComponent<ParticleSystem>(); ps.Fade(0, 1, isDone); read = () => 1 - ps.startColor.a; break; }
    case "ExtMoveTo": runner.StartCoroutine(go.MoveTo(new Vector3(0, 4, 0), 1)); read = () => t.localPosition.y / 4; callsBack = false; break;
    // The image starts at alpha 0 and read divides the alpha by 1.5, so an alpha of 0.75 reads
    // 0.5.
    case "ActionsFadeTo": { var image = go.AddComponent<Image>(); image.color = new Color(1, 1, 1, 0); Actions.FadeTo(runner, image, 1.5f, 1); read = () => image.color.a / 1.5f; callsBack = false; break; }
    // ZoomTo shrinks from scale 1 to 0, so read is 1 minus the x scale.
    default: Actions.ZoomTo(runner, go, Vector3.zero, 1); read = () => 1 - t.localScale.x; callsBack = false; break;
    }
    // 0.5 s is 30 frames: the value must be 0.4 to 0.6 of the way, with no callback yet.
    Seconds(0.5f);
    Assert.InRange(read(), 0.4f, 0.6f);
    Assert.Equal(0, done);
    // 0.6 s more is 36 frames, 66 in all, past the 60-frame second, so each form must sit on its
    // target to 3 decimals and the callback forms must have called back once.
    Seconds(0.6f);
    // For FadeTo the test expects the alpha itself to end at 1; multiplying by 1.5 undoes read's
    // division.
    if (form == "ActionsFadeTo") Assert.Equal(1f, read() * 1.5f, 3);
    else Assert.Equal(1f, read(), 3);
    Assert.Equal(callsBack ? 1 : 0, done);
    // Once the tween is over, the object must carry no TransformService component.
    Assert.Null(go.GetComponent<TransformService>());
  }

  [Fact]
  public void ShakeStaysWithinMagnitudeOfItsPlaceFadesOutThenReturnsHome () {
    var go = new GameObject("Shaken");
    Vector3 home = new Vector3(3, 4, 0);
    go.transform.localPosition = home;
    int done = 0;
    // The test takes 2 as the shake's length in seconds and 0.5 as its largest offset: it samples
    // 120 frames (2 s), expects the callback by 2.1 s and every x and y offset within 0.5.
    TransformService.Shake(go.transform, 2, 0.5f, 10, ok => done++);
    var seen = new List<Vector3>();
    // seen holds the offset from home after each frame, so entries 108 to 119 are the last 12 of
    // 120 frames.
    for (int i = 0; i < 120; i++) { Frames(1); seen.Add(go.transform.localPosition - home); }
    Assert.Contains(seen, p => p != Vector3.zero);
    Assert.All(seen, p => { Assert.InRange(Math.Abs(p.x), 0, 0.5f); Assert.InRange(Math.Abs(p.y), 0, 0.5f); });
    // Over the last tenth of its time the shake has all but died away.
    Assert.All(seen.GetRange(108, 12), p => { Assert.InRange(Math.Abs(p.x), 0, 0.1f); Assert.InRange(Math.Abs(p.y), 0, 0.1f); });
    Seconds(0.1f);
    Assert.Equal(1, done);
    // After 2.1 s more the object must be exactly at home, not merely close to it.
    Seconds(2.1f);
    Assert.Equal(home, go.transform.localPosition);
    Assert.Null(go.GetComponent<TransformService>());
  }

  [Fact]
  public void DelayCallsBackAfterItsDuration () {
    var runner = new GameObject("Delayed").AddComponent<HelperRunner>();
    int done = 0;
    TransformService.Delay(runner, 1, ok => done++);
    // 0.9 s is 54 frames, short of the 60-frame second, and 0.2 s adds 12 more, so the callback
    // must come between frames 55 and 66.
    Seconds(0.9f);
    Assert.Equal(0, done);
    Seconds(0.2f);
    Assert.Equal(1, done);
  }
}

public class HelperPoolTests : EngineTest {
  [Fact]
  public void ObjectPoolReusesInactiveCopiesAndGrowsWhenAllAreInUse () {
    var pool = new GameObject("Pool").AddComponent<ObjectPool>();
    var prefab = new GameObject("Gem");
    var other = new GameObject("Coin");
    var parent = new GameObject("Parent").transform;
    var list = new List<GameObject>();
    // PreloadObjects appends two inactive copies, named like the prefab and parented under parent,
    // to list; that list is the pool that Object then searches.
    ObjectPool.PreloadObjects(2, prefab, parent, list);
    Assert.All(list, g => { Assert.Equal("Gem", g.name); Assert.False(g.activeSelf); Assert.Same(parent, g.transform.parent); });
    // Object hands back the first inactive entry; activating it makes the next call return the
    // next one.
    Assert.Same(list[0], pool.Object(prefab, parent, list));
    list[0].SetActive(true);
    Assert.Same(list[1], pool.Object(prefab, parent, list));
    list[1].SetActive(true);
    // With both copies in use, Object grows the list with a third copy and returns it.
    GameObject grown = pool.Object(prefab, parent, list);
    Assert.Equal(3, list.Count);
    Assert.Same(list[2], grown);
    // Asked for Coin, Object does not hand back the Gem copy list[2], while RandomObject asked for
    // Coin does.
    Assert.NotSame(list[2], pool.Object(other, parent, list));
    Assert.Same(list[2], pool.RandomObject(other, parent, list));
  }

  [Fact]
  public void ParticleEffectDeactivatesWhenItsSystemStops () {
    var go = new GameObject("Effect");
    go.AddComponent<ParticleSystem>();
    go.AddComponent<ParticleEffect>();
    // The test expects the object to be still active at 0.5 s and deactivated by 1.1 s, once its
    // system has stopped.
    Seconds(0.5f);
    Assert.True(go.activeSelf);
    Seconds(0.6f);
    Assert.False(go.activeSelf);
  }

  [Fact]
  public void RubyParticlesPlayAtThePlaceAndReturnToThePool () {
    new GameObject("Pool").AddComponent<ObjectPool>();
    var prefab = new GameObject("Ruby");
    prefab.SetActive(false);
    prefab.AddComponent<RubyParticle>().particle = prefab.AddComponent<ParticleSystem>();
    var manager = new GameObject("Rubies").AddComponent<RubyParticleManager>();
    manager.prefab = prefab;
    // One frame lets the manager fill itself: two copies of the prefab become its children.
    Frames(1);
    Assert.Equal(2, manager.transform.childCount);
    // ShowParticle activates the first child, puts it at the given world position and plays its
    // system.
    manager.ShowParticle(new Vector3(1, 2, 3));
    GameObject shown = manager.transform.GetChild(0).gameObject;
    Assert.True(shown.activeSelf);
    Assert.Equal(new Vector3(1, 2, 3), shown.transform.position);
    Assert.True(shown.GetComponent<ParticleSystem>().isPlaying);
    // After 1.1 s the copy must be inactive again, and the next ShowParticle reuses it rather than
    // adding a third child.
    Seconds(1.1f);
    Assert.False(shown.activeSelf);
    manager.ShowParticle(Vector3.zero);
    Assert.True(shown.activeSelf);
    Assert.Equal(2, manager.transform.childCount);
  }

  [Fact]
  public void CelebrationLaunchesInactiveSystemsInRangeUntilDisabled () {
    var go = new GameObject("Celebration");
    var celebration = go.AddComponent<CelebrationParticleSystem>();
    // With at most 0.5 s between launches, no system is active at 0.4 s, exactly one is by 0.6 s
    // and two are by 1.1 s.
    celebration.maxWaitForNextParticle = 0.5f;
    celebration.particleSystems = new ParticleSystem[3];
    for (int i = 0; i < 3; i++) {
      var child = new GameObject("Burst" + i);
      child.transform.SetParent(go.transform);
      celebration.particleSystems[i] = child.AddComponent<ParticleSystem>();
      child.SetActive(false);
    }
    Seconds(0.4f);
    Assert.DoesNotContain(celebration.particleSystems, p => p.gameObject.activeSelf);
    Seconds(0.2f);
    ParticleSystem first = Assert.Single(celebration.particleSystems, p => p.gameObject.activeSelf);
    Assert.True(first.isPlaying);
    Vector3 at = first.transform.localPosition;
    // A launched system's local position lies in x -1..1 and y 0..2.
    Assert.InRange(at.x, -1, 1);
    Assert.InRange(at.y, 0, 2);
    Seconds(0.5f);
    Assert.Equal(2, celebration.particleSystems.Count(p => p.gameObject.activeSelf));
    // After Disable the object stays active through 0.9 s and is inactive by 1.5 s.
    celebration.Disable();
    Seconds(0.9f);
    Assert.True(go.activeSelf);
    Seconds(0.6f);
    Assert.False(go.activeSelf);
  }
}

public class HelperMathTests : EngineTest {
  [Fact]
  public void CMathSignsAnglesAndGivesPercentages () {
    // GetAngle is signed: right to forward gives -90 and forward to right gives +90.
    // GetPercentage(4) and GetPercentage(30, 120) must both give 25.
    Assert.Equal(-90f, CMath.GetAngle(Vector3.right, Vector3.forward), 3);
    Assert.Equal(90f, CMath.GetAngle(Vector3.forward, Vector3.right), 3);
    Assert.Equal(25f, CMath.GetPercentage(4));
    Assert.Equal(25f, CMath.GetPercentage(30, 120));
  }

  [Fact]
  public void ColorsScaleChannelsFrom255 () {
    // Channels are divided by 255, so 51 gives 0.2 and 153 gives 0.6; Alpha keeps r, g and b and
    // replaces only alpha.
    Color c = Colors.RGB(255, 51, 0);
    Assert.Equal((1f, 0.2f, 0f, 1f), (c.r, c.g, c.b, c.a));
    Assert.Equal(0.6f, Colors.RGBA(0, 0, 0, 153).a, 4);
    Color faded = Colors.Alpha(c, 51);
    Assert.Equal((1f, 0.2f, 0f, 0.2f), (faded.r, faded.g, faded.b, faded.a));
  }

  [Fact]
  public void GameBehaviourFindsTaggedChildrenPicksUniqueNumbersAndFaces () {
    var parent = new GameObject("Parent");
    var child = new GameObject("Child") { tag = "Gem" };
    child.transform.SetParent(parent.transform);
    new GameObject("Plain").transform.SetParent(parent.transform);
    new GameObject("Grandchild") { tag = "Gem" }.transform.SetParent(child.transform);
    // Only the direct tagged child is returned: the tagged grandchild and the untagged sibling are
    // left out.
    Assert.Equal(new[] { child }, GameBehaviour.FindGameObjectsWithTagInChild(parent, "Gem"));

    var picked = new List<int>();
    // Three calls over range 3 must add 0, 1 and 2 once each, in any order; the overload with an
    // extra 0 must add the even numbers 0, 2 and 4.
    for (int i = 0; i < 3; i++) GameBehaviour.UniqueRandomNumber(3, picked);
    Assert.Equal(new[] { 0, 1, 2 }, picked.OrderBy(n => n));
    var doubled = new List<int>();
    for (int i = 0; i < 3; i++) GameBehaviour.UniqueRandomNumber(3, 0, doubled);
    Assert.Equal(new[] { 0, 2, 4 }, doubled.OrderBy(n => n));

    // LookAt from the origin toward +x must turn the up axis onto +x.
    Vector3 up = GameBehaviour.LookAt(Vector3.zero, new Vector3(5, 0, 0)) * Vector3.up;
    Assert.Equal(1f, up.x, 4);

    var material = new Material((Shader)null);
    // The material's render queue must become 3000.
    GameBehaviour.SetAlphaRendererMode(material);
    Assert.Equal(3000, material.renderQueue);
  }

  /// <summary>
  /// Builds a renderer whose 100x100 sprite has its pivot at the centre, placed at (x, y, 0) and
  /// scaled in x and y.
  /// </summary>
  static SpriteRenderer Sprite (float x, float y, float scale) {
    var sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();
    sr.sprite = UnityEngine.Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
    sr.transform.position = new Vector3(x, y, 0);
    sr.transform.localScale = new Vector3(scale, scale, 1);
    return sr;
  }

  // A unit sprite at the origin against a second one placed and sized as given.
  [Theory]
  [InlineData(0.1f, 0, 0.5f, true, true, true, true, true)]
  [InlineData(0.4f, 0.4f, 1, true, true, false, true, true)]
  [InlineData(0.8f, 0.8f, 1, true, false, false, false, true)]
  [InlineData(1.5f, 0, 1, false, false, false, false, false)]
  public void SpriteColliderTellsOverlaps (float x, float y, float scale, bool intersects, bool contains, bool inside, bool circles, bool boxes) {
    // For example, at x 0.1 and scale 0.5 the second sprite lies within the first, so every check
    // holds; at (0.8, 0.8) only the boxes still overlap; at 1.5 apart nothing touches.
    SpriteRenderer a = Sprite(0, 0, 1), b = Sprite(x, y, scale);
    Assert.Equal(intersects, SpriteCollider.IsCollided(a, b));
    Assert.Equal(contains, SpriteCollider.IsContains(a, b));
    Assert.Equal(inside, SpriteCollider.IsCircleOverlappedFully(a, b));
    Assert.Equal(circles, SpriteCollider.IsCircleInCollision(a, b));
    Assert.Equal(boxes, SpriteCollider.IsBoxInCollision(a, b));
  }
}

public class HelperComponentTests : EngineTest {
  static Camera MainCamera (Vector3 position) {
    var go = new GameObject("Main Camera") { tag = "MainCamera" };
    go.transform.position = position;
    return go.AddComponent<Camera>();
  }

  /// <summary>
  /// The first call presses at from for one frame and the second releases at to on the next.
  /// </summary>
  static void Drag (Vector3 from, Vector3 to) {
    EngineHost.SetMouse(from, true, false); Frames(1);
    EngineHost.SetMouse(to, false, true); Frames(1);
  }

  [Theory]
  [InlineData(300, 20, "right")]
  [InlineData(-300, -20, "left")]
  [InlineData(20, 300, "up")]
  [InlineData(0, -300, "down")]
  [InlineData(10, 10, null)]
  public void SwipeGestureNamesTheDirection (float dx, float dy, string expected) {
    new GameObject("Swipe").AddComponent<SwipeGesture>();
    string got = null;
    SwipeGesture.Swipe handler = (direction, rotation, playerRotation) => got = direction;
    SwipeGesture.OnSwipe += handler;
    try {
      Frames(1);
      // Drags from (500, 900) by dx and dy: the larger axis names the direction, so (300, 20) is
      // right and (20, 300) is up, while 10 in each axis names none.
      Drag(new Vector3(500, 900, 0), new Vector3(500 + dx, 900 + dy, 0));
    } finally { SwipeGesture.OnSwipe -= handler; }
    Assert.Equal(expected, got);
  }

  [Theory]
  [InlineData(540, 960, 1)]
  [InlineData(1000, 1800, 0)]
  public void ButtonSpriteClicksWhenPressedAndReleasedOnIt (float x, float y, int clicks) {
    // Under a camera at z -10, the test takes (540, 960) to land on the sprite and (1000, 1800) to
    // miss it.
    MainCamera(new Vector3(0, 0, -10));
    var go = new GameObject("SpriteButton");
    var button = go.AddComponent<ButtonSprite>();
    button.boxCollider = go.AddComponent<BoxCollider>();
    button.targetGraphic = go.AddComponent<SpriteRenderer>();
    button.normalColor = Color.white;
    button.hoverColor = new Color(0, 0, 0, 1);
    int clicked = 0;
    // A listener as the scene file wires it to onClick.
    var listeners = (List<UnityAction>)typeof(UnityEvent).GetField("listeners", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button.onClick);
    listeners.Add(() => clicked++);
    Frames(1);
    EngineHost.SetMouse(new Vector3(x, y, 0), true, false);
    Frames(3);
    // While pressed on the sprite, the graphic must take hoverColor, whose red is 0; off the
    // sprite it stays white.
    Assert.Equal(clicks == 1, button.targetGraphic.color.r < 0.9f);
    EngineHost.SetMouse(new Vector3(x, y, 0), false, true);
    Frames(1);
    Assert.Equal(clicks, clicked);
  }

  [Fact]
  public void BillboardAndRotationsTurnTheirObjects () {
    MainCamera(new Vector3(0, 0, -10));
    var board = new GameObject("Board").AddComponent<Billboard>();
    board.transform.position = new Vector3(0, 0, 5);
    var spinner = new GameObject("Spinner").AddComponent<SimpleRotation>();
    spinner.rotationSpeed = 30;
    var loading = new GameObject("Loading").AddComponent<Loading>();
    // After 0.5 s the board's forward and up must point along -z and -y, the spinner must have
    // turned 15 degrees about y at 30 a second, and Loading 50 degrees about z.
    Seconds(0.5f);
    Assert.Equal(-1f, board.transform.forward.z, 3);
    Assert.Equal(-1f, board.transform.up.y, 3);
    Assert.Equal(15f, spinner.transform.localEulerAngles.y, 1);
    Assert.Equal(50f, loading.transform.localEulerAngles.z, 1);
  }

  [Fact]
  public void SpriteRendererQueueKeepsTheMaterialsQueueAndFpsHandlerSetsTheRateOnce () {
    var sr = new GameObject("Sprite").AddComponent<SpriteRenderer>();
    sr.sharedMaterial = new Material((Shader)null);
    var queue = sr.gameObject.AddComponent<SpriteRendererQueue>();
    queue.renderQueue = 3100;
    // The renderQueue set on the component reaches the renderer's material after one frame, and a
    // later change does too.
    Frames(1);
    Assert.Equal(3100, sr.material.renderQueue);
    queue.renderQueue = 3200;
    Frames(1);
    Assert.Equal(3200, sr.material.renderQueue);

    var holder = new GameObject("Fps");
    holder.SetActive(false);
    var fps = holder.AddComponent<FPSHandler>();
    fps.fps = 45;
    // Activating the object sets targetFrameRate to 45, and a later change of fps must not change
    // it.
    holder.SetActive(true);
    Assert.Equal(45, Application.targetFrameRate);
    fps.fps = 30;
    Frames(1);
    Assert.Equal(45, Application.targetFrameRate);
  }

  [Fact]
  public void ColorBankPutsOneCombinationOnThePlatformsAndTheBestScore () {
    Scene.Start();
    Frames(1);
    // After Scene.Start and one frame there must be exactly one ColorBank, and its combination for
    // the platforms' touched material sets the best-score background colour.
    Combination picked = Assert.Single(EngineHost.FindAll<ColorBank>()).combinations.Single(c => c.touchedMaterial == PlatformManager.Instance.touchedMaterial);
    Assert.Equal(picked.bestScoreBgColor, ScoreManager.Instance.UIBestScoreBG.color);
  }

  // The rig follows the target's height and depth; the camera settles where the screen asks.
  [Theory]
  [InlineData(true, false, 4.25f, 9.5f, 11f)]
  [InlineData(false, false, 4.25f, 3.69f, 8.5f)]
  [InlineData(false, true, 0f, 1.9f, 8.5f)]
  public void CameraServiceFollowsTheTarget (bool playing, bool wheel, float camX, float camY, float size) {
    var rig = new GameObject("Rig");
    Camera cam = MainCamera(Vector3.zero);
    cam.transform.SetParent(rig.transform);
    // Starts the camera at local (4.25, 3.69, -10) with size 8.5 under the rig; the target stands
    // at (3, 6, 9).
    cam.transform.localPosition = new Vector3(4.252517f, 3.69f, -10);
    cam.orthographicSize = 8.5f;
    var service = rig.AddComponent<CameraService>();
    service.incentiveWheelTransform = new GameObject("Wheel").transform;
    service.incentiveWheelTransform.gameObject.SetActive(wheel);
    service.target = new GameObject("Target").transform;
    service.target.position = new Vector3(3, 6, 9);
    // isInGamePlay is static, so the finally clears it and later tests start outside play.
    GlobalData.isInGamePlay = playing;
    try { Seconds(4); } finally { GlobalData.isInGamePlay = false; }
    Vector3 at = rig.transform.position, local = cam.transform.localPosition;
    // After 4 s the rig must stand at (0, 6, 9); the camera's local x, y and size depend on the
    // case: in play (4.25, 9.5, 11), idle (4.25, 3.69, 8.5), wheel shown (0, 1.9, 8.5). Rounding
    // to two places allows for easing that has not fully settled.
    Assert.Equal((0f, 6f, 9f, camX, camY, size), (Round(at.x), Round(at.y), Round(at.z), Round(local.x), Round(local.y), Round(cam.orthographicSize)));
  }

  static float Round (float v) { return (float)Math.Round(v, 2); }

  [Fact]
  public void CameraServiceShakeTriggersTheCameraAnimation () {
    Camera cam = MainCamera(Vector3.zero);
    var service = new GameObject("Rig").AddComponent<CameraService>();
    service.shakeAnimator = cam.gameObject.AddComponent<Animator>();
    // DoShake's trigger is seen as the line printed to Console.Out, so output is captured and the
    // console restored even if the call throws.
    var output = new StringWriter();
    TextWriter console = Console.Out;
    Console.SetOut(output);
    try { service.DoShake(); } finally { Console.SetOut(console); }
    Assert.Equal("[animation] Main Camera isTrigger", output.ToString().Trim());
  }

  [Fact]
  public void GiftNotificationShowsEachGiftThreeSecondsAfterTheLast () {
    var notification = new GameObject("Gifts").AddComponent<GiftNotification>();
    var prefab = new GameObject("GiftPopup");
    var popup = prefab.AddComponent<GiftPopup>();
    popup.userName = new GameObject("Name").AddComponent<Text>();
    popup.userName.transform.SetParent(prefab.transform);
    popup.giftStar = new GameObject("Star").AddComponent<Text>();
    popup.giftStar.transform.SetParent(prefab.transform);
    popup.userPic = prefab.AddComponent<Image>();
    // The prefab stays inactive, with the name and star texts as its children; each ShowGiftNotif
    // adds a copy of it under the notification object.
    prefab.SetActive(false);
    notification.GiftPopup = prefab;
    int received = 0;
    FBActionHandler.FBEventHandler handler = e => { if (e == FB_EVENTS.GIFT_RECEIVE_SUCCESS) received++; };
    FBActionHandler.fbEventHandler += handler;
    try {
      // Both gifts are shown together, in call order, but success events come about 3 s apart:
      // none by 2.9 s, one by 5.8 s and two by 6.2 s. At 3.1 s Bob's popup is still inactive.
      notification.ShowGiftNotif("Ann", null, 25);
      notification.ShowGiftNotif("Bob", null, 5);
      Transform gifts = notification.transform;
      GiftPopup[] shown = Enumerable.Range(0, gifts.childCount).Select(i => gifts.GetChild(i).GetComponent<GiftPopup>()).ToArray();
      Assert.Equal(new[] { "Ann 25", "Bob 5" }, shown.Select(p => p.userName.text + " " + p.giftStar.text));
      Seconds(2.9f);
      Assert.Equal(0, received);
      Seconds(0.2f);
      Assert.Equal(new[] { true, false }, shown.Select(p => p.gameObject.activeSelf));
      Seconds(2.7f);
      Assert.Equal(1, received);
      Seconds(0.4f);
      // Both popups must end active, and the static handler is removed in the finally.
      Assert.Equal(2, received);
      Assert.All(shown, p => Assert.True(p.gameObject.activeSelf));
    } finally { FBActionHandler.fbEventHandler -= handler; }
  }
}

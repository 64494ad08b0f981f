/*
 * Builds the game's scene entirely in code, creating every object, adding its components and
 * wiring the references between them. Start registers Build as the scene loader and loads index 0.
 * Build first makes a hidden Prefabs holder for templates, then builds the long-lived services,
 * the world and the canvas, in that order. The order matters because the canvas panels read the
 * wheel that the world builds, and because the static canvas is set before any panel uses it.
 * Public fields are assigned directly, while private serialized ones go through Set, which finds
 * the field by name with reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using com.ralvetro.services.AdManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The game's one scene, built in code as the editor would have saved it. Every level index loads it.
public static class Scene {
  /// <summary>
  /// These layers become single-bit masks for the player: 1 &lt;&lt; 8 = 256 for platforms and 1
  /// &lt;&lt; 9 = 512 for empty cells. The show command prints each collider's layer number.
  /// </summary>
  public const int PlatformLayer = 8, EmptyLayer = 9, RubyLayer = 11, HazardLayer = 12, WheelPartLayer = 13;
  /// <summary>
  /// The names come in the enum's declared order. Their count sizes the language buttons, and each
  /// name becomes a button's object name and label text.
  /// </summary>
  public static readonly string[] Languages = Enum.GetNames(typeof(Localize.Languages));

  /// <summary>
  /// The holder is created inactive, so every template parented under it stays inactive in the
  /// hierarchy while the managers keep references to it.
  /// </summary>
  static Transform prefabs;
  static Transform canvas;
  /// <summary>
  /// BuildWorld sets this and BuildWheelPanel reads it, so BuildWheelPanel has to run afterwards.
  /// </summary>
  static IncentiveWheel wheel;

  // Registers the scene with the engine, loads it and runs its first frame, as the program starts.
  public static void Start () {
    EngineHost.RegisterSceneLoader(Build);
    EngineHost.LoadScene(0);
    EngineHost.RunFrame();
  }

  /// <summary>
  /// The level index is not read. Each call creates a new Prefabs holder and overwrites the static
  /// fields, so they always point at the latest build.
  /// </summary>
  public static void Build (int level) {
    prefabs = Go("Prefabs", null, false).transform;
    BuildServices();
    BuildWorld();
    BuildCanvas();
  }

  // ---- objects that outlive the scene (their own Awake removes the duplicates) ----
  static void BuildServices () {
    GameObject services = Go("GameServices");
    Add<GameServices>(services);
    Add<IStoreEvents>(services);
    Add<SocialService>(services);
    Add<AdScheme>(Go("AdScheme", services.transform));

    HouseAd houseAd = Add<HouseAd>(Go("HouseAd", services.transform));
    // Set needs the exact field name; a wrong name throws MissingFieldException while the scene is
    // being built.
    Set(houseAd, "buildId", "com.example.game");
    // The value is boxed as a float, so the field has to be a float, because FieldInfo.SetValue
    // does not convert between numeric types.
    Set(houseAd, "delay", 5f);

    GameObject ads = Go("AdManager", services.transform);
    AdManager adManager = Add<AdManager>(ads);
    AdNetworks networks = Add<AdNetworks>(ads);
    AdPriorities priorities = Add<AdPriorities>(ads);
    AdMobAd adMob = Add<AdMobAd>(Go("AdMobAd", ads.transform));
    Set(adMob, "networkName", AdNetworkName.AdMob);
    Set(adMob, "bannerAdId", AdId("admob-banner"));
    Set(adMob, "interstitialAdId", AdId("admob-interstitial"));
    Set(adMob, "rewardAdId", AdId("admob-reward-video"));
    AppLovinAd appLovin = Add<AppLovinAd>(Go("AppLovinAd", ads.transform));
    Set(appLovin, "id", AdId("applovin-sdk-key"));
    Set(networks, "adNetworks", new List<AdNetwork> { adMob, appLovin });
    // This single array instance is stored in the interstitial and reward video slots of both
    // platforms, so a change to it shows in all four.
    var both = new[] { AdNetworkName.AdMob, AdNetworkName.Applovin };
    foreach (string platform in new[] { "android", "ios" }) {
      var priority = new AdPriority();
      Set(priority, "banner", new[] { AdNetworkName.AdMob });
      Set(priority, "interstitial", both);
      Set(priority, "rewardVideo", both);
      // The loop string names the field to fill, so "android" and "ios" must match field names on
      // AdPriorities.
      Set(priorities, platform, priority);
    }
    Set(adManager, "adNetworks", networks);
    Set(adManager, "adPriorities", priorities);

    // Facebook: the friends' score row and its list, on a canvas of their own.
    GameObject fb = Go("FBActionHandler");
    FBActionHandler handler = Add<FBActionHandler>(fb);
    Add<FBEventReceiver>(fb);
    // Inactive holder for the friend row template that FriendRow builds.
    Transform fbPrefabs = Go("Prefabs", fb.transform, false).transform;
    // The canvas sits on a UI child of the handler's object, not on the handler itself.
    handler.canvas = Add<Canvas>(Ui("FBCanvas", fb.transform).gameObject);
    handler.fbParentFriendList = Ui("FBParentFriendList", handler.canvas.transform).gameObject;
    // The friend list starts hidden, and the scroll view under it is hidden along with it.
    handler.friendList = Ui("FriendList", handler.fbParentFriendList.transform, false).gameObject;
    handler.FBScrollViewList = Ui("FBScrollViewList", handler.friendList.transform).gameObject;
    handler.FBScrollRow = FriendRow(fbPrefabs);
    Transform fight = Ui("FightPopup", handler.canvas.transform, false);
    FightPopup popup = handler.fightPopup = Add<FightPopup>(fight.gameObject);
    popup.rank1Icon = Img("Rank1Icon", fight); popup.rank1Name = Label("Rank1Name", fight); popup.rank1Score = Label("Rank1Score", fight);
    popup.rank2Icon = Img("Rank2Icon", fight); popup.rank2Name = Label("Rank2Name", fight); popup.rank2Score = Label("Rank2Score", fight);

    GameObject gifts = Go("GiftNotification");
    Add<Canvas>(gifts);
    // The popup is created inactive under an inactive Prefabs child, and GiftNotification gets
    // this object as its GiftPopup template.
    Transform gift = Ui("GiftPopup", Go("Prefabs", gifts.transform, false).transform, false);
    GiftPopup giftPopup = Add<GiftPopup>(gift.gameObject);
    giftPopup.userName = Label("UserName", gift);
    giftPopup.userPic = Img("UserPic", gift);
    giftPopup.giftStar = Label("GiftStar", gift);
    Add<GiftNotification>(gifts).GiftPopup = gift.gameObject;

    Add<NativeActivity>(Go("NativeActivity"));
  }

  /// <summary>
  /// Builds the friend row template under the given holder and fills DataFB's labels, picture and
  /// four buttons. The gift and challenge buttons start shown; invite and logout start hidden.
  /// </summary>
  static GameObject FriendRow (Transform parent) {
    Transform row = Ui("FBScrollRow", parent);
    DataFB data = Add<DataFB>(row.gameObject);
    data.userName = Label("UserName", row);
    data.rank = Label("Rank", row);
    data.scoreText = Label("ScoreText", row);
    data.userPic = Img("UserPic", row);
    data.sendGiftButton = Ui("SendGiftButton", row).gameObject;
    data.challengeButton = Ui("ChallengeButton", row).gameObject;
    data.inviteButton = Ui("InviteButton", row, false).gameObject;
    data.logoutButton = Ui("LogoutButton", row, false).gameObject;
    return row.gameObject;
  }

  // ---- the world: camera, managers, player, platforms, fortune wheel ----
  static void BuildWorld () {
    GameObject rig = Go("CameraRig");
    CameraService cameraService = Add<CameraService>(rig);
    // The camera is placed relative to the rig, so moving CameraRig moves the view.
    GameObject cam = Go("Main Camera", rig.transform);
    cam.tag = "MainCamera";
    cam.transform.localPosition = new Vector3(4.252517f, 3.69f, -10f);
    cam.transform.localRotation = Quaternion.Euler(30f, -30f, 0f);
    Camera camera = Add<Camera>(cam);
    camera.orthographic = true;
    // For an orthographic camera this is half the visible height: 8.5 world units above and below
    // the centre.
    camera.orthographicSize = 8.5f;
    cameraService.shakeAnimator = Add<Animator>(cam);

    Add<EventSystem>(Go("EventSystem"));
    Add<ObjectPool>(Go("ObjectPool"));
    Add<Localize>(Go("Localize"));
    Add<CurrencyManager>(Go("CurrencyManager"));
    Add<MoreGamesService>(Go("MoreGamesService"));

    SoundManager sound = Add<SoundManager>(Go("SoundManager"));
    // Every public AudioSource field of SoundManager gets its own child object, named after the
    // field, holding a new AudioSource. A newly added field of that type is therefore wired
    // without changing this code.
    foreach (FieldInfo f in typeof(SoundManager).GetFields())
      if (f.FieldType == typeof(AudioSource)) f.SetValue(sound, Add<AudioSource>(Go(f.Name, sound.transform)));
    sound.soundOnSprite = MakeSprite("soundOn");
    sound.soundOffSprite = MakeSprite("soundOff");

    // The ruby particle is a template under Prefabs, and the manager keeps it as its prefab.
    GameObject ruby = Go("RubyParticle", prefabs);
    Add<RubyParticle>(ruby).particle = Add<ParticleSystem>(ruby);
    Add<RubyParticleManager>(Go("RubyParticleManager")).prefab = ruby;

    BuildPlatforms();
    BuildPlayer();
    wheel = BuildWheel();
    // The camera service gets the FortuneWheel root, which is the hook's parent, not the hook
    // itself.
    cameraService.incentiveWheelTransform = wheel.transform.parent;
  }

  // Row 0 and the prefabs PlatformManager lays the rows ahead from.
  static void BuildPlatforms () {
    PlatformManager manager = Add<PlatformManager>(Go("PlatformManager"));
    // This is the only platform built active in the world, at the root. Go leaves it at the
    // origin, so its unit box spans y -0.25 to 0.25, and the player's box, centred at 0.75, rests
    // on its top at 0.25.
    manager.initialPlatform = PlatformPiece("InitialPlatform", null, new Vector3(3.6f, 0.5f, 1.5f));
    manager.platformPrefab = PlatformPiece("Platform", prefabs, Vector3.one);
    manager.emptyPrefab = Piece("Empty", EmptyLayer, Vector3.one, prefabs);
    manager.rubyPrefab = Piece("Ruby", RubyLayer, new Vector3(0.5f, 0.5f, 0.5f), prefabs);
    manager.hazardPrefab = Piece("Hazard", HazardLayer, new Vector3(0.5f, 0.5f, 0.5f), prefabs);
    // The boost cell uses layer 0 and a trigger collider, so it reports overlaps instead of
    // blocking.
    manager.boostPrefab = Piece("Boost", 0, Vector3.one, prefabs);
    manager.boostPrefab.GetComponent<BoxCollider>().isTrigger = true;
    Add<BoostPlayer>(manager.boostPrefab);
    // The falling obstacle sits on the hazard layer with a rigidbody, and its renderer lives on a
    // child Mesh object.
    GameObject obstacle = Piece("FallingObstacle", HazardLayer, Vector3.one, prefabs);
    FallingObstacle falling = Add<FallingObstacle>(obstacle);
    falling.rb = Add<Rigidbody>(obstacle);
    falling.mesh = Go("Mesh", obstacle.transform);
    Add<Renderer>(falling.mesh);
    manager.obstaclePrefab = obstacle;
    var bank = Add<ColorBank>(Go("ColorBank"));
    bank.combinations = new Combination[3];
    // Builds three colour combinations with materials touched1 to touched3 and background colours
    // whose red part steps through 0, 0.2 and 0.4.
    for (int i = 0; i < 3; i++) {
      var m = new Material((Shader)null) { name = "touched" + (i + 1) };
      bank.combinations[i] = new Combination { touchedMaterial = m, bestScoreBgColor = new Color(0.2f * i, 0.5f, 0.8f, 1f) };
    }
  }

  /// <summary>
  /// A platform piece also gets a Renderer with a fresh material named platform, plus a Platform
  /// component. Each call makes its own material.
  /// </summary>
  static GameObject PlatformPiece (string name, Transform parent, Vector3 scale) {
    GameObject go = Piece(name, PlatformLayer, scale, parent);
    Add<Renderer>(go).sharedMaterial = new Material((Shader)null) { name = "platform" };
    Add<Platform>(go);
    return go;
  }

  // A unit box collider on a layer, scaled.
  static GameObject Piece (string name, int layer, Vector3 scale, Transform parent) {
    // A null parent leaves the object at the scene root. The scale is local to the parent.
    GameObject go = Go(name, parent);
    go.layer = layer;
    go.transform.localScale = scale;
    Add<BoxCollider>(go);
    return go;
  }

  static void BuildPlayer () {
    GameObject go = Go("Player");
    Player player = Add<Player>(go);
    player.rb = Add<Rigidbody>(go);
    BoxCollider box = Add<BoxCollider>(go);
    box.isTrigger = true;
    go.transform.position = new Vector3(0f, 0.75f, 0f);
    player.playerMeshParent = Go("PlayerMeshParent", go.transform);
    player.destroyEffect = Add<ParticleSystem>(Go("DestroyEffect", go.transform));
    player.platformCollisionLayerMask = 1 << PlatformLayer;
    player.emptyLayerMask = 1 << EmptyLayer;
  }

  static IncentiveWheel BuildWheel () {
    // The wheel root is created inactive, 20 units below the origin.
    GameObject root = Go("FortuneWheel", null, false);
    root.transform.position = new Vector3(0f, -20f, 0f);
    GameObject disc = Go("WheelDisc", root.transform);
    Rigidbody2D rb = Add<Rigidbody2D>(disc);
    // An angular drag of 1 slows the disc's spin over time.
    rb.angularDrag = 1f;
    int[] values = { 50, 100, 150, 200, 250, 300, 400, 500 };
    for (int i = 0; i < values.Length; i++) {
      GameObject part = Go("Part" + (i + 1), disc.transform);
      part.layer = WheelPartLayer;
      // The eight parts are spaced 2π/8 = 45 degrees apart on a circle of radius 3, with sin for x
      // and cos for y. Part1 sits at (0, 3) and Part3 at (3, 0), so the parts run clockwise from
      // the top.
      float angle = i * Mathf.PI * 2f / values.Length;
      part.transform.localPosition = new Vector3(3f * Mathf.Sin(angle), 3f * Mathf.Cos(angle), 0f);
      Add<BoxCollider2D>(part).size = new Vector2(1.4f, 1.4f);
      IncentiveWheelPart p = Add<IncentiveWheelPart>(part);
      p.value = values[i];
      // Even indices are white and odd ones a yellow, so neighbouring parts alternate, and the
      // sprite is tinted with the same colour.
      p.color = i % 2 == 0 ? Color.white : new Color(1f, 0.92f, 0.016f, 1f);
      p.sprite = Add<SpriteRenderer>(part);
      p.sprite.color = p.color;
    }
    GameObject hook = Go("IncentiveWheel", root.transform);
    // The hook sits at (0, 3) relative to the root, where Part1 lies while the disc is unrotated.
    // Its 1 by 1 trigger box overlaps the 1.4 by 1.4 part there.
    hook.transform.localPosition = new Vector3(0f, 3f, 0f);
    BoxCollider2D hookBox = Add<BoxCollider2D>(hook);
    hookBox.isTrigger = true;
    hookBox.size = Vector2.one;
    IncentiveWheel wheel = Add<IncentiveWheel>(hook);
    wheel.rb = rb;
    wheel.ps = Add<ParticleSystem>(Go("ResultParticle", root.transform));
    wheel.starParticle = Add<ParticleSystem>(Go("StarParticle", root.transform));
    wheel.selectedColor = new Color(1f, 0f, 0f, 1f);
    return wheel;
  }

  // ---- the canvas: menu, panels, popups ----
  static void BuildCanvas () {
    GameObject root = Go("Canvas");
    // canvas is set before any Ui call below uses it as a parent, and the panel builders read it
    // too.
    canvas = root.transform;
    Canvas c = Add<Canvas>(root);
    Add<GraphicRaycaster>(root);
    ContextMenu menu = Add<ContextMenu>(Ui("ContextMenu", canvas).gameObject);
    menu.canvas = c;
    menu.menuPanel = Img("MenuPanel", canvas);
    // The score, purchase and incentive managers sit at the scene root, outside the canvas; only
    // their UI references point into it.
    ScoreManager score = Add<ScoreManager>(Go("ScoreManager"));
    PurchaseManager purchase = Add<PurchaseManager>(Go("PurchaseManager"));
    IncentiveService incentive = Add<IncentiveService>(Go("IncentiveService"));

    // home menu
    Transform home = Ui("HomeMenu", canvas);
    menu.homeMenuParent = home.gameObject;
    Transform top = Ui("TopItems", home);
    menu.topItems = top.gameObject;
    Transform balance = Ui("BalanceInfo", top);
    purchase.balanceInfoParent = balance.gameObject;
    Add<Animator>(balance.gameObject);
    menu.UIRubyBalance = Label("RubyBalance", balance, "0");
    score.UIBestScoreBG = Img("BestScoreBG", top);
    // Loc names the label after its key, so this text object is called best_score.
    Loc("best_score", score.UIBestScoreBG.transform);
    score.UIBestScore = Label("BestScore", score.UIBestScoreBG.transform, "0");
    score.UIBestScoreCelebration = Ui("BestScoreCelebration", top, false).gameObject;
    Transform over = Ui("GameOver", home);
    Loc("score", over);
    score.UIGameOverScore = Label("GameOverScore", over, "0");
    Loc("best", over);
    score.UIGameOverHighScore = Label("GameOverHighScore", over, "0");
    Loc("tap", Ui("Play", home));
    BuildCarousel(home, purchase);
    Transform gifts = Ui("Gifts", home);
    incentive.watchAdButton = Ui("WatchAdButton", gifts).gameObject;
    incentive.freeOfferButton = Ui("FreeOfferButton", gifts).gameObject;
    incentive.success = Ui("Success", gifts).gameObject;
    // Success and Success80 carry the same language key.
    Loc("these_stars_are", incentive.success.transform);
    incentive.success80 = Ui("Success80", gifts).gameObject;
    Loc("these_stars_are", incentive.success80.transform);
    incentive.starParticle = Add<ParticleSystem>(Go("GiftStars", gifts));
    menu.resumeVideoButton = Ui("ResumeVideoButton", home, false).gameObject;
    menu.resumeRubyButton = Ui("ResumeRubyButton", home, false).gameObject;
    Transform login = Ui("FBLoginButton", home);
    menu.fbLoginButton = login.gameObject;
    FacebookButton fbButton = Add<FacebookButton>(login.gameObject);
    fbButton.ruby25 = Label("Ruby25", login, "25").gameObject;
    // Ui already added a RectTransform, and GetComponent returns it here.
    fbButton.connect = Loc("connect", login).GetComponent<RectTransform>();
    Transform bottom = Ui("BottomItems", home);
    menu.bottomItems = bottom.gameObject;
    purchase.removeAd = Ui("RemoveAd", bottom).gameObject;

    // side bar
    Transform side = Ui("SideBar", canvas);
    menu.sideBar = side.gameObject;
    menu.sideBarButton = Ui("SideBarButton", side).gameObject;
    Transform items = Ui("SideBarItems", side, false);
    menu.sideBarItems = items.gameObject;
    menu.UISound = Img("Sound", items);
    Loc("settings", items);
    // The sidebar panel is a hidden child of the canvas, not of the side bar.
    menu.sidebarPanel = Img("SidebarPanel", canvas, false);

    // game play
    Transform play = Ui("GamePlay", canvas, false);
    menu.gamePlayParent = play.gameObject;
    score.UIGamePlayScore = Label("GamePlayScore", play, "0");
    Text rubyCount = Label("RubyCount", play, "0");
    // RubyCounter is added to the same label it is given to update.
    Add<RubyCounter>(rubyCount.gameObject).rubyText = rubyCount;
    menu.tutorialParent = Ui("Tutorial", play).gameObject;
    menu.tutorialText = Label("TutorialText", menu.tutorialParent.transform);
    Transform percentage = Ui("BestScorePercentage", play);
    score.UIBestScorePercentageParent = percentage.gameObject;
    score.UIBestScoreLoadingBar = Img("LoadingBar", percentage);
    score.UIPopUpPercentageParent = Ui("PercentagePopUp", play, false).gameObject;
    score.UIPopUpPercentageBG = Img("BG", score.UIPopUpPercentageParent.transform);
    score.UIPopUpPercentageText = Label("Text", score.UIPopUpPercentageParent.transform);
    score.UIPopUpNewRecordParent = Ui("NewRecordPopUp", play, false).gameObject;
    score.UIPopUpNewRecordBG = Img("BG", score.UIPopUpNewRecordParent.transform);
    score.UIPopUpNewRecordText = Label("Text", score.UIPopUpNewRecordParent.transform);

    // panel frame: title, back and reload
    menu.label = Ui("Label", canvas, false).gameObject;
    menu.UILabel = Label("UILabel", menu.label.transform);
    menu.back = Ui("Back", canvas, false).gameObject;
    menu.reload = Ui("Reload", canvas, false).gameObject;

    // Each panel builder returns an inactive panel that ContextMenu keeps. BuildWheelPanel also
    // needs the wheel from BuildWorld.
    menu.statPanel = BuildStatPanel();
    menu.fortuneWheelPanel = BuildWheelPanel();
    menu.moreGamesPanel = BuildMoreGamesPanel();
    menu.languagePanel = BuildLanguagePanel();
    BuildMoreMenu();
    BuildFeaturedAd();
    Add<Buttons>(Ui("Buttons", canvas).gameObject);
    BuildNotification();

    Navigation navigation = Add<Navigation>(Ui("Navigation", canvas).gameObject);
    // The loading canvas starts hidden, and the spinner sits on the panel inside it.
    navigation.canvasParent = Ui("LoadingCanvas", navigation.transform, false).gameObject;
    navigation.loadingPanel = Img("LoadingPanel", navigation.canvasParent.transform);
    Add<Loading>(Ui("Spinner", navigation.loadingPanel.transform).gameObject);
  }

  /// <summary>
  /// Builds the carousel: fourteen items, char1 to char14, under ScrollPanel. Each item has a
  /// locker showing a price of 100 and a mesh child with a renderer and a disabled trail.
  /// </summary>
  static void BuildCarousel (Transform parent, PurchaseManager purchase) {
    Transform holder = Ui("ItemHolder", parent);
    ScrollRectSnap snap = Add<ScrollRectSnap>(holder.gameObject);
    snap.itemHolderRectTransform = (RectTransform)holder;
    snap.scrollPanel = Ui("ScrollPanel", holder);
    var chars = new GameObject[14];
    for (int i = 0; i < chars.Length; i++) {
      Transform item = Ui("char" + (i + 1), snap.scrollPanel);
      item.localPosition = new Vector3(200f * i, 0f, 0f); // as ScrollRectSnap (ExecuteInEditMode) laid them out in the editor
      PlayerInfo info = Add<PlayerInfo>(item.gameObject);
      info.locker = Ui("Locker", item).gameObject;
      Label("Price", info.locker.transform, "100");
      info.meshObject = Go("GameObject", item);
      Add<Renderer>(info.meshObject);
      Add<TrailRenderer>(info.meshObject).enabled = false;
      // Items from index 7 on, char8 to char14, are characters; the first seven are not.
      info.isCharacter = i >= 7;
      // The colours alternate: red for even indices (char1, char3 and so on) and blue for odd
      // ones.
      info.destroyColor = i % 2 == 0 ? new Color(1f, 0f, 0f, 1f) : new Color(0f, 0f, 1f, 1f);
      chars[i] = item.gameObject;
    }
    // The same array instance goes to the snap and to the purchase manager, so both see the same
    // objects in the same order.
    snap.items = chars;
    purchase.itemPrefabs = chars;
    // GameManager is built at the scene root and handed this snap.
    Add<GameManager>(Go("GameManager")).scrollRectSnap = snap;
  }

  static GameObject BuildStatPanel () {
    Transform panel = Ui("StatPanel", canvas, false);
    // Stat lives on its own root object. Its text fields point into the panel, and each value
    // label follows its localized caption.
    Stat stat = Add<Stat>(Go("Stat"));
    Loc("game_played", panel);
    stat.UIGamePlayed = Label("GamePlayed", panel, "0");
    Loc("total_score", panel);
    stat.UITotalScore = Label("TotalScore", panel, "0");
    Loc("avg", panel);
    stat.UIAverageScore = Label("AverageScore", panel, "0");
    Loc("best", panel);
    stat.UIBestScore = Label("BestScore", panel, "0");
    Loc("time_spent", panel);
    stat.UITimeSpent = Label("TimeSpent", panel, "0");
    return panel.gameObject;
  }

  static GameObject BuildWheelPanel () {
    Transform panel = Ui("FortuneWheelPanel", canvas, false);
    IncentiveWheelPage page = Add<IncentiveWheelPage>(panel.gameObject);
    page.fortuneWheel = wheel.transform.parent.gameObject;
    wheel.UIBalance = Label("WheelBalance", panel, "0");
    wheel.notEnoughCurrencyEffect = Add<Animator>(wheel.UIBalance.gameObject);
    // The spin button, the insufficient message and the result object are each shared, with the
    // page and the wheel holding the same object.
    page.spinButton = wheel.spinButton = Ui("SpinButton", panel).gameObject;
    Loc("spin", wheel.spinButton.transform);
    page.videoForRuby = Ui("VideoForRuby", panel, false).gameObject;
    page.insufficientMessage = wheel.insufficientMessage = Ui("InsufficientMessage", panel).gameObject;
    Loc("no_sufficient_vc", wheel.insufficientMessage.transform);
    // The result panel starts hidden, and the result text and the spin again button sit inside it.
    wheel.UIResultPanel = Img("ResultPanel", panel, false);
    page.panel = wheel.UIResultPanel.gameObject;
    page.result = wheel.UIResult = Ui("Result", page.panel.transform).gameObject;
    Loc("you_won", page.result.transform);
    wheel.UIResultValue = Label("ResultValue", page.result.transform);
    wheel.spinAgainButton = Ui("SpinAgainButton", page.result.transform).gameObject;
    Loc("spin_again", wheel.spinAgainButton.transform);
    return panel.gameObject;
  }

  static GameObject BuildMoreGamesPanel () {
    Transform panel = Ui("MoreGamesPanel", canvas, false);
    MoreGames moreGames = Add<MoreGames>(panel.gameObject);
    moreGames.parent = Ui("Grid", panel).gameObject;
    // The grid cell and house ad item templates both go under Prefabs, and the cell is also
    // created inactive itself.
    Transform cell = Ui("GamesCell", prefabs, false);
    GamesCell gamesCell = Add<GamesCell>(cell.gameObject);
    gamesCell.image = Add<RawImage>(cell.gameObject);
    moreGames.cell = cell.gameObject;
    MoreGamesUi houseAds = Add<MoreGamesUi>(panel.gameObject);
    // MoreGamesUi's fields are set by name through Set, and each value has to fit the field's
    // type, here a RectTransform.
    Set(houseAds, "parent", Ui("HouseAds", panel));
    Transform item = Ui("MoreGameUiItem", prefabs);
    Set(Add<MoreGameUiItem>(item.gameObject), "image", Add<RawImage>(item.gameObject));
    Set(houseAds, "itemPrefab", item.gameObject);
    return panel.gameObject;
  }

  static GameObject BuildLanguagePanel () {
    Transform panel = Ui("LanguagePanel", canvas, false);
    LanguagePage page = Add<LanguagePage>(panel.gameObject);
    page.parent = panel.gameObject;
    page.languageTitle = Loc("language", panel);
    page.selectedLanguageButtonSprite = MakeSprite("selected");
    page.deselectedLanguageButtonSprite = MakeSprite("deselected");
    page.buttons = new GameObject[Languages.Length];
    // Each language gets one button, in enum order, so buttons[i] matches Languages[i]. Each
    // button has a BG image and a label showing the name.
    for (int i = 0; i < Languages.Length; i++) {
      Transform button = Ui(Languages[i], panel);
      Img("BG", button);
      Label("Label", button, Languages[i]);
      page.buttons[i] = button.gameObject;
    }
    return panel.gameObject;
  }

  static void BuildMoreMenu () {
    Transform more = Ui("MoreMenu", canvas);
    MoreMenuSlider slider = Add<MoreMenuSlider>(more.gameObject);
    slider.blackLayerImage = Img("BlackLayer", more);
    slider.blackLayerGO = slider.blackLayerImage.gameObject;
    slider.moreMenuHolder = Ui("MoreMenuHolder", more);
    // The menu holder starts 1000 units to the left of its anchor.
    slider.moreMenuHolder.anchoredPosition = new Vector2(-1000f, 0f);
    slider.facebookLikeGO = Ui("FacebookLike", slider.moreMenuHolder).gameObject;
  }

  static void BuildFeaturedAd () {
    FeaturedAdUi featured = Add<FeaturedAdUi>(Ui("FeaturedAdUi", canvas).gameObject);
    Transform panel = Ui("FeaturedAdPanel", featured.transform, false);
    // FeaturedAdUi's panel and image are set by name through Set, and the panel starts hidden.
    Set(featured, "panel", panel.gameObject);
    Set(featured, "image", Add<RawImage>(Ui("FeaturedAdImage", panel).gameObject));
  }

  static void BuildNotification () {
    Notification n = Add<Notification>(Ui("Notification", canvas).gameObject);
    Transform popup = Ui("Popup", n.transform, false);
    // Notification keeps the hidden Popup object as its canvas.
    n.canvas = popup.gameObject;
    n.NotificationPanel = Img("NotificationPanel", popup);
    Transform box = Ui("PopUp", popup);
    n.UIParentPopUp = box.gameObject;
    n.UIPopUpTitle = Label("Title", box);
    n.UIPopUpDescription = Label("Description", box);
    n.UIRateImage = Ui("RateImage", box).gameObject;
    n.UIRevivalImage = Ui("RevivalImage", box).gameObject;
    Add<Revival>(n.UIRevivalImage).full = Img("Full", n.UIRevivalImage.transform);
    n.UICoinRevivalImage = Ui("CoinRevivalImage", box).gameObject;
    n.UISuccessImage = Ui("SuccessImage", box).gameObject;
    n.UIErrorImage = Ui("ErrorImage", box).gameObject;
    n.UIPAUSEImage = Ui("PauseImage", box).gameObject;
    n.UIWOWShareImage = Ui("WowShareImage", box).gameObject;
    n.UIWarningImage = Ui("WarningImage", box).gameObject;
    n.buttons = new GameObject[3];
    n.buttonTexts = new Text[3];
    // Three buttons, each with a Text child, so buttons[i] and buttonTexts[i] belong together.
    for (int i = 0; i < 3; i++) {
      n.buttons[i] = Ui("Button" + (i + 1), box).gameObject;
      n.buttonTexts[i] = Label("Text", n.buttons[i].transform);
    }
    n.UIParentProgressBar = Ui("ProgressBar", popup, false).gameObject;
    n.UIProgressBarPanel = Img("ProgressBarPanel", n.UIParentProgressBar.transform);
    n.UIProgressBarLoading = Ui("Loading", n.UIParentProgressBar.transform).gameObject;
    Add<Loading>(n.UIProgressBarLoading);
  }

  // ---- building blocks ----
  static GameObject Go (string name, Transform parent = null, bool active = true) {
    var go = new GameObject(name);
    // SetParent keeps the world position, so the local position is reset next to put the object at
    // its parent's origin.
    if (parent != null) go.transform.SetParent(parent);
    go.transform.localPosition = Vector3.zero;
    if (!active) go.SetActive(false);
    return go;
  }

  static RectTransform Ui (string name, Transform parent, bool active = true) {
    GameObject go = Go(name, parent, active);
    return go.AddComponent<RectTransform>();
  }

  static Text Label (string name, Transform parent, string text = "", bool active = true) {
    // The object name and the shown text are separate: the name is used for lookup and paths, and
    // the text defaults to empty.
    Text t = Add<Text>(Ui(name, parent, active).gameObject);
    t.text = text;
    return t;
  }

  // A text named after its language key, filled by UILocalization.
  static Text Loc (string key, Transform parent) {
    Text t = Label(key, parent);
    Add<UILocalization>(t.gameObject);
    return t;
  }

  static Image Img (string name, Transform parent, bool active = true) {
    return Add<Image>(Ui(name, parent, active).gameObject);
  }

  static Sprite MakeSprite (string name) {
    // Creates a blank 64 by 64 texture, uses the full rectangle and puts the pivot at the centre.
    Sprite s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    s.name = name;
    return s;
  }

  static Id AdId (string android) {
    var id = new Id();
    // The one string becomes both the Android id and the iOS id.
    id.SetAndroidId(android);
    id.SetiOSId(android);
    return id;
  }

  static T Add<T> (GameObject go) where T : Component {
    return go.AddComponent<T>();
  }

  // Sets a serialized field, public or private, as the scene file does.
  static void Set (object target, string field, object value) {
    // Walks from the runtime type up through its base types, because GetField on a derived type
    // does not return a private field declared in a base class. The first type that declares the
    // name wins.
    for (Type t = target.GetType(); t != null; t = t.BaseType) {
      FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
      if (f != null) { f.SetValue(target, value); return; }
    }
    // No type in the chain has the field, so the exception names the runtime type and the field.
    throw new MissingFieldException(target.GetType().Name, field);
  }
}

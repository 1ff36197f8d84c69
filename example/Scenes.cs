// The host's part: each scene that the scripts expect, built as a Unity scene would hold it (the
// objects, names and serialized fields that they look up, the buttons' and triggers' listeners).
// Art is blank: sprites and clips carry only their names.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using game;
using GameData;
using Interactable;
using Majong;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace example
{
  public static class Scenes
  {
    public static void Register()
    {
      Player.Scenes["LogoScene"] = LogoScene;
      Player.Scenes["LoadingScene"] = LoadingScene;
      Player.Scenes["MainMenuScene"] = MainMenuScene;
      Player.Scenes["MapScene"] = MapScene;
      // Each pass of foreach has its own n, so each lambda builds its own level, e.g. "level_101"
      // calls Level(101).
      foreach (var n in new[] { 0, 1, 2, 3, 101, 102, 1001, 1002 })
        Player.Scenes["level_" + n] = () => Level(n);
    }

    static void LogoScene()
    {
      Camera("Main Camera").tag = "MainCamera";
      Obj("SceneManager").AddComponent<game.SceneManager>();
      var warning = Obj("WarningPanel");
      warning.AddComponent<Canvas>();
      Label("WarningTitle", warning.transform);
      Label("WarningText", warning.transform);
      Player.Prefab(warning);
      Obj("ScreenResolution").AddComponent<CScreenResolutionController>().WarningPanelPrefab = warning;
      var config = Obj("LevelsConfig").AddComponent<CLevelsConfig>();
      // The standard lists hold four entries, as many as levels 0 to 3; the extra and collector
      // lists hold three, one more than levels 101–102 and 1001–1002. The hard lists repeat the
      // same shape with shorter times.
      config.LevelsGoldTime = new List<float> { 30, 30, 45, 60 };
      config.ExtraLevelsGoldTime = new List<float> { 0, 40, 50 };
      config.CollectorGoldTime = new List<float> { 0, 50, 60 };
      config.HardLevelsGoldTime = new List<float> { 20, 20, 30, 40 };
      config.HardExtraLevelsGoldTime = new List<float> { 0, 30, 40 };
      config.HardCollectorGoldTime = new List<float> { 0, 40, 50 };
      Obj("TextReplace").AddComponent<TextReplaceController>();
      Obj("Awards").AddComponent<CInGameAwards>();
      var logo = Add<Image>("Logo");
      logo.gameObject.AddComponent<CLogoScene>().mainImage = logo;
    }

    static void LoadingScene()
    {
      Camera("Main Camera").tag = "MainCamera";
      var loading = Obj("Loading").AddComponent<CLoadingScene>();
      var t = loading.transform;
      loading.progress = Img("progress", t, Sprite("progress_bar"));
      Label("press_key", loading.progress.transform, "Press any key");
      loading.Photo = Img("Photo", t, null);
      // RandomSprite reads the Image on its own object, so the holder goes on Photo itself, which
      // starts with no sprite.
      loading.Photo.gameObject.AddComponent<CImageHolder>().sprites = new[] { Sprite("photo_castle"), Sprite("photo_forest"), Sprite("photo_river") };
      loading.Name = Label("Name", Obj("NamePanel", t).transform);
      loading.QuoteText = Label("QuoteText", t);
      Img("Line", t, Sprite("line"));
    }

    static void MainMenuScene()
    {
      Camera("Main Camera").tag = "MainCamera";
      var menu = Obj("Menu").AddComponent<CMainMenuScene>();
      var t = menu.transform;
      Btn("standart_map", t, menu.MoveToMapSceneStandart);
      Btn("ce_map", t, menu.MoveToMapSceneCE);
      Btn("collection_map", t, menu.MoveToMapSceneCollection);
      Btn("map", t, menu.MoveToMapScene);
      Btn("all_cartoon", t, menu.MoveToAllCartoonScene);
      Btn("collectors_content", t, menu.MoveToCollectorContentScene);
      Btn("quit", t, menu.QuitGame);
      // The panel name and the field name below must match a private field of CMainMenuScene
      // exactly: GetField gives null for a wrong name and SetValue then throws.
      var closed = PanelWith("collection_close_panel", t, "collection_close");
      Label("collection_locked", closed.transform, "Win level 61 to open the collection");
      Serialized(menu, "collection_close_panel", closed);
      Serialized(menu, "game_mode_panel", PanelWith("game_mode_panel", t, "game_mode_close"));
      Img("logo", t, Sprite("menu_logo")).gameObject.AddComponent<CLogoChange>();
    }

    static void MapScene()
    {
      Camera("Main Camera").tag = "MainCamera";
      var map = Obj("Map").AddComponent<CMapScene>();
      var t = map.transform;
      map.debug_levels_count = 3;
      map.extra_levels_count = 2;
      map.collections_levels_count = 2;
      map.starSprites = new[] { "star_open", "star_locked", "star_1", "star_2", "star_3" }.Select(n => Sprite(n)).ToArray();
      map.extraSprites = new[] { "beer_open", "beer_locked", "beer_1", "beer_2", "beer_3" }.Select(n => Sprite(n)).ToArray();
      map.bonusLevelMove = new AudioClip { name = "level_move" };
      // Standard and extra holders go under Scroll/Viewport/Move so they move with the scroll
      // view; the CE holder does not.
      var move = Obj("Move", Obj("Viewport", Add<ScrollRect>("Scroll", t).transform).transform).transform;
      LevelHolder(map, "StandartLevels", move, 0, 1, 2, 3);
      LevelHolder(map, "ExtraLevels", move, 500, 101, 102);
      var ce = Obj("CE", t);
      LevelHolder(map, "ColectionsLevels", ce.transform, 0, 1001, 1002);
      Btn("ce_close", ce.transform, () => ce.SetActive(false));
      // The CE panel is filled before it is hidden; ce_button opens it and ce_close hides it
      // again.
      ce.SetActive(false);
      foreach (var name in new[] { "cartoon_1", "cartoon_2", "CE/CE_cartoon_1", "CE/CE_cartoon_2" })
      {
        // "CE/CE_cartoon_1" gives a button named "CE_cartoon_1" under the CE panel. The return
        // scene is added as a listener first, so it is set before MoveToCartoon runs.
        var b = Btn(name.Split('/').Last(), name.StartsWith("CE/") ? ce.transform : t, () => map.SetAfterCartooneScene("MapScene"));
        // b is declared inside the loop, so each listener refers to its own button.
        b.onClick.AddListener(() => map.MoveToCartoon(b));
        b.gameObject.AddComponent<EventTrigger>().pointerEnter.AddListener(() => map.ShowNamedBubble(b));
      }
      Btn("ce_button", t, () => ce.SetActive(true));
      Img("collection_mark", t, Sprite("collection_mark")).enabled = false;
      Label("collection_bubble", t, "The collection map is open!");
      Btn("gold_star_buble", t, map.HideGoldStarBubble);
      Btn("play", t, map.PlayLastLevel);
      Btn("menu", t, map.MoveBackToMenu);
      Btn("reload", t, map.ReloadMap);
      Btn("quit", t, map.Quit);
      map.bubble = Obj("MapBubble", t).AddComponent<MapBubble>();
      Label("bubble_text", map.bubble.transform);
      // Hidden only after its text is added; MapBubble.Show looks the text up including inactive
      // children.
      map.bubble.gameObject.SetActive(false);
    }

    // A holder of level buttons: each with three medals (and an owl on the first), its road piece
    // and its pointer.
    static void LevelHolder(CMapScene map, string name, Transform parent, float y, params int[] levels)
    {
      // Buttons sit 200 apart along x inside the holder at height y, e.g. level_1002 is the second
      // one, at x 200.
      var holder = Obj(name, parent, 0, y).transform;
      Img("pointer", holder, Sprite("pointer"));
      var road = Obj("road", holder).transform;
      for (int i = 0; i < levels.Length; i++)
      {
        // No click here: the listener needs b, so it is added after the button exists.
        var b = Btn("level_" + levels[i], holder, null, 200 * i, 0);
        b.gameObject.AddComponent<Image>();
        for (int k = 1; k <= 3; k++) Img("medal_" + k, b.transform, Sprite("medal"));
        if (i == 0) Img("owl", Obj("OwlOnLVL", b.transform).transform, Sprite("owl"));
        b.onClick.AddListener(() => map.MoveToGame(b));
        var trigger = b.gameObject.AddComponent<EventTrigger>();
        trigger.pointerEnter.AddListener(() => map.ShowBubble(b));
        trigger.pointerExit.AddListener(map.HideBubble);
        // One road piece per button, named by level, e.g. "Road (101)".
        Img("Road (" + levels[i] + ")", road, Sprite("road"));
      }
    }

    // One layout for every level: the canvas with the level's interface, the prefabs, and the
    // world with the castle, producers, a hero's tower, a house, a blocked road, a railroad and
    // the finish.
    static void Level(int number)
    {
      // Only this camera is tagged, so Camera.main finds it and never the BG camera.
      Camera("Main Camera").tag = "MainCamera";
      Camera("BG Camera");
      Sprite gold = Sprite("gold"), wood = Sprite("wood"), food = Sprite("food"), stone = Sprite("stone");
      var canvas = Obj("Canvas");
      var c = canvas.transform;
      canvas.AddComponent<Canvas>();
      var level = canvas.AddComponent<CLevelController>();
      // Created here because every InteractableObject subscribes to it in OnLevelStart; left null,
      // that subscription would throw.
      level.OnResourceCountChange = new UnityEvent();
      level.BaseResources = new[] { gold, wood, food, stone };
      // One label per base resource in the same order, e.g. index 1 is "wood_count".
      level.resource_text = level.BaseResources.Select(s => Label(s.name + "_count", c)).ToList();
      level.start_level_clip = new AudioClip { name = "level_start" };
      level.end_level_clip = new AudioClip { name = "level_end" };
      canvas.AddComponent<CBubble>().bubble = Label("hint", c, "Click the farm to gather food").gameObject;
      var dialog = canvas.AddComponent<CDialog>();
      dialog.panel = Obj("dialog", c);
      dialog.phraseText = Label("phrase", dialog.panel.transform);
      Btn("next", dialog.panel.transform, dialog.Next);
      dialog.panel.SetActive(false);
      // The cheats get the same array, not a copy.
      canvas.AddComponent<CLevelCheats>().cheatsResources = level.BaseResources;
      Label("level_number_text", c);
      Img("fireworks", c, Sprite("fireworks"));
      var result = Obj("level_result_panel", c).AddComponent<CLevelResult>();
      result.title = Label("title", result.transform);
      result.time_text = Label("time", result.transform);
      var medals = Obj("medals", result.transform).transform;
      // i 0–2 gives medal_frame_1 to 3, i 3–5 gives medal_1 to 3; e.g. i 4 gives "medal_2".
      for (int i = 0; i < 6; i++) Img(i < 3 ? "medal_frame_" + (i + 1) : "medal_" + (i - 2), medals, Sprite(i < 3 ? "medal_frame" : "medal"));
      foreach (var name in new[] { "continue_button", "Restart", "MapScene" })
        Btn(name, result.transform, () => level.MoveToScene(name));
      result.gameObject.SetActive(false);
      // The in-game menu starts hidden; menu opens it and resume closes it.
      Btn("menu", c, PanelWith("in_game_menu", c, "resume").Open);
      Obj("scroll_panel", c).SetActive(false);
      var start = Obj("StartPanel", c).AddComponent<StartPanel>();
      Label("goal", start.transform, "Build the house and clear the road");
      Btn("start_close", start.transform, start.Close);
      start.gameObject.SetActive(false);
      var objectives = Add<Text>("objectives", c).gameObject.AddComponent<CObjectivesController>();
      // The object names match the Things built below.
      objectives.objectives.Add(new CObjectivesController.Objective { objectName = "house", stateName = "", count = 1 });
      objectives.objectives.Add(new CObjectivesController.Objective { objectName = "rocks", stateName = "", count = 1 });
      var inventory = Obj("inventory", c).AddComponent<CUIinventory>();
      Label("key", inventory.transform).gameObject.SetActive(false);
      Label("tutorial", c, "Click the farm").gameObject.AddComponent<CTutorialControl>();
      level.incomParent = Obj("incomes", c).transform;
      // Integer division: levels 101 and 102 give 1 and get the mahjong timer; 0–3 give 0 and
      // 1001–1002 give 10, so they get the medal timers.
      if (number / 100 == 1)
        canvas.AddComponent<MajongTimer>();
      else
        Timing(c);
      Add<SpriteMask>("timebar", c).gameObject.AddComponent<CMaskTimeBar>().time = 60;

      var income = Obj("IncomeText");
      Label("amount", income.transform);
      Img("resource", income.transform, null);
      level.IncomeTextPrefrab = income.AddComponent<CIncomeText>();
      Player.Prefab(income);
      // Each InteractableObject copies this and calls GetComponent<SpriteRenderer> on the copy, so
      // the renderer must be on the prefab itself.
      level.defaultCheckMark = Add<SpriteRenderer>("marker_V").gameObject;
      level.defaultCheckMark.GetComponent<SpriteRenderer>().sprite = Sprite("check");
      Player.Prefab(level.defaultCheckMark);
      var alarm = Add<SpriteRenderer>("exclamation", null, 0, 1);
      alarm.sprite = Sprite("exclamation");
      level.defaultHeroExclamation = alarm.gameObject.AddComponent<IconController>();
      Player.Prefab(alarm.gameObject);

      var config = Obj("LevelConfig").AddComponent<CLevelConfig>();
      // The level starts with 20 gold and 20 food; wood and stone count 0.
      config.start_resorce = Res((gold, 20), (food, 20));
      config.ExtendFinalLevelTime = 2;

      var world = Obj("World").transform;
      var castle = Thing("castle", world, 0);
      Obj("door", castle.transform, 1, -1);
      castle.gameObject.AddComponent<BuildingWorkerController>().workers = new[] { Add<SpriteRenderer>("worker", castle.transform) };
      var worker = new RequiredWorker { workerType = E_PEOPLE_TYPE.E_WORKER, Animation = "work" };
      // The farm holds this one State three times: three clicks, each with an empty price and an
      // income of 15 food.
      var grow = State("grow", Res(), Res((food, 15)), worker);
      Thing("farm", world, 3, grow, grow, grow);
      // Each of three sawmill clicks costs 10 food and gives 20 wood; two clicks reach the house's
      // 30 wood.
      var saw = State("saw", Res((food, 10)), Res((wood, 20)), worker);
      Thing("sawmill", world, 6, saw, saw, saw);
      var home = Obj("hero_home", world, 9, 0).transform;
      var hero = Add<SpriteRenderer>("hero", home);
      hero.sprite = Sprite("hero");
      hero.gameObject.AddComponent<Animator>();
      hero.gameObject.AddComponent<CHero>().hero_type = E_PEOPLE_TYPE.E_HERO_BIG;
      // The tower's worker type is the hero's hero_type set above.
      var work = State("work", Res((food, 5)), Res((gold, 10)), new RequiredWorker { workerType = E_PEOPLE_TYPE.E_HERO_BIG, Animation = "work" });
      Thing("tower", home, 0, work, work);
      // The house costs 30 wood and 10 gold and gives the key and an ach_builder count, which is
      // hidden from the counters.
      Thing("house", world, 12, State("build", Res((wood, 30), (gold, 10)), Res((Sprite("key"), 1), (Sprite("ach_builder"), 1))));
      var bridge = Obj("bridge_point", world, 15, 0).AddComponent<Point>();
      var rocks = Thing("rocks", world, 15, State("clear", Res((food, 5)), Res()));
      // The rocks join bridge_point's objects when the level starts.
      rocks.PlacePos = bridge;
      rocks.DangerWeight = 1;
      var station = Obj("station", world, 18, 0).AddComponent<Point>();
      Add<Railroad>("wagon", world).start = station;
      var finish = Thing("finish", world, 20, State("finish_dance", Res(), Res()));
      finish.gameObject.tag = "Finish";
      // Unity sends OnMouseDown only to an enabled collider, so the finish can't be clicked until
      // this is enabled again.
      finish.GetComponent<Collider2D>().enabled = false;
    }

    // The medal timers: a bar and an animated medal for bronze, silver and gold, the freeze effect.
    static void Timing(Transform canvas)
    {
      var timing = Obj("timing", canvas).AddComponent<CLevelTiming>();
      var names = new[] { "bronze", "silver", "gold" };
      // The same name order builds both arrays, so index i pairs a bar with its medal.
      timing.medalImages = names.Select(n => Img(n + "_bar", timing.transform, Sprite(n + "_bar"))).ToArray();
      timing.medalAnimator = names.Select(n => Add<Animator>(n + "_medal", timing.transform)).ToArray();
      foreach (var animator in timing.medalAnimator) animator.enabled = false;
      timing.freezeImage = Img("freeze", timing.transform, Sprite("frost"));
      // Alpha 0 keeps the frost invisible until the freeze shows it.
      timing.freezeImage.color = new Color(1, 1, 1, 0);
      timing.snowParticle = Add<Animator>("snow", timing.transform);
      timing.Timeout = new AudioClip { name = "timeout" };
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
      var g = new GameObject(name);
      // A null parent leaves the object at the scene root.
      if (parent) g.transform.SetParent(parent);
      // Set after parenting, so x and y are relative to the parent.
      g.transform.localPosition = new Vector3(x, y);
      return g;
    }

    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new() =>
      Obj(name, parent, x, y).AddComponent<T>();

    static GameObject Camera(string name) => Add<Camera>(name).gameObject;

    static Text Label(string name, Transform parent, string text = "")
    {
      var label = Add<Text>(name, parent);
      label.text = text;
      return label;
    }

    static Image Img(string name, Transform parent, Sprite sprite)
    {
      var image = Add<Image>(name, parent);
      image.sprite = sprite;
      return image;
    }

    static Button Btn(string name, Transform parent, UnityAction click, float x = 0, float y = 0)
    {
      var button = Add<Button>(name, parent, x, y);
      // A null click adds no listener; LevelHolder relies on this.
      if (click != null) button.onClick.AddListener(click);
      return button;
    }

    static Panel PanelWith(string name, Transform parent, string closeButton)
    {
      var panel = Obj(name, parent).AddComponent<Panel>();
      Btn(closeButton, panel.transform, panel.Close);
      // Hidden only after its close button is added.
      panel.gameObject.SetActive(false);
      return panel;
    }

    static Sprite Sprite(string name)
    {
      // No texture: a 100 by 100 rect with a centred pivot.
      var sprite = UnityEngine.Sprite.Create(null, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
      sprite.name = name;
      return sprite;
    }

    static ResourceList Res(params (Sprite sprite, int count)[] items)
    {
      var list = new ResourceList();
      // A sprite given twice adds up; no items gives an empty list.
      foreach (var item in items) list.AddResource(item.sprite, item.count);
      return list;
    }

    static State State(string name, ResourceList price, ResourceList income, params RequiredWorker[] workers) =>
      new State { StateName = name, Price = price, Incom = new Income { Resources = income }, RequiredWorkers = workers.ToList() };

    // A level object to click: its sprite, collider and states.
    static InteractableObject Thing(string name, Transform parent, float x, params State[] states)
    {
      var o = Add<InteractableObject>(name, parent, x);
      o.gameObject.AddComponent<SpriteRenderer>().sprite = Sprite(name);
      // Unity sends OnMouseDown only to objects with a collider.
      o.gameObject.AddComponent<Collider2D>();
      o.Name = name;
      o.States.AddRange(states);
      return o;
    }

    // A private [SerializeField] field, as the scene's data sets it.
    static void Serialized(object target, string field, object value) =>
      target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
  }
}

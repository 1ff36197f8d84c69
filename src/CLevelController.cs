/*
 * Runs one level scene. On start it grants the configured starting resources, pauses time,
 * registers every InteractableObject and files it under the hero type it belongs to, then opens
 * the start panel, whose closing starts the level dialog. Other code changes the player's resource
 * pool through AddResource, AddHiddenResources and PayPrice, and asks whether it can afford
 * something through EnoughResources and EnoughResource. Flat and percent income bonuses are stored
 * per resource and applied by UseAllIncomeResourcesBonus. SetLevelComplete ends the level once,
 * freezes the level objects, plays the finish objects and shows the result panel after a delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Interactable;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine.Events;
using System.Linq;
using game;
using GameData;

namespace game
{
public class CLevelController : MonoBehaviour, ISerializationCallbackReceiver {

  public UnityEvent OnResourceCountChange;

  public static CLevelController Instance { get; private set; }

  public CBubble Bubble;

  public List<Text> resource_text;

  public CIncomeText IncomeTextPrefrab;

  public Transform incomParent;

  public GameObject defaultCheckMark;

  public GameObject defaultInteractionVFXl;

  public IconController defaultHeroExclamation;

  private ResourceList playersResources;

  private ResourceList bonus_income_resource;

  private ResourceList bonus_income_resource_percent;

  public List<InteractableObject> LevelObjectsList { get; private set; }

  /// <summary>
  /// Awake creates an empty list for each key, so AlarmBuildingContainsHero and AddAllObjects can
  /// index these types without adding entries.
  /// </summary>
  private Dictionary<E_PEOPLE_TYPE, List<InteractableObject>> HeroesList;

  private GameObject level_results_panel;

  private GameObject in_game_menu_panel;

  private GameObject scroll_panel;

  private Transform fireworks;

  private bool is_level_complete = false;

  public Sprite[] BaseResources;
  public AudioClip start_level_clip, end_level_clip, end_level_sad_clip;
  private AudioSource audioSource;
  private CObjectivesController objectivesController;
  private CLevelResult levelResultPanel;
  public InteractableObject defaultDropRes;

  private void Awake()
  {
    GetComponent<Canvas>().worldCamera = Camera.main;
    playersResources = new ResourceList(new int[0]);
    LevelObjectsList = new List<InteractableObject>();
    HeroesList = new Dictionary<E_PEOPLE_TYPE, List<InteractableObject>>();
    // Creates a list for each enum value from E_WORKER up to the one whose integer value is 9.
    // Indexing HeroesList with a type outside that range throws.
    for (var i = E_PEOPLE_TYPE.E_WORKER; (int)i < 10; i++) {
	HeroesList.Add(i, new List<InteractableObject>());
    }
    Instance = this;
    bonus_income_resource = new ResourceList();
    bonus_income_resource_percent = new ResourceList();
    audioSource = gameObject.AddComponent<AudioSource>();
    Bubble = gameObject.GetComponent<CBubble>();
  }

  private IEnumerator Start()
  {
    objectivesController = gameObject.GetComponentInChildren<CObjectivesController>();
    CUnitController.LevelStart();
    
    // Starting resources go through the normal add path, so their income popups appear at
    // (-10,-10,-10).
    AddResource(CLevelConfig.Instance.start_resorce, new Vector3(-10, -10, -10), null);
    UpdateResourceStrings();
    // Time stays frozen from here. Scaled-time waits, including the WaitForSeconds before the
    // start clip, do not finish until something raises timeScale again.
    Time.timeScale = 0;
    AddAllObjects();

    if (transform.Find("fireworks"))
    {
      fireworks = transform.Find("fireworks");
      fireworks.gameObject.SetActive(false);
    }

    if (transform.Find("level_number_text") && TextReplaceController.IsInstance) {
	transform.Find("level_number_text").GetComponent<Text>().text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
    }

    // These Find calls throw if a child is missing. IsBaseUIPanelVisible needs all of these fields
    // to be assigned.
    level_results_panel = transform.Find("level_result_panel").gameObject;
    in_game_menu_panel = transform.Find("in_game_menu").gameObject;
    scroll_panel = transform.Find("scroll_panel").gameObject;
    levelResultPanel = gameObject.GetComponentsInChildren<CLevelResult>(true)[0];

    SoundManager.SetAllSoundVolume();

    StartPanel startPanel = GetComponentInChildren<StartPanel>(true);
    CDialog dialogPanel = GetComponent<CDialog>();

    // The intro dialog is loaded by the active scene's name under Dialogs. It starts only when the
    // start panel reports that it closed.
    LevelDialog mainDialog = Resources.Load<LevelDialog>("Dialogs/" +
						       SceneManager.Instance.GetActiveSceneName());

    startPanel.OnStartPanelClose.AddListener(() =>
    {
      dialogPanel.MainStart(mainDialog);
    });

    startPanel.Open();
    yield return new WaitForSeconds(0.01f);
    SoundManager.StartSound(this, audioSource, start_level_clip);
  }

  public void ShowIncomeText(Sprite resSprite, int count, Vector3 pos, int bonus = 0)
  {
    // Zero or negative amounts show no popup. With count 10 and bonus 3 the text reads 10+3.
    if (count <= 0)
      return;
    var text = count.ToString();
    if (bonus > 0)
      text = text + "+" + bonus.ToString();
    var income = Instantiate(IncomeTextPrefrab);
    income.transform.SetParent(incomParent);
    StartCoroutine(income.show(text, resSprite, pos));
  }

  public void AddRandomRes(Vector3 pos)
  {
    var type = new[]
    {
      0,
      1,
      2,
      3
    };
    // Picks one of the first four entries of ResourceList.BaseResources with equal chance.
    var index = UnityEngine.Random.Range(0, type.Length);
    var resSprite = ResourceList.BaseResources[type[index]];
    var random = UnityEngine.Random.Range(0, 7) * 5 + 20; //random from 20 25 30 35 40 45 50
    // Unlike AddResource, no bonus is applied here, and there is no IsNeedShow check and no
    // inventory update.
    playersResources.AddResource(resSprite, random);
    UpdateResourceStrings();

    var income = Instantiate(IncomeTextPrefrab);
    income.transform.SetParent(incomParent);
    StartCoroutine(income.show(random.ToString(), resSprite, pos));
  }

  public void AddResource(ResourceList res)
  {
    AddResource(res, CUnitController.DoorPosition, null);
  }

  public void AddResource(ResourceList res, Vector3 pos, ResourceList bonus = null)
  {
    if (bonus == null)
      bonus = ResourceList.EmptyResourceList;
    // Only positive amounts of shown resources enter the pool, each raised by its bonus: wood 10
    // with a wood bonus of 2 adds 12.
    foreach (var resource in res)
      if (resource.Value > 0)
        if (ResourceList.IsNeedShow(resource.Key))
	  playersResources.AddResource(resource.Key, resource.Value + bonus[resource.Key]);
    UpdateResourceStrings();
    // This second pass runs after the texts are refreshed. It also visits non-positive amounts,
    // which ShowIncomeText ignores but which are still passed on to the inventory for non-base
    // resources.
    foreach (var resource in res)
      if (ResourceList.IsNeedShow(resource.Key))
      {
	  ShowIncomeText(resource.Key, resource.Value, pos, bonus[resource.Key]);

	  if (!ResourceList.isBase(resource.Key))
	    CUIinventory.ChangeInventoryObject(resource.Key, resource.Value + bonus[resource.Key]);
      }
  }

  /// <summary>
  /// The whole list, shown keys included, goes to award progress first. Only keys for which
  /// IsNeedShow is false enter the pool, with no popup and no text refresh, but listeners are still
  /// notified.
  /// </summary>
  public void AddHiddenResources(ResourceList res)
  {
    CInGameAwards.Instance.AddProgress(res);
    foreach (var resource in res)
      if (!ResourceList.IsNeedShow(resource.Key))
        playersResources.AddResource(resource.Key, resource.Value);

    OnResourceCountChange.Invoke();
  }

  void UpdateResourceStrings()
  {

    // resource_text must have at least as many entries as BaseResources, and entry i shows the
    // count of BaseResources[i].
    for (int i = 0; i < ResourceList.BaseResources.Length; i++)
    {
      resource_text[i].text = playersResources[ResourceList.BaseResources[i]].ToString();
    }
    OnResourceCountChange.Invoke();
  }

  public void AddAllObjects()
  {
    // AddRange appends, so each call adds the scene's objects again on top of those already
    // listed.
    LevelObjectsList.AddRange(FindObjectsOfType<InteractableObject>());
    foreach (var o in LevelObjectsList)
    {
      // These checks are independent, so one object can be added to a hero list more than once.
      if (o.Name == "castle")
      {
        HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(o);
      }

      if (o.Name == "WorkerInCage")
      {
	HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(o);
      }

      // An object belongs to a hero when the first child of its parent carries a CHero, and it is
      // filed under that hero's type.
      if (o.transform.parent) {
          var hero = o.transform.parent.GetChild(0).GetComponent<CHero>();
          if (hero)
            HeroesList[hero.hero_type].Add(o);
      }
      o.OnLevelStart();
    }
    foreach (var o in FindObjectsOfType<Railroad>())
      o.OnLevelStart();

    ChangeDanger();
  }

  public void AlarmBuildingContainsHero(E_PEOPLE_TYPE type)
  {
    // Only objects that have a current state are alarmed. For workers, every
    // BuildingWorkerController in the scene also highlights its workers.
    foreach(var o in HeroesList[type])
    {
      if (o.CurrentState != null)
        o.StartAlarm();
    }

    if (type == E_PEOPLE_TYPE.E_WORKER)
      foreach (var bwc in FindObjectsOfType<BuildingWorkerController>())
        bwc.HilightWorkers();
  }
  
  public void ChangeDanger()
  {
    CUnitController.OnChangeRoadDanger();
  }

  public void OnObjectStageChange(InteractableObject _obj)
  {
    objectivesController.UpdateReadyInfo(_obj.Name);
  }

  public int GetObjectCount(string _name)
  {
    var count = 0;
    foreach (var _object in LevelObjectsList)
    {
      if (_object.Name == _name)
      {
        count++;
      }
    }
    return count;
  }

  /// <summary>
  /// Objects without a state count only when _stage_name is null or empty. Objects whose state has
  /// an empty name never count. Every object with a matching name needs a StateController, or the
  /// next line throws.
  /// </summary>
  public int GetObjectCount(string _name, string _stage_name)
  {
    var count = 0;
    foreach (var _object in LevelObjectsList)
    {
      if (_object.Name != _name)
        continue;

      var _state = _object.GetComponent<StateController>().CurrentState;

      if (_state == null)
      {
        if (!string.IsNullOrEmpty(_stage_name))
        continue;
        count++;
        continue;
      }

      if (string.IsNullOrEmpty(_state.StateName))
        continue;

      if (_state.StateName == _stage_name)
        count++;
    }
    return count;
  }

  public InteractableObject GetObjectByPlacePos(Point place_pos)
  {
    // Returns the first object whose PlacePos equals place_pos, or null when none matches.
    return LevelObjectsList.Find((item) => item.PlacePos == place_pos);
  }

  public int GetInventoryObjectCount(Sprite _sprite)
  {
    if (_sprite == null) {
      return 0;
    }
    if (!playersResources.ContainsKey(_sprite)) {
      return 0;
    }
    return playersResources[_sprite];
  }

  public bool IsUIPanelVisible()
  {
    // The | operator evaluates both sides, so IsBaseUIPanelVisible runs even after the level is
    // complete.
    return is_level_complete | IsBaseUIPanelVisible();
  }

  public bool IsBaseUIPanelVisible()
  {
    var dialog = false;
    var guide = false;
    if (gameObject.GetComponent<CDialog>())
      dialog = gameObject.GetComponent<CDialog>().IsActive;
    if (transform.Find("Guide_panel"))
      guide = transform.Find("Guide_panel").gameObject.activeSelf;
    // The panel fields are assigned in Start before its first yield, so a call made before Start
    // has run throws.
    return scroll_panel.activeSelf | level_results_panel.activeSelf | in_game_menu_panel.activeSelf | dialog | levelResultPanel.gameObject.activeSelf | guide;
  }

  public void SetLevelComplete()
  {
    // The flag makes repeat calls do nothing and keeps IsUIPanelVisible true from here on.
    if (is_level_complete)
      return;
    CLevelTiming.Instance?.StopTimer();
    // Every level object loses its running coroutines and its Collider2D, so each one must carry a
    // Collider2D.
    foreach (var obj in LevelObjectsList) {
      obj.StopAllCoroutines();
      obj.GetComponent<Collider2D>().enabled = false;
    }
    // This is the base delay before the result panel. With finish objects and ExtendFinalLevelTime
    // 2, FinishMove raises it to 3 + 5 + 2 = 10 seconds of scaled time.
    float waitTime = 3;
    is_level_complete = true;
    var tutorial_control = FindObjectOfType<CTutorialControl>();
    if (tutorial_control)
      tutorial_control.gameObject.SetActive(false);
    var dialog = Resources.Load<LevelDialog>("DialogsEnd/" + SceneManager.Instance.GetActiveSceneName());
    GetComponent<CDialog>().MainStart(dialog);
    FinishMove(ref waitTime);
    CLevelConfig.Instance.EndLevelEvent.Invoke();
    SoundManager.StartSound(this, audioSource, end_level_clip);
    Bubble.HideBubble();
    StartCoroutine(ShowLevelResultPanel(waitTime));
  }

  private void FinishMove(ref float waitTime)
  {
    // Finish objects are the GameObjects tagged Finish that carry an InteractableObject. Tagged
    // objects without one are dropped.
    InteractableObject[] FinishObj = GameObject.FindGameObjectsWithTag("Finish").
      Select(o => o.GetComponent<InteractableObject>()).
      Where(o => o != null).
      ToArray();
    if (FinishObj.Length == 0)
      return;
    waitTime += 5 + CLevelConfig.Instance.ExtendFinalLevelTime;
    StartCoroutine(CommonIncludes.DoAfterSeconds(0.1f, () => StartObjects(FinishObj)));
}

  private void StartObjects(InteractableObject[] FinishObj)
  {
    // Only the first finish object's state is checked. When it requires no workers, the heroes
    // present are added to it. Each finish object then needs a child named marker_V(Clone), or
    // Find returns null and the next call throws.
    if (FinishObj[0].CurrentState.RequiredWorkers.Count <= 0)
      FillEmptyFinish(FinishObj[0]);
    foreach(var obj in FinishObj)
    {
      obj.HandleInteraction();
      obj.transform.Find("marker_V(Clone)").GetComponent<SpriteRenderer>().enabled = false;
    }
  }

  private void FillEmptyFinish(InteractableObject finish)
  {
    string anim = "";
    // The animation is the second underscore-separated part of the state name: finish_dance_2
    // gives dance, and a name without an underscore gives an empty string.
    string[] buffer = finish.CurrentState.StateName.Split('_');
    if (buffer.Length > 1)
      anim = buffer[1];
    var list = finish.CurrentState.RequiredWorkers;
    // Each of the four hero types for which CUnitController.GetHero returns something is added to
    // the state's own RequiredWorkers list, which is changed in place.
    foreach(var ptype in new[] { E_PEOPLE_TYPE.E_HERO_BIG, E_PEOPLE_TYPE.E_HERO_SMALL, E_PEOPLE_TYPE.E_VALKYRIE, E_PEOPLE_TYPE.E_DRUID })
        if (CUnitController.GetHero(ptype) != null)
        {
	  list.Add(new RequiredWorker { workerType = ptype, Animation = anim });
        }
  }

  private IEnumerator ShowLevelResultPanel(float time)
  {
    if (time > 0)
      yield return new WaitForSeconds(time);

    levelResultPanel.Show();
  }

  public bool EnoughResources(ResourceList price, bool isAlarm = false)
  {
    // Keys the player never had count as zero. The loop stops at the first shortfall, so only that
    // resource's producers are alarmed, meaning the objects whose current state's income lists the
    // key.
    foreach (var key in price.Keys)
    {
      var res = playersResources.ContainsKey(key) ? playersResources[key] : 0;
      if (res < price[key])
      {
        if (isAlarm)
        {
	  var producingObjects = LevelObjectsList.FindAll(o => o.CurrentState != null && o.CurrentState.Incom.Resources.ContainsKey(key));

	  foreach (var o in producingObjects)
            o.StartAlarm();
        }
        return false;
      }
    }
    return true;
  }

  public ResourceList GetResourcesDeficit(ResourceList price)
  {
    var deficit = playersResources - price;
    deficit.RemovePositiveValues();
    return deficit;
  }

  public bool EnoughResource(Sprite sprite, int count)
  {
    if (!playersResources.ContainsKey(sprite))
      return false;

    return playersResources[sprite] >= count;
  }

  public bool PayPrice(ResourceList price)
  {
    if (!EnoughResources(price))
      return false;

    // Removal happens only after the affordability check passed. Shown non-base items are then
    // taken out of the inventory by their negative amount, while base resources appear through the
    // refreshed texts.
    playersResources.RemResourceList(price);
    foreach (var item in price)
    {
      if (!ResourceList.IsNeedShow(item.Key))
        continue;
      if (ResourceList.isBase(item.Key))
        continue;
      CUIinventory.ChangeInventoryObject(item.Key, -item.Value);
    }
    UpdateResourceStrings();
    return true;
  }

  public ResourceList UseAllIncomeResourcesBonus(ResourceList incom)
  {
    // Works on a copy, so the caller's list is unchanged. Percent bonuses apply first, then flat
    // bonuses apply to positive amounts only: 30 wood with 10 percent and +5 gives 30*110/100 =
    // 33, then 38. Integer division drops fractions, so 5 with 10 percent stays 5.
    ResourceList newRes = incom.Copy();
    foreach (var bonus_res in bonus_income_resource_percent.Keys)
    {
      if (newRes.ContainsKey(bonus_res))
        newRes[bonus_res] = (newRes[bonus_res] * (bonus_income_resource_percent[bonus_res] + 100)) / 100;
    }
    foreach (var bonus_res in bonus_income_resource.Keys)
    {
      if (newRes.ContainsKey(bonus_res) && newRes[bonus_res] > 0)
        newRes[bonus_res] += bonus_income_resource[bonus_res];
    }
    return newRes;
  }

  public int UseAllIncomeResourcesBonus(Sprite res, int count)
  {
    if (res == null)
      return count;
    // Uses the same formula as the list overload, except that the flat bonus is added even when
    // count is zero or negative.
    return (count * (bonus_income_resource_percent[res] + 100)) / 100 + bonus_income_resource[res];
  }

  public void AddBonusIncomeResource(Sprite sprite, int count)
  {
    if (sprite == null)
      return;
    bonus_income_resource.AddResource(sprite, count);
  }

  public void AddBonusIncomeResourcePercent(Sprite sprite, int count)
  {
    bonus_income_resource_percent.AddResource(sprite, count);
  }

  public void OnAfterDeserialize()
  {
    // Unity calls this after the component's serialized data is loaded. It publishes the Inspector
    // array to the static ResourceList.BaseResources, which UpdateResourceStrings and AddRandomRes
    // read.
    ResourceList.BaseResources = BaseResources;
  }

  public void MoveToScene(string button_name)
  {
    // Every exit first records MapScene under AfterCartooneScene. continue_button goes to the next
    // cartoon, or to MapScene when none is set; Restart reloads this scene; any other button name
    // is used as a scene name.
    ProfileManager.SetString("AfterCartooneScene", "MapScene");
    if (button_name == "continue_button")
    {
      if (CLevelConfig.Instance.next_cartoon != "")
      {
        SceneManager.Instance.MoveToScene(CLevelConfig.Instance.next_cartoon);
      }
      else
      {
        SceneManager.Instance.MoveToScene("MapScene");
      }
    }
    else if (button_name == "Restart")
    {
      SceneManager.Instance.RestartScene();
    }
    else
    {
      SceneManager.Instance.MoveToScene(button_name);
    }
  }

  public void ShowDanger(Point dangerPoint)
  {
    // Only the first object at the point with a positive DangerWeight is alarmed. When there is
    // none, nothing happens.
    var blocker = dangerPoint.objects.Find((obj) => obj.DangerWeight > 0);
    if (blocker)
      blocker.StartAlarm();
  }

  public void OnBeforeSerialize()
  { }

  [SerializeField]
  internal MonoBehaviour DeathEnemyAnimationPrefab;

  private void OnDestroy()
  {
    Instance = null;
  }

  internal bool Discount;
}
}

/*
 * Base class for loading steps. Each item runs its own coroutine, reports real and pretend
 * progress, and may wait for other items to finish before it starts. Items without dependencies
 * start in Start. The others listen to the static completion event and start once every dependency
 * is complete or needs no loading. Static handlers, registered once for all items, turn the
 * weighted progress of every listed item into the overall LoadingRate and PretendLoadingRate,
 * raise AllItemsLoadingCompleteEvent once all items are Completed, and log the timing of each item
 * and of the whole run.
 */
using Assets.CustomAssets.Scripts.Foundation.Common;
using Assets.CustomAssets.Scripts.Foundation.TrackUtil;
using Assets.CustomAssets.Scripts.Foundation.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.LoadingProgress
{
public abstract class LoadingItemBase : MonoBehaviour
{
  public enum EStatus
  {
    Unknown = 0,
    Start = 1,
    Completed = 2,
    Error = 3,
  }

  public static Action<LoadingItemBase> LoadingBeginEvent = null;
  public static Action<LoadingItemBase> LoadingCompleteEvent = null;
  public static Action AllItemsLoadingCompleteEvent = null;
  public static Action<LoadingItemBase> LoadingProgressChangeEvent = null;
  public static Action<LoadingItemBase> PretendLoadingProgressChangeEvent = null;

  [SerializeField]
  protected List<LoadingItemBase> DependLoadingItemList;

  /// <summary>
  /// Weight of this item in the overall rates; StartProgress adds it to AllRate.
  /// </summary>
  [SerializeField]
  protected int LoadingIntervalRelativeRate;
    /// <summary>
    /// Seconds over which pretend progress climbs linearly; LoadingWaitTimeItem also uses it as its
    /// wait length.
    /// </summary>
    [SerializeField]
    protected float PretendTimer = 3f;
    [SerializeField]
    protected float PretendMax = 0.95f;
    [SerializeField]
    protected bool NeedPretend = true;

    /// <summary>
    /// Each OnEnable adds the item; OnDisable does not remove it, and only OnRestartGame clears the
    /// list.
    /// </summary>
    protected static List<LoadingItemBase> AllLoadingItemBases = new List<LoadingItemBase>();
    protected float LoadingProgressField;
  protected float PretendLoadingProgressField;

  public EStatus Status
  {
    get;
    set;
  }

  /// <summary>
  /// Only Completed reports that no loading is needed; Unknown, Start and Error all need it.
  /// </summary>
  public virtual bool NeedLoading
  {
    get
    {
      switch (Status)
      {
        case EStatus.Unknown:
        case EStatus.Start:
        case EStatus.Error:
          return true;
        default:
          return false;
      }
    }
  }

  public static float LoadingRate
  {
    get;
    private set;
  }

  public static float PretendLoadingRate
  {
    get;
    private set;
  }

  private bool _startLoading;
  private float _loadingTimer;
  private static bool _registerLoadingProgressChangeEvent;
  /// <summary>
  /// Counts frames while loading and is used only in the completion log.
  /// </summary>
  private int _frames;

  public string ProgressText
  {
    get;
    set;
  }

  public virtual float LoadingProgress
  {
    get
    {
      return LoadingProgressField;
    }
    protected set
    {
      Utility.SetValueAndSendChangeEvent(value, ref LoadingProgressField, () =>
      {
        Utility.SafePostEvent(LoadingProgressChangeEvent, this);
      });
    }
  }

  public virtual float PretendLoadingProgress
  {
    get
    {
      return PretendLoadingProgressField;
    }
    set
    {
      Utility.SetValueAndSendChangeEvent(value, ref PretendLoadingProgressField, () =>
      {
        Utility.SafePostEvent(PretendLoadingProgressChangeEvent, this);
      });
    }
  }

  private static readonly Dictionary<string, KeyValuePair<float, float>> LoadingItemStartEndTimePair = new Dictionary<string, KeyValuePair<float, float>>();

  protected abstract IEnumerator ActualLoadingCoroutine();

  protected virtual void Update()
  {
    if (!_startLoading ||
            Status == EStatus.Completed)
    {
      return;
    }
    ++_frames;
    // Example: with PretendTimer 3 and PretendMax 0.95, pretend progress is 0.5 after 1.5 seconds
    // and is capped at 0.95 until the timer passes 3.
    if (_loadingTimer < PretendTimer)
    {
      _loadingTimer += Time.deltaTime;
      PretendLoadingProgress = Mathf.Min(PretendMax, _loadingTimer / PretendTimer);
    }
    else
    {
      // Past the timer, each frame closes 10% of the remaining gap, for example 0.95, then 0.955,
      // then 0.9595. It approaches 1 but reaches it only when the coroutine sets 1.
      PretendLoadingProgress = (1 - PretendLoadingProgress) * 0.1f + PretendLoadingProgress;
    }
  }

  public void StartProgress()
  {
    // A completed item resets its pretend progress and adds no weight, so AllRate sums the weights
    // of unfinished items only.
    if (Status == EStatus.Completed)
    {
      PretendLoadingProgress = 0;
      return;
    }
    LoadingItemsManagerBase.AllRate += LoadingIntervalRelativeRate;
  }

  protected virtual void OnEnable()
  {
    // The static flag makes the shared static handlers subscribe once for all items, not once per
    // item.
    if (!_registerLoadingProgressChangeEvent)
    {
      LoadingProgressChangeEvent += OnLoadingProgressChangeEvent;
      PretendLoadingProgressChangeEvent += OnPretendLoadingProgressChangeEvent;
      _registerLoadingProgressChangeEvent = true;
    }
    AllLoadingItemBases.Add(this);

    // Only items with dependencies listen for completions and register the restart callback.
    if (IsDependLoadingItemListNullOrEmpty())
    {
      return;
    }
    LoadingCompleteEvent += OnLoadingCompleteEvent;
    ProgressText = string.Empty;
    NoObjSingleton<RestartStrategy>.Instance.RegRestartCallback(OnRestartGame);
  }

  protected virtual void OnDisable()
  {
    // The shared handlers are removed only when no other enabled and active item is left in the
    // list.
    if (_registerLoadingProgressChangeEvent &&
        !AllLoadingItemBases.Any(item => item != this && item != null && item.isActiveAndEnabled))
    {
      _registerLoadingProgressChangeEvent = false;
      LoadingProgressChangeEvent -= OnLoadingProgressChangeEvent;
      PretendLoadingProgressChangeEvent -= OnPretendLoadingProgressChangeEvent;
    }

    if (IsDependLoadingItemListNullOrEmpty())
    {
      return;
    }
    LoadingCompleteEvent -= OnLoadingCompleteEvent;
  }

  protected virtual void Start()
  {
    if (IsDependLoadingItemListNullOrEmpty())
    {
      StartCoroutine(LoadingCoroutine());
    }
  }

  private bool IsDependLoadingItemListNullOrEmpty()
  {
    return DependLoadingItemList == null || DependLoadingItemList.Count == 0;
  }

  private void OnLoadingCompleteEvent(LoadingItemBase loadingItem)
  {
    // Once loading has begun, later completions are ignored so the coroutine cannot start a second
    // time.
    if (_startLoading)
    {
      return;
    }
    if (!DependLoadingItemList.Contains(loadingItem))
    {
      return;
    }
    // A dependency counts as met if it needs no loading, such as an asset bundle already recorded
    // in PlayerPrefs, or if its Status is Completed.
    if (DependLoadingItemList.All(item => !item.NeedLoading || item.Status == EStatus.Completed))
    {
      StartCoroutine(LoadingCoroutine());
    }
  }

  private static float? _firstItemStartTime;

  private IEnumerator LoadingCoroutine()
  {
    // The first item to start marks the start of the run and clears the previous run's timings;
    // the all-complete handler resets the mark to null.
    if (_firstItemStartTime == null)
    {
      _firstItemStartTime = Time.realtimeSinceStartup;
      LoadingItemStartEndTimePair.Clear();
    }
    var startT = Time.realtimeSinceStartup;
    _startLoading = true;
    // Status becomes Start only one frame after _startLoading turns on.
    yield return null;
    Status = EStatus.Start;
    _loadingTimer = 0;

    // A shared counter, reset by the manager's StartProgress, numbers the items in start order;
    // for example, the third item becomes "03", giving a tracking name like "03_<name>_0St".
    int loadingItemIndex = ++LoadingItemsManagerBase.LoadingItemIndex;
    string loadingItemIndexStr = loadingItemIndex.ToString("00");
    Utility.SafePostEvent(LoadingBeginEvent, this);

    EDebug.Log("$$$ LoadingItem start: " + this.name);
    string startEventName = loadingItemIndexStr + "_" + this.name + "_0St";
    TrackController.Track(TrackCategory.LOADING_ITEM, startEventName);

    var start = System.DateTime.Now;

    // Runs the subclass work as a nested coroutine; if it throws, the steps below never run and
    // completion is not posted.
    yield return ActualLoadingCoroutine();

    var span = (DateTime.Now - start);

    EDebug.Log("$$$ LoadingItem complete: " + this.name + " Frames: " + _frames + " Timer: " + span.TotalMilliseconds);

    string endEventName = loadingItemIndexStr + "_" + this.name + "_1Ed";
    TrackController.Track(TrackCategory.LOADING_ITEM, endEventName);

    Utils.CommonUtils.SendLog(gameObject.name.ToLower(), "consume_time", ((int)span.TotalMilliseconds).ToString());

    // The progress setters run before Status becomes Completed. The explicit posts one frame later
    // run the rate handlers again with this item already Completed, so the all-complete check can
    // succeed.
    LoadingProgress = 1f;
    PretendLoadingProgress = 1.0f;
    Status = EStatus.Completed;
    yield return null;
    Utility.SafePostEvent(LoadingProgressChangeEvent, this);
    Utility.SafePostEvent(PretendLoadingProgressChangeEvent, this);
    Utility.SafePostEvent(LoadingCompleteEvent, this);

    // An item that runs twice in the same timing run, or shares a name, replaces the earlier
    // timing.
    LoadingItemStartEndTimePair[this.name] = new KeyValuePair<float, float>(startT, Time.realtimeSinceStartup);
  }

  private static void OnLoadingProgressChangeEvent(LoadingItemBase loadingItemBase)
  {
    // Example: weights 1 and 3 with AllRate 4 and progress 1 and 0.5 give (1 + 1.5) / 4 = 0.625.
    LoadingRate = AllLoadingItemBases.Sum(loadingItem =>
    {
      return loadingItem.LoadingProgress * loadingItem.LoadingIntervalRelativeRate;
    }) / LoadingItemsManagerBase.AllRate;
    // Any listed item that is not Completed, whether enabled or not, holds back the all-complete
    // event and the timing log.
    if (AllLoadingItemBases.Any(loadingItem => loadingItem.Status != EStatus.Completed))
    {
      return;
    }
    Utility.SafePostEvent(AllItemsLoadingCompleteEvent);
    var endT = Time.realtimeSinceStartup;
    Debug.LogWarning("------All Time:" + _firstItemStartTime + ":" + endT + ":" + (endT - _firstItemStartTime));

    _firstItemStartTime = null;

    foreach (var keyValuePair in LoadingItemStartEndTimePair)
    {
      var start = keyValuePair.Value.Key;
      var end = keyValuePair.Value.Value;

      Debug.LogWarning("------" + keyValuePair.Key + ":" + start + ":" + end + ":" + (end - start));
    }
  }

  private static void OnPretendLoadingProgressChangeEvent(LoadingItemBase loadingItemBase)
  {
    PretendLoadingRate = AllLoadingItemBases.Sum(loadingItem =>
    {
      return loadingItem.PretendLoadingProgress * loadingItem.LoadingIntervalRelativeRate;
    }) / LoadingItemsManagerBase.AllRate;
  }

  /// <summary>
  /// Resets the shared statics for a restart; AllRate goes back to 1 and the item list and event
  /// subscribers are emptied.
  /// </summary>
  private static void OnRestartGame()
  {
    PretendLoadingRate = 0;
    LoadingRate = 0;
    LoadingItemsManagerBase.AllRate = 1;
    AllLoadingItemBases.Clear();
    LoadingBeginEvent = null;
    LoadingCompleteEvent = null;
    AllItemsLoadingCompleteEvent = null;
    LoadingProgressChangeEvent = null;
    _registerLoadingProgressChangeEvent = false;
  }
}
}

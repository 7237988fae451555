/*
 * Tracks story progress in static state that a single MonoBehaviour instance fills: completed acts
 * and seen recaps, the active story state and sequence, and the pending and active objectives.
 * OrderedAwake copies serialized data into statics, counts acts and picks the starting sequence.
 * It then starts an Addressables load, and the coroutine for that load sets up objectives before
 * it signals the initializer callback. Each tracked item registers an event-based condition list,
 * and its callback removes the item from its collection and disposes the list once it is resolved.
 * OnDestroy unsubscribes everything and nulls the statics, so a later instance starts over.
 */
using System.Collections;
using System.Collections.Generic;
using LB_Utility.Unity;
using ELLEDEX.DataConditions;
using ELLEDEX.Environment;
using ELLEDEX.GameState;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.SaveLoad;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using InitializationCallback = LB_Utility.Unity.OrderedInitializer.InitializationCallback;

namespace ELLEDEX.World.Story
{
  /// <summary>
  /// Singleton that holds all relevant story information.
  /// </summary>
  public class StoryStateHandler : MonoBehaviour, IOrderedInitializable
  {
    #region external interface

    public enum StoryState
    {
      Intro,
      Tutorial,
      PostTutorial,
      GetFirstModifier,
      SecretHideoutIntro,
      GetSecondModifier,
      ActivateSecondModifier,
      GetThirdModifier,
      ActivateThirdModifier,
      DefeatPrince,
      Epilogue
    }


    /// <summary>
    /// Triggers when the active story state changes.
    /// </summary>
    public static event StoryStateChangedEvent OnStoryStateChanged;
    public delegate void StoryStateChangedEvent(StoryStateData _activeStoryState);
    /// <summary>
    /// Raised with true for each act unlocked through a milestone, and with false once the seen
    /// count catches up with the unlocked count. All listeners are dropped once every act recap has
    /// been seen.
    /// </summary>
    public static event HasUnseenStoryActChangedEvent OnHasUnseenStoryActChanged;
    public delegate void HasUnseenStoryActChangedEvent(bool _bHasAnyUnseen);
    /// <summary>
    /// Raised with null when the active sequence's conditions stop holding. Listeners are cleared
    /// on destroy.
    /// </summary>
    public static event StorySequenceChangedEvent OnActiveStorySequenceChanged;
    public delegate void StorySequenceChangedEvent(StorySequence_SO _activeStorySequenceSO);


    /// <summary>
    /// Returns the controller singleton. May be <c>null</c> if no instance has been initialized yet.
    /// </summary>
    public static StoryStateHandler Instance
    {
      get;
      private set;
    }
    
    /// <summary>
    /// Null while no instance exists, because it reads the instance's serialized array.
    /// </summary>
    public static StoryAct_SO[] arStoryActs => Instance?.m_arStoryActs;
    /// <summary>
    /// Null until the objective assets have loaded, and null again after destroy.
    /// </summary>
    public static HashSet<StoryObjective_SO> ActiveStoryObjectives => s_hashActiveStoryObjectives;


    /// <summary>
    /// Copied into s_storyFlowSO during OrderedAwake, so that static members can read the story
    /// states.
    /// </summary>
    [SerializeField]
    private StoryStateFlow_SO m_storyFlowSO;
    /// <summary>
    /// Order matters: the save logic treats entry i as the act that follows entry i-1.
    /// </summary>
    [SerializeField]
    private StoryAct_SO[] m_arStoryActs;
    /// <summary>
    /// Later entries win when the starting sequence is picked, and null entries are skipped.
    /// </summary>
    [SerializeField]
    private StorySequence_SO[] m_arStorySequences;
    /// <summary>
    /// Addressables label under which every StoryObjective_SO is loaded.
    /// </summary>
    [SerializeField]
    private AssetLabelReference m_objectiveAssetLabel;

    /// <summary>
    /// Counts acts whose completion conditions were met at init, plus each act later unlocked
    /// through its milestone.
    /// </summary>
    private static int s_iUnlockedStoryActs;
    private static int s_iSeenStoryActs;
    /// <summary>
    /// Maps an unlock milestone to the act it unlocks, for acts not yet completed. It is null once
    /// no locked act remains.
    /// </summary>
    private static Dictionary<ProgressionMilestoneBase_SO, StoryAct_SO> s_dictLockedStoryActMilestones;
    private static StoryStateFlow_SO s_storyFlowSO;
    private static StoryStateData s_activeStoryState;
    /// <summary>
    /// Maps each watched state's condition list to that state's index in
    /// s_storyFlowSO.arStoryStates.
    /// </summary>
    private static Dictionary<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, int> s_dictRemainingStoryStates;
    private static StorySequence_SO s_activeStorySequence;
    /// <summary>
    /// Maps each watched sequence's condition list to its index in m_arStorySequences. Removing an
    /// entry means that sequence can no longer become active.
    /// </summary>
    private static Dictionary<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, int> s_dictRemainingStorySequences;
    /// <summary>
    /// Guards the lazy init in ActiveStorySequence. It is reset on dispose so that a new instance
    /// picks its sequence again.
    /// </summary>
    private static bool s_bStorySequencesInitialized;
    /// <summary>
    /// Released in DisposeStoryObjectives.
    /// </summary>
    private static AsyncOperationHandle<IList<StoryObjective_SO>> s_loadObjectiveHandle;
    private static IList<StoryObjective_SO> s_liStoryObjectives;
    /// <summary>
    /// Objectives waiting for their start conditions. Removing one from this set is what prevents
    /// it from starting twice.
    /// </summary>
    private static HashSet<StoryObjective_SO> s_hashPendingStoryObjectives;
    /// <summary>
    /// Objectives that have started and are waiting for their finish conditions.
    /// </summary>
    private static HashSet<StoryObjective_SO> s_hashActiveStoryObjectives;


    /// <summary>
    /// Tears down every static and subscription so that nothing outlives this instance. Clearing
    /// Instance last keeps it readable while the dispose calls run.
    /// </summary>
    private void OnDestroy()
    {
      SaveLoadManager.OnBeforeSaveProgressionToStorage -= OnBeforeSaveProgressionToStorage;

      s_storyFlowSO = null;
      DisposeStoryStates();
      DisposeStoryActUnlockTracking();
      DisposeStoryActSeenTracking();
      DisposeStorySequences();
      DisposeStoryObjectives();

      Instance = null;
    }

    /// <summary>
    /// Instance must be set first because InitializeActiveStorySequence reads
    /// Instance.m_arStorySequences. The story state is not built here; it is created lazily on the
    /// first read of ActiveStoryState. The initializer callback is only invoked once the objective
    /// load finishes.
    /// </summary>
    public void OrderedAwake(InitializationCallback _finishedCallback)
    {
      Instance = this;
      s_storyFlowSO = m_storyFlowSO;

      InitializeSeenStoryActs();
      InitializeActiveStorySequence();
      LoadObjectiveAssets(_finishedCallback);

      SaveLoadManager.OnBeforeSaveProgressionToStorage += OnBeforeSaveProgressionToStorage;
    }

    /// <summary>
    /// Needs no start work, so it completes immediately.
    /// </summary>
    public void OrderedStart(InitializationCallback _finishedCallback)
    {
      _finishedCallback?.Invoke();
    }

    #region story acts

    /// <summary>
    /// Counts completed and seen acts, and records each incomplete act under its unlock milestone.
    /// Each event is subscribed only when there is something left to track.
    /// </summary>
    private void InitializeSeenStoryActs()
    {
      s_iUnlockedStoryActs = 0;
      s_iSeenStoryActs = 0;
      for (int i = 0; i < m_arStoryActs.Length; ++i)
      {
        StoryAct_SO storyAct = m_arStoryActs[i];
        if (storyAct.bCompletionConditionsMet())
        {
          ++s_iUnlockedStoryActs;
        }
        else
        {
          s_dictLockedStoryActMilestones ??= new();
          // If two acts share a milestone, the later act replaces the earlier one in the map.
          s_dictLockedStoryActMilestones[storyAct.UnlockConditionMilestoneSO] = storyAct;
        }

        if (ProgressionSaveData.bHasSeenStoryActRecap(storyAct.strGuid))
          ++s_iSeenStoryActs;
      }

      if (s_dictLockedStoryActMilestones != null)
      {
        ProgressionSaveData.OnProgressionMilestoneUnlocked += OnProgressionMilestoneUnlocked;
      }
      if (s_iSeenStoryActs < m_arStoryActs.Length)
      {
        ProgressionSaveData.OnStoryActRecapSeen += OnStoryActRecapSeen;
      }
    }

    /// <summary>
    /// Every seen recap counts, and the act it belongs to is not checked.
    /// </summary>
    private void OnStoryActRecapSeen(string _)
    {
      ++s_iSeenStoryActs;
      if (!bHasAnyUnseenStoryActs())
      {
        OnHasUnseenStoryActChanged?.Invoke(false);
      }

      // Once every act recap has been seen, the event is unhooked and the unseen-change listeners
      // are cleared.
      if (s_iSeenStoryActs == m_arStoryActs.Length)
      {
        DisposeStoryActSeenTracking();
      }
    }

    /// <summary>
    /// Milestones that are not in the locked map are ignored. Remove both checks membership and
    /// consumes the entry, so a repeated milestone cannot unlock the same act twice.
    /// </summary>
    private static void OnProgressionMilestoneUnlocked(ProgressionMilestoneBase_SO _milestoneSO)
    {
      if (s_dictLockedStoryActMilestones == null || !s_dictLockedStoryActMilestones.Remove(_milestoneSO))
        return;

      ++s_iUnlockedStoryActs;
      OnHasUnseenStoryActChanged?.Invoke(true);
      // Unsubscribes as soon as the last locked act has been unlocked.
      if (s_dictLockedStoryActMilestones.Count == 0)
      {
        DisposeStoryActUnlockTracking();
      }
    }

    private static void DisposeStoryActUnlockTracking()
    {
      s_dictLockedStoryActMilestones = null;
      ProgressionSaveData.OnProgressionMilestoneUnlocked -= OnProgressionMilestoneUnlocked;
    }

    private void DisposeStoryActSeenTracking()
    {
      ProgressionSaveData.OnStoryActRecapSeen -= OnStoryActRecapSeen;
      OnHasUnseenStoryActChanged = null;
    }

    /// <summary>
    /// For example, 3 unlocked and 2 seen returns true; 3 and 3 returns false.
    /// </summary>
    public static bool bHasAnyUnseenStoryActs()
    {
      return s_iSeenStoryActs < s_iUnlockedStoryActs;
    }

    /// <summary>
    /// Saves the act that follows the last completed one. For example, with 3 acts where act 0 is
    /// complete and act 1 is not: i=2 checks act 1 and skips it, then i=1 checks act 0 and saves
    /// act 1's guid. If no act is complete, or there is only one act, act 0's guid is saved.
    /// </summary>
    private void OnBeforeSaveProgressionToStorage()
    {
      // determine last fulfilled story act
      string strStoryActGuid = null;
      // The loop stops at 1 because it inspects the act at i-1. Null entries count as not
      // completed.
      for (int i = m_arStoryActs.Length - 1; i >= 1; --i)
      {
        StoryAct_SO storyActSO = m_arStoryActs[i - 1];
        if (storyActSO == null || !storyActSO.bCompletionConditionsMet())
          continue;

        strStoryActGuid = m_arStoryActs[i].strGuid;
        break;
      }
      if (string.IsNullOrEmpty(strStoryActGuid))
      {
        strStoryActGuid = m_arStoryActs[0].strGuid;
      }

      // save it
      SaveLoadManager.Instance.SaveProgressionData("CurrentStoryAct", strStoryActGuid);
    }

    #endregion

    #region story state

    /// <summary>
    /// Walks the states from last to first. The highest-index state whose conditions hold becomes
    /// active, and every higher state is watched through its index. For example, with 4 states
    /// where state 1 holds: states 3 and 2 are watched, state 1 becomes active and state 0 is never
    /// looked at. If no state holds, the active state stays null, so every read of ActiveStoryState
    /// runs this again.
    /// </summary>
    public static StoryStateData InitializeStoryState()
    {
      if (GameStateManager.bStoryEnabled)
      {
        for (int i = s_storyFlowSO.arStoryStates.Length - 1; i >= 0; --i)
        {
          StoryStateData storyStateData = s_storyFlowSO.arStoryStates[i];
          if (storyStateData.bConditionsMet())
          {
            // Goes through the setter, so OnStoryStateChanged fires.
            ActiveStoryState = storyStateData;
            break;
          }

          s_dictRemainingStoryStates ??= new();
          s_dictRemainingStoryStates[storyStateData.StateConditions] = i;
          storyStateData.StateConditions.bInitializeConditionsEventBased(ProgressionMilestoneDataConditionList.s_mockCheckTarget, OnStoryStateConditionsChanged);
        }
      }

      return s_activeStoryState;
    }

    /// <summary>
    /// Ignores false results and lists that are no longer tracked. A watched state becomes active
    /// as soon as its conditions hold, and its list is then unhooked and disposed.
    /// </summary>
    private static void OnStoryStateConditionsChanged(GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet)
    {
      if (!_bConditionsMet || !s_dictRemainingStoryStates.TryGetValue(_conditionList, out int iStoryStateIndex))
        return;

      s_dictRemainingStoryStates.Remove(_conditionList);
      _conditionList.DisableEventBasedConditionStateChange();
      _conditionList.Dispose();
      ActiveStoryState = s_storyFlowSO.arStoryStates[iStoryStateIndex];
    }

    /// <summary>
    /// Clears the field directly, so OnStoryStateChanged does not fire.
    /// </summary>
    private static void DisposeStoryStates()
    {
      if (s_dictRemainingStoryStates != null)
      {
        foreach ((GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> conditionList, int _) in s_dictRemainingStoryStates)
        {
          conditionList.DisableEventBasedConditionStateChange();
          conditionList.Dispose();
        }
        s_dictRemainingStoryStates = null;
      }

      s_activeStoryState = null;
    }

    public static StoryStateData ActiveStoryState
    {
      get
      {
        // Lazy init only runs when the story is enabled. Otherwise null is returned.
        if (s_activeStoryState == null && GameStateManager.bStoryEnabled)
        {
          // lazy init in case there are no valid states
          s_activeStoryState = InitializeStoryState();
        }
        return s_activeStoryState;
      }
      private set
      {
        if (s_activeStoryState != value)
        {
          s_activeStoryState = value;
          // ActiveStoryState is read again here, after the field has been set, so the log shows
          // the new state.
          LB_Utility.Unity.DebugHelper.Log($"Active Story State set to {ActiveStoryState.eStoryState}", LB_Utility.Unity.LogPrefix.Progression);
          OnStoryStateChanged?.Invoke(s_activeStoryState);
        }
      }
    }

    #endregion

    #region story sequences

    /// <summary>
    /// Subscribes the listener and returns the current sequence, so the caller can sync without
    /// waiting for the next change. Reading the sequence may run the lazy init.
    /// </summary>
    public static StorySequence_SO AddActiveStorySequenceChangedListener(StorySequenceChangedEvent _eventListener)
    {
      if (_eventListener != null)
        OnActiveStorySequenceChanged += _eventListener;

      return ActiveStorySequence;
    }

    /// <summary>
    /// Walks the sequences from last to first and stops at the first whose conditions hold. Unlike
    /// story states, the condition list is registered before the check. The chosen sequence is
    /// therefore tracked as well and can be deactivated once its conditions stop holding. Sequences
    /// below the chosen index are never registered.
    /// </summary>
    private static StorySequence_SO InitializeActiveStorySequence()
    {
      if (GameStateManager.bStoryEnabled)
      {
        for (int i = Instance.m_arStorySequences.Length - 1; i >= 0; --i)
        {
          StorySequence_SO storySequenceSO = Instance.m_arStorySequences[i];

          if (storySequenceSO == null)
            continue;

          s_dictRemainingStorySequences ??= new();
          s_dictRemainingStorySequences[storySequenceSO.ConditionList] = i;
          storySequenceSO.ConditionList.bInitializeConditionsEventBased(ProgressionMilestoneDataConditionList.s_mockCheckTarget, 
                                                                        (conditionList, bConditionsMet) =>
                                                                          OnStorySequenceConditionsChanged(storySequenceSO, conditionList, bConditionsMet));

          if (storySequenceSO.bConditionsMet())
          {
            SetActiveStorySequence(storySequenceSO);
            break;
          }
        }
      }
      // Set before returning, so the ActiveStorySequence read below returns the field instead of
      // recursing.
      s_bStorySequencesInitialized = true;

      return ActiveStorySequence;
    }

    private static void OnStorySequenceConditionsChanged(StorySequence_SO _sequenceSO, GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet)
    {
      // Lists that are no longer tracked are ignored, including those of sequences that were
      // replaced or deactivated.
      if (!s_dictRemainingStorySequences.TryGetValue(_conditionList, out int iStorySequenceIndex))
        return;

      // Only the active sequence reacts to losing its conditions. It is disposed, and null is
      // published.
      if (!_bConditionsMet)
      {
        if (_sequenceSO == ActiveStorySequence)
        {
          DisposeActiveStorySequence();
          ActiveStorySequence = null;
        }
        return;
      }

      // Any tracked sequence whose conditions become true replaces the current one, whatever its
      // index.
      SetActiveStorySequence(Instance.m_arStorySequences[iStorySequenceIndex]);
    }

    /// <summary>
    /// Stops tracking the active sequence for good and undoes its forced daytime.
    /// </summary>
    private static void DisposeActiveStorySequence()
    {
      s_dictRemainingStorySequences.Remove(ActiveStorySequence.ConditionList);
      ActiveStorySequence.ConditionList.DisableEventBasedConditionStateChange();
      ActiveStorySequence.ConditionList.Dispose();

      if (ActiveStorySequence.bForceDaytime)
      {
        DaytimeManager.s_eForcedDaytime = null;
      }
    }

    /// <summary>
    /// Every remaining list, including the active sequence's, is unhooked. The setter then
    /// publishes null before the listeners are cleared.
    /// </summary>
    private static void DisposeStorySequences()
    {
      if (s_dictRemainingStorySequences != null)
      {
        foreach ((GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> conditionList, int _) in s_dictRemainingStorySequences)
        {
          conditionList.DisableEventBasedConditionStateChange();
          conditionList.Dispose();
        }
        s_dictRemainingStorySequences = null;
      }

      ActiveStorySequence = null;
      OnActiveStorySequenceChanged = null;
      s_bStorySequencesInitialized = false;
    }

    /// <summary>
    /// The setter publishes only real changes. Use SetActiveStorySequence, which also handles
    /// disposal and forced daytime.
    /// </summary>
    public static StorySequence_SO ActiveStorySequence
    {
      get
      {
        if (!s_bStorySequencesInitialized)
        {
          // lazy init in case there are no valid sequences
          s_activeStorySequence = InitializeActiveStorySequence();
        }

        return s_activeStorySequence;
      }
      private set
      {
        if (s_activeStorySequence != value)
        {
          s_activeStorySequence = value;
          LB_Utility.Unity.DebugHelper.Log($"Active Story Sequence set to {s_activeStorySequence?.name}.", LB_Utility.Unity.LogPrefix.Progression);
          OnActiveStorySequenceChanged?.Invoke(s_activeStorySequence);
        }
      }
    }

    /// <summary>
    /// Disposes the previous sequence first, so it can never be re-activated, and then publishes
    /// the new one. Listeners run before the new forced daytime is written. Passing null clears the
    /// active sequence.
    /// </summary>
    public static void SetActiveStorySequence(StorySequence_SO _storySequenceSO)
    {
      if (s_activeStorySequence != null)
      {
        DisposeActiveStorySequence();
      }

      ActiveStorySequence = _storySequenceSO;

      if (s_activeStorySequence != null && s_activeStorySequence.bForceDaytime)
      {
        DaytimeManager.s_eForcedDaytime = s_activeStorySequence.eForcedDaytime;
      }
    }

    #endregion

    #region objectives

    /// <summary>
    /// The handle is kept in a static so that DisposeStoryObjectives can release it.
    /// </summary>
    private void LoadObjectiveAssets(InitializationCallback _finishedCallback)
    {
      s_loadObjectiveHandle = Addressables.LoadAssetsAsync<StoryObjective_SO>(m_objectiveAssetLabel, null);
      StartCoroutine(coroWaitForObjectiveAssetLoad(_finishedCallback));
    }

    private IEnumerator coroWaitForObjectiveAssetLoad(InitializationCallback _finishedCallback)
    {
      // Polls once per frame until the load completes.
      while (!s_loadObjectiveHandle.IsDone)
        yield return null;

      if (s_loadObjectiveHandle.Status == AsyncOperationStatus.Failed)
      {
        Debug.LogError("Failed to load Story Objectives!", this);
      }
      // On a failed load a null result becomes an empty list, so initialization still runs and the
      // callback still fires.
      s_liStoryObjectives = s_loadObjectiveHandle.Result ?? new List<StoryObjective_SO>();
      InitializeStoryObjectives();

      _finishedCallback?.Invoke();
    }

    /// <summary>
    /// Null and finished objectives are skipped. The rest either start at once or wait on their
    /// start conditions in the pending set.
    /// </summary>
    private static void InitializeStoryObjectives()
    {
      s_hashPendingStoryObjectives = new();
      s_hashActiveStoryObjectives = new();
      for (int i = 0; i < s_liStoryObjectives.Count; i++)
      {
        StoryObjective_SO objectiveSO = s_liStoryObjectives[i];

        if (objectiveSO == null || objectiveSO.bIsFinished())
          continue;
        
        if (objectiveSO.bCanStart())
        {
          StartObjective(objectiveSO);
        }
        else
        {
          objectiveSO.StartConditions.bInitializeConditionsEventBased(
            (conditionList, bConditionsMet) => OnObjectiveStartConditionStateChanged(objectiveSO, conditionList, bConditionsMet)
          );
          s_hashPendingStoryObjectives.Add(objectiveSO);
        }        
      }
    }

    private static void OnObjectiveStartConditionStateChanged(StoryObjective_SO _objectiveSO, GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet)
    {
      // Requires both a true result and a successful removal from the pending set, so the
      // objective starts at most once.
      if (!_bConditionsMet || !s_hashPendingStoryObjectives.Remove(_objectiveSO))
        return;
      
      _conditionList.DisableEventBasedConditionStateChange();
      _conditionList.Dispose();
      // Rechecked because the objective may have been finished while it was pending.
      if(!_objectiveSO.bIsFinished())
        StartObjective(_objectiveSO);
    }

    /// <summary>
    /// Watches the finish conditions and raises OnStoryObjectiveStarted.
    /// </summary>
    private static void StartObjective(StoryObjective_SO _objectiveSO)
    {
      s_hashActiveStoryObjectives.Add(_objectiveSO);
      _objectiveSO.FinishConditions.bInitializeConditionsEventBased(
        (conditionList, bConditionsMet) => OnObjectiveFinishConditionStateChanged(_objectiveSO, conditionList, bConditionsMet)
      );
      LB_Utility.Unity.DebugHelper.Log($"Starting {_objectiveSO.name}.", LB_Utility.Unity.LogPrefix.Progression);
      OnStoryObjectiveStarted?.Invoke(_objectiveSO);
    }

    private static void OnObjectiveFinishConditionStateChanged(StoryObjective_SO _objectiveSO, GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet)
    {
      // Removal from the active set ensures the finish is handled at most once.
      if (!_bConditionsMet || !s_hashActiveStoryObjectives.Remove(_objectiveSO))
        return;
      LB_Utility.Unity.DebugHelper.Log($"Finished {_objectiveSO.name}.", LB_Utility.Unity.LogPrefix.Progression);
      
      _conditionList.DisableEventBasedConditionStateChange();
      _conditionList.Dispose();
      OnStoryObjectiveFinished?.Invoke(_objectiveSO);
    }

    /// <summary>
    /// Unhooks the start conditions of pending objectives and the finish conditions of active ones,
    /// releases the load handle and drops all objective listeners.
    /// </summary>
    private static void DisposeStoryObjectives()
    {
      if (s_hashPendingStoryObjectives != null)
      {
        foreach (StoryObjective_SO pendingObjective in s_hashPendingStoryObjectives)
        {
          pendingObjective.StartConditions.DisableEventBasedConditionStateChange();
          pendingObjective.StartConditions.Dispose();
        }
        s_hashPendingStoryObjectives = null;
      }

      if (s_hashActiveStoryObjectives != null)
      {
        foreach (StoryObjective_SO activeObjective in s_hashActiveStoryObjectives)
        {
          activeObjective.FinishConditions.DisableEventBasedConditionStateChange();
          activeObjective.FinishConditions.Dispose();
        }
        s_hashActiveStoryObjectives = null;
      }

      s_liStoryObjectives = null;

      Addressables.Release(s_loadObjectiveHandle);

      OnStoryObjectiveStarted = null;
      OnStoryObjectiveFinished = null;
    }

    public delegate void StoryObjectiveEvent(StoryObjective_SO _storyObjectiveSO);

    /// <summary>
    /// Triggers when a story objective is started. This event is only triggered for story objectives that are
    /// started after they have been loaded and initialized. Objectives that already started beforehand will not
    /// invoke this event.
    /// </summary>
    public static event StoryObjectiveEvent OnStoryObjectiveStarted;

    /// <summary>
    /// Triggers when a story objective is finished. This event is only triggered for story objectives that are
    /// started AND finished after they have been loaded and initialized. Objectives that already started beforehand
    /// will not invoke this event.
    /// </summary>
    public static event StoryObjectiveEvent OnStoryObjectiveFinished;

    #endregion

    #endregion
  }
}

/*
 * Provides the fixture base for the story tests and the helpers that assemble conditions,
 * condition lists, states and acts. A test adjusts the fixture's data, then calls StartHandler,
 * which runs the handler and a probe behind an OrderedInitializer; Watch turns a condition into a
 * bool kept current by its list's event callback. Dispose undoes what the test set up: watched
 * lists stop listening, created objects are destroyed newest first, and the static event
 * subscription and forced daytime are reset.
 */
using System;
using System.Collections.Generic;

using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.Environment;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.World.Story;

using LB_Utility.Unity;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

using Xunit;

using static ELLEDEX.World.Story.StoryStateHandler;

//	the handler keeps static state: one test at a time
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace ELLEDEX.World.Tests
{
	/*
		One story scene as the host builds it, new for each test: two acts with milestones; a flow of Intro, then Tutorial once an act is unseen;
		a sequence for Intro and one that holds while an act is unseen and forces night; an objective that starts at once and finishes once an act
		is unseen, and one that starts then. The ordered initializer starts the handler, then a probe. Each test destroys what it made.
	*/
	public abstract class StoryScene : IDisposable
	{
		protected readonly ProgressionMilestoneBase_SO m_milestone1	= ScriptableObject.CreateInstance<ProgressionMilestoneBase_SO>();
		protected readonly ProgressionMilestoneBase_SO m_milestone2	= ScriptableObject.CreateInstance<ProgressionMilestoneBase_SO>();
		protected readonly StoryAct_SO m_act1;
		protected readonly StoryAct_SO m_act2;
		protected readonly StorySequence_SO m_sequenceIntro;
		protected readonly StorySequence_SO m_sequenceNight;
		protected readonly StoryObjective_SO m_objectiveExplore;
		protected readonly StoryObjective_SO m_objectiveRecap;
		/// <summary>
		/// Each state reported by OnStoryStateChanged, in order of arrival.
		/// </summary>
		protected readonly List<StoryState> m_liStateChanges		= new List<StoryState>();
		/// <summary>
		/// Not readonly: a test may replace the flow's entries before calling StartHandler, which
		/// is when they are handed to the handler.
		/// </summary>
		protected StoryStateData[] m_arStates;
		protected StoryStateHandler m_handler;
		protected Probe m_probe;

		/// <summary>
		/// A fresh label per instance: the Addressables stub's catalogue is static and only grows,
		/// so this keeps the handler from loading objectives registered by earlier tests.
		/// </summary>
		private readonly string m_strObjectiveLabel				= Guid.NewGuid().ToString();
		private readonly List<GameObject> m_liCreated				= new List<GameObject>();
		/// <summary>
		/// Lists handed out by Watch, kept so Dispose can stop their event based updates.
		/// </summary>
		private readonly List<ProgressionMilestoneDataConditionList> m_liWatched = new List<ProgressionMilestoneDataConditionList>();


		protected StoryScene()
		{
			m_act1				= Act( m_milestone1 );
			m_act2				= Act( m_milestone2 );
			// Intro has no conditions, so its empty list holds from the start; Tutorial comes to
			// hold once an act is unseen.
			m_arStates			= new[] { State( StoryState.Intro ), State( StoryState.Tutorial, Unseen( HasComparer.Has ) ) };
			m_sequenceIntro		= ScriptableObject.CreateInstance<StorySequence_SO>().SetSerializedField( "m_conditionList", List( With( new StoryStateCondition(), IsComparer.Is, StoryState.Intro ) ) );
			m_sequenceNight		= ScriptableObject.CreateInstance<StorySequence_SO>().SetSerializedField( "m_conditionList", List( Unseen( HasComparer.Has ) ) )
								.SetSerializedField( "m_bForceDaytime", true ).SetSerializedField( "m_eForcedDaytime", DaytimeManager.Daytime.Night );

			// AddStringTable replaces the table stored under this locale and name, so repeating it
			// for each test does not pile up tables.
			LocalizationSettings.AddStringTable( "en", "Objectives", new Dictionary<string, string> { ["Explore"] = "Explore the castle" } );
			m_objectiveExplore	= ScriptableObject.CreateInstance<StoryObjective_SO>().SetSerializedField( "m_finishConditions", List( Unseen( HasComparer.Has ) ) )
								.SetSerializedField( "m_objectiveText", new CustomLocalizedString().SetSerializedField( "m_localizedString", new LocalizedString( "Objectives", "Explore" ) ) );
			m_objectiveRecap	= ScriptableObject.CreateInstance<StoryObjective_SO>().SetSerializedField( "m_startConditions", List( Unseen( HasComparer.Has ) ) )
								.SetSerializedField( "m_finishConditions", List( Range( StoryState.Epilogue, StoryState.Epilogue ) ) );
			// Both objectives go under this instance's label, which StartHandler hands to the
			// handler unless a test passes another.
			Addressables.RegisterAsset( m_objectiveExplore, m_strObjectiveLabel );
			Addressables.RegisterAsset( m_objectiveRecap, m_strObjectiveLabel );

			// The event is static; the matching removal in Dispose keeps earlier fixtures from
			// recording later tests' changes.
			OnStoryStateChanged += OnStateChanged;
		}

		public void Dispose()
		{
			foreach( ProgressionMilestoneDataConditionList list in m_liWatched )
			{
				// Stops each watched list from reacting to later progression changes once this
				// test ends.
				list.DisableEventBasedConditionStateChange();
			}

			for( int i = m_liCreated.Count - 1; i >= 0; --i )
			{
				UnityEngine.Object.Destroy( m_liCreated[i] );
			}

			OnStoryStateChanged				-= OnStateChanged;
			// The night sequence sets this static value, so it is cleared for the next test.
			DaytimeManager.s_eForcedDaytime	= null;
		}

		/// <summary>
		/// A label with nothing registered makes the objective load fail, as the failed load test
		/// needs.
		/// </summary>
		protected void StartHandler( string _strObjectiveLabel = null )
		{
			m_handler	= Create( "StoryStateHandler" ).AddComponent<StoryStateHandler>()
						.SetSerializedField( "m_storyFlowSO", ScriptableObject.CreateInstance<StoryStateFlow_SO>().SetSerializedField( "m_arStoryStates", m_arStates ) )
						.SetSerializedField( "m_arStoryActs", new[] { m_act1, m_act2 } )
						.SetSerializedField( "m_arStorySequences", new[] { m_sequenceIntro, m_sequenceNight } )
						.SetSerializedField( "m_objectiveAssetLabel", new AssetLabelReference { labelString = _strObjectiveLabel ?? m_strObjectiveLabel } );
			// The probe follows the handler in the initializer's array, so its m_bAwoken shows
			// whether the initializer got past the handler.
			m_probe		= Create( "Probe" ).AddComponent<Probe>();

			GameObject goInitializer = Create( "OrderedInitializer" );
			// Kept inactive until its array is set, so the initializer first runs with both
			// initializables in place.
			goInitializer.SetActive( false );
			goInitializer.AddComponent<OrderedInitializer>().SetSerializedField( "m_arInitializables", new MonoBehaviour[] { m_handler, m_probe } );
			goInitializer.SetActive( true );
		}

		protected GameObject Create( string _strName )
		{
			GameObject go = new GameObject( _strName );
			m_liCreated.Add( go );
			return go;
		}

		/// <summary>
		/// Two frames by default, which in these tests is enough for the objective load, finished
		/// one frame after it starts, to be taken up and for the initializer to move on to the
		/// probe.
		/// </summary>
		protected static void StepFrames( int _iFrames = 2 )
		{
			for( int i = 0; i < _iFrames; ++i )
			{
				EngineLoop.StepFrame();
			}
		}

		//	a condition in a list as the program holds one: initialized event based, its state as the list last reported it
		protected Func<bool> Watch( IProgressionMilestoneDataCondition _condition )
		{
			ProgressionMilestoneDataConditionList list = List( _condition );
			// The first value is what bInitializeConditionsEventBased returns; later values come
			// from the callback, which the closure writes into this local.
			bool bConditionsMet = false;
			bConditionsMet = list.bInitializeConditionsEventBased( ( _list, _bConditionsMet ) => bConditionsMet = _bConditionsMet );
			m_liWatched.Add( list );
			return () => bConditionsMet;
		}

		protected static ProgressionMilestoneDataConditionList List( params IProgressionMilestoneDataCondition[] _arConditions )
		{
			return new ProgressionMilestoneDataConditionList( true ).SetSerializedField( "m_liConditions", new List<IProgressionMilestoneDataCondition>( _arConditions ) );
		}

		protected static T With<T>( T _condition, object _eComparer, object _compareValue = null ) where T : class, IProgressionMilestoneDataCondition
		{
			_condition.SetSerializedField( "m_eTComparer", _eComparer );
			// A null compare value leaves the field unset, which is how tests build a condition
			// with no objective to compare against.
			return _compareValue is null ? _condition : _condition.SetSerializedField( "m_eTCompareValue", _compareValue );
		}

		protected static HasUnseenStoryActRecapCondition Unseen( HasComparer _eComparer ) => With( new HasUnseenStoryActRecapCondition(), _eComparer );

		protected static StoryStateRangeCondition Range( StoryState _eBegin, StoryState _eEnd, IsComparer _eComparer = IsComparer.Is )
		{
			// The range Tutorial..Tutorial matches while the state is Tutorial, so an end equal to
			// the begin covers that one state.
			return With( new StoryStateRangeCondition(), _eComparer ).SetSerializedField( "m_eBeginRange", _eBegin ).SetSerializedField( "m_eEndRange", _eEnd );
		}

		protected static StoryStateData State( StoryState _eState, params IProgressionMilestoneDataCondition[] _arConditions )
		{
			// With no conditions given, the entry gets an empty list, which holds at once.
			return new StoryStateData().SetSerializedField( "m_eStoryState", _eState ).SetSerializedField( "m_stateConditions", List( _arConditions ) );
		}

		private static StoryAct_SO Act( ProgressionMilestoneBase_SO _milestoneSO )
		{
			// Each act gets a fresh GUID, which SetStoryActRecapSeen takes and which the save
			// writes as CurrentStoryAct.
			return ScriptableObject.CreateInstance<StoryAct_SO>().SetSerializedField( "m_strGuid", Guid.NewGuid().ToString() ).SetSerializedField( "m_unlockConditionMilestoneSO", _milestoneSO );
		}

		private void OnStateChanged( StoryStateData _activeStoryState ) => m_liStateChanges.Add( _activeStoryState.eStoryState );
	}


	//	the initializable after the handler: awoken once the initializer went past the handler
	public sealed class Probe : MonoBehaviour, IOrderedInitializable
	{
		public bool m_bAwoken;

		public void OrderedAwake( OrderedInitializer.InitializationCallback _finishedCallback )
		{
			// Sets the flag, then reports itself finished so the initializer can continue.
			m_bAwoken = true;
			_finishedCallback();
		}

		public void OrderedStart( OrderedInitializer.InitializationCallback _finishedCallback ) => _finishedCallback();
	}
}

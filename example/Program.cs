/*
 * The host's part, as Unity does it for one scene: creates the objects and assets, fills their serialized fields,
 * sends their messages and steps frames; then prints what the story and world scripts made of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.Environment;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.SaveLoad;
using ELLEDEX.SceneManagement;
using ELLEDEX.World;
using ELLEDEX.World.Story;

using HighlightPlus;
using LB_Utility.Unity;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

using static ELLEDEX.World.Story.StoryStateHandler;

// Registers the English texts for the three objective keys and the room key used further down,
// under the same table names that those LocalizedString values name.
LocalizationSettings.AddStringTable( "en", "Story", new Dictionary<string, string> { ["ExploreCastle"] = "Explore the castle", ["MeetHeadmaster"] = "Meet the headmaster", ["AwaitNight"] = "Wait for nightfall" } );
LocalizationSettings.AddStringTable( "en", "World", new Dictionary<string, string> { ["GreatHall"] = "Great Hall" } );

// ---- story assets: two acts with milestones, a flow of two states, two sequences, three objectives
ProgressionMilestoneBase_SO milestoneAct1	= ScriptableObject.CreateInstance<ProgressionMilestoneBase_SO>();
ProgressionMilestoneBase_SO milestoneAct2	= ScriptableObject.CreateInstance<ProgressionMilestoneBase_SO>();
StoryAct_SO act1							= ScriptableObject.CreateInstance<StoryAct_SO>().SetSerializedField( "m_strGuid", "act-1" ).SetSerializedField( "m_unlockConditionMilestoneSO", milestoneAct1 );
StoryAct_SO act2							= ScriptableObject.CreateInstance<StoryAct_SO>().SetSerializedField( "m_strGuid", "act-2" ).SetSerializedField( "m_unlockConditionMilestoneSO", milestoneAct2 );

// Only Tutorial gets conditions here, a list holding one unseen-act-recap condition; Intro's
// condition field is left as the type sets it.
StoryStateData stateIntro					= new StoryStateData().SetSerializedField( "m_eStoryState", StoryState.Intro );
StoryStateData stateTutorial				= new StoryStateData().SetSerializedField( "m_eStoryState", StoryState.Tutorial ).SetSerializedField( "m_stateConditions", Conditions( new HasUnseenStoryActRecapCondition() ) );
StoryStateFlow_SO flow						= ScriptableObject.CreateInstance<StoryStateFlow_SO>().SetSerializedField( "m_arStoryStates", new[] { stateIntro, stateTutorial } );

// Sequence conditions each sequence on exactly one story state: Intro for the first, Tutorial for
// the night one, which also asks for forced night.
StorySequence_SO sequenceIntro				= Sequence( "Sequence_Intro", StoryState.Intro );
StorySequence_SO sequenceNight				= Sequence( "Sequence_Night", StoryState.Tutorial ).SetSerializedField( "m_bForceDaytime", true ).SetSerializedField( "m_eForcedDaytime", DaytimeManager.Daytime.Night );

// Objective takes the start condition, then the finish condition. Explore starts with any active
// sequence and finishes in Tutorial. Headmaster starts with an unseen recap and finishes in
// PostTutorial to Epilogue. Night starts with the night sequence and finishes in DefeatPrince to
// Epilogue.
StoryObjective_SO objectiveExplore			= Objective( "ExploreCastle", new HasActiveStorySequenceCondition(), Condition( new StoryStateCondition(), IsComparer.Is, StoryState.Tutorial ) );
StoryObjective_SO objectiveHeadmaster		= Objective( "MeetHeadmaster", new HasUnseenStoryActRecapCondition(), Range( StoryState.PostTutorial, StoryState.Epilogue ) );
StoryObjective_SO objectiveNight			= Objective( "AwaitNight", Condition( new StorySequenceCondition(), IsComparer.Is, sequenceNight ), Range( StoryState.DefeatPrince, StoryState.Epilogue ) );
// The label is the same string that the handler gets as m_objectiveAssetLabel below.
foreach( StoryObjective_SO objective in new[] { objectiveExplore, objectiveHeadmaster, objectiveNight } )
{
	Addressables.RegisterAsset( objective, "StoryObjectives" );
}

// ---- the story scene: the handler, started by the ordered initializer
StoryStateHandler handler					= new GameObject( "StoryStateHandler" ).AddComponent<StoryStateHandler>()
											.SetSerializedField( "m_storyFlowSO", flow ).SetSerializedField( "m_arStoryActs", new[] { act1, act2 } )
											.SetSerializedField( "m_arStorySequences", new[] { sequenceIntro, sequenceNight } )
											.SetSerializedField( "m_objectiveAssetLabel", new AssetLabelReference { labelString = "StoryObjectives" } );
// The initializer is filled while inactive, so its array is set before its Awake runs. That Awake
// calls the handler's OrderedAwake and then, once that has called back, its OrderedStart.
Activate( new GameObject( "OrderedInitializer" ), _go => _go.AddComponent<OrderedInitializer>().SetSerializedField( "m_arInitializables", new MonoBehaviour[] { handler } ) );
// ActiveStoryObjectives stays null until the handler has its objectives, and each StepFrame moves
// every running coroutine one step.
while( ActiveStoryObjectives is null )
{
	EngineLoop.StepFrame();
}
Console.WriteLine( $"start: state {ActiveStoryState.eStoryState}, sequence {ActiveStorySequence?.name}, objectives {strObjectives()}" );

HighlightEffect highlight					= null;
// Both components are added while the object is inactive, so SetActive(true) sends Awake and
// OnEnable to them in the order added, the effect first. By then the enabler's fields are already
// set.
Activate( new GameObject( "NightAltar" ), _go =>
{
	highlight								= _go.AddComponent<HighlightEffect>();
	_go.AddComponent<ConditionBasedHighlightEnabler>().SetSerializedField( "m_highlightEffect", highlight )
		.SetSerializedField( "m_conditionList", Conditions( Condition( new StoryObjectiveCondition(), IsComparer.Is, objectiveNight ) ) );
} );
bool bHighlightedAtStart					= highlight.highlighted;

// ---- progression: act 1 completes, then its recap is seen, then progression is saved
ProgressionSaveData.UnlockProgressionMilestone( milestoneAct1 );
bool bUnseenAfterUnlock						= bHasAnyUnseenStoryActs();
ProgressionSaveData.SetStoryActRecapSeen( act1.strGuid );
// Raises OnBeforeSaveProgressionToStorage first, so owners can put in their values, then writes
// the whole dictionary as JSON to the file that is read back on the next line.
SaveLoadManager.Instance.SaveProgressionToStorage();
// The Dictionary indexer throws KeyNotFoundException if nothing saved a CurrentStoryAct entry.
string strSavedAct							= JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( SaveLoadManager.strProgressionFilePath ) )["CurrentStoryAct"];

// ---- the world: a room made current, a scene load trigger entered by the player, a random object, the time scale, a world event
WorldRoomDisplayData roomDisplayData		= ScriptableObject.CreateInstance<WorldRoomDisplayData>().SetSerializedField( "m_localizedName", new LocalizedString( "World", "GreatHall" ) );
WorldRoom room								= new GameObject( "GreatHall" ).AddComponent<WorldRoom>().SetSerializedField( "m_roomDisplayData", roomDisplayData );
// Subscribed before SetCurrentRoom, so any content changes that call causes are counted.
int iRoomContentChanges						= 0;
room.OnRoomContentChanged					+= ( _room, _content ) => ++iRoomContentChanges;
room.SetCurrentRoom( true );

// The listener runs the callback it is handed at once and ignores the reset flag, so whatever the
// trigger passes runs inside the OnTriggerEnter call below.
SceneLoadTrigger.OnPlayerEnteredTrigger		+= ( _loadScenesCallback, _bResetPlayerPosition ) => _loadScenesCallback();
GameObject goTrigger						= new GameObject( "DungeonEntrance" );
goTrigger.AddComponent<SceneLoadTrigger>().SetSerializedField( "m_arLoadSceneReferences", new[] { new AssetReferenceSceneAsset( "Dungeon_Floor1" ), new AssetReferenceSceneAsset( "Dungeon_Floor1_Lighting" ) } );
// The tagged collider sits two levels under an object named Player: PlayerCollider, then
// PlayerBody, then Player.
GameObject goPlayerCollider					= new GameObject( "PlayerCollider" ) { tag = "Player" };
goPlayerCollider.transform.parent			= new GameObject( "PlayerBody" ).transform;
goPlayerCollider.transform.parent.parent	= new GameObject( "Player" ).transform;
// SendMessage calls OnTriggerEnter on each MonoBehaviour of the trigger object, with the player's
// collider as the argument.
goTrigger.SendMessage( "OnTriggerEnter", goPlayerCollider.AddComponent<Collider>() );
EngineLoop.StepFrame();

GameObject[] arCandles						= Enumerable.Range( 1, 3 ).Select( _i => new GameObject( $"Candle{_i}" ) ).ToArray();
// Filled while inactive, so the candles array is set before the component's Awake and OnEnable;
// the candles that end up active are printed at the end.
Activate( new GameObject( "Candles" ), _go => _go.AddComponent<EnableRandomObject>().SetSerializedField( "m_arGameObjects", arCandles ) );

GameTime.SetGameTimeScale( 0.5f, 0.5f );
// Five frames of 0.1 seconds of unscaled time each, 0.5 seconds in all.
for( int i = 0; i < 5; ++i )
{
	EngineLoop.StepFrame( 0.1f );
}

// Stays "nothing" unless a WorldRoomChangedEvent listener runs; the listener is added before the
// event is triggered.
string strEventHeard						= "nothing";
WorldEventManager.AddListener<WorldRoomChangedEvent>( _event => strEventHeard = $"{nameof( WorldRoomChangedEvent )} for {_event.m_worldRoom.RoomDisplayData.strName}" );
WorldEventManager.TriggerEvent( new WorldRoomChangedEvent( room ) );

Console.WriteLine( $"active state: {ActiveStoryState.eStoryState}" );
Console.WriteLine( $"active sequence: {ActiveStorySequence?.name ?? "none"}" );
Console.WriteLine( $"forced daytime: {DaytimeManager.s_eForcedDaytime?.ToString() ?? "none"}" );
Console.WriteLine( $"active objectives: {strObjectives()}" );
Console.WriteLine( $"unseen acts: {bUnseenAfterUnlock} after the unlock, {bHasAnyUnseenStoryActs()} after the recap" );
Console.WriteLine( $"saved current act: {strSavedAct}" );
// The indexer on m_dictDiscoveredContent throws if the room holds no YouAreHere entry.
Console.WriteLine( $"room content: {room.RoomDisplayData.strName} holds {room.RoomContent.m_dictDiscoveredContent[MapMarkerType.YouAreHere].Count} YouAreHere marker, {room.RoomContent.iContentCount} content type(s), {iRoomContentChanges} change(s) heard" );
Console.WriteLine( $"scenes loaded: {string.Join( ", ", Enumerable.Range( 0, SceneManager.sceneCount ).Select( _i => SceneManager.GetSceneAt( _i ).name ) )}" );
Console.WriteLine( $"highlight: {bHighlightedAtStart} at enable, {highlight.highlighted} once its objective is active" );
Console.WriteLine( $"active object: {string.Join( ", ", arCandles.Where( _go => _go.activeSelf ).Select( _go => _go.name ) )} of {arCandles.Length}" );
Console.WriteLine( $"time scale: {Time.timeScale} (fixedDeltaTime {Time.fixedDeltaTime})" );
Console.WriteLine( $"event heard: {strEventHeard}" );

// Sends OnDisable, if enabled, and then OnDestroy to each component of the handler's object at
// once.
UnityEngine.Object.Destroy( handler.gameObject );


// Select throws ArgumentNullException while ActiveStoryObjectives is still null, which is why the
// first call waits for the loop above.
static string strObjectives() => string.Join( ", ", ActiveStoryObjectives.Select( _objective => _objective.strGetObjectiveText() ) );

//	a game object filled while inactive, then activated: its components get Awake and OnEnable as in a loaded scene
static void Activate( GameObject _go, Action<GameObject> _fill )
{
	// A new game object starts active, so it is deactivated first; otherwise AddComponent inside
	// _fill would send Awake and OnEnable before the fields are set.
	_go.SetActive( false );
	_fill( _go );
	_go.SetActive( true );
}

static ProgressionMilestoneDataConditionList Conditions( params IProgressionMilestoneDataCondition[] _arConditions )
{
	// All conditions are required. The params array becomes the serialized list, so a call with no
	// arguments gives an empty list, which holds.
	return new ProgressionMilestoneDataConditionList( true ).SetSerializedField( "m_liConditions", _arConditions.ToList() );
}

static T Condition<T>( T _condition, object _eComparer, object _compareValue ) where T : class, IProgressionMilestoneDataCondition
{
	// The comparer and the value go in as object, so a mismatched type shows only at run time,
	// when FieldInfo.SetValue throws ArgumentException.
	return (T)_condition.SetSerializedField( "m_eTComparer", _eComparer ).SetSerializedField( "m_eTCompareValue", _compareValue );
}

static StoryStateRangeCondition Range( StoryState _eBegin, StoryState _eEnd )
{
	return new StoryStateRangeCondition().SetSerializedField( "m_eBeginRange", _eBegin ).SetSerializedField( "m_eEndRange", _eEnd );
}

static StorySequence_SO Sequence( string _strName, StoryState _eState )
{
	// The guid and the object name are both the given name, so the printed sequence name is the
	// same string.
	StorySequence_SO sequence = ScriptableObject.CreateInstance<StorySequence_SO>().SetSerializedField( "m_strGuid", _strName );
	sequence.name = _strName;
	return sequence.SetSerializedField( "m_conditionList", Conditions( Condition( new StoryStateCondition(), IsComparer.Is, _eState ) ) );
}

static StoryObjective_SO Objective( string _strTextKey, IProgressionMilestoneDataCondition _startCondition, IProgressionMilestoneDataCondition _finishCondition )
{
	// The text key, the object name and the string table entry are one key; the start and finish
	// conditions each become a one-condition list.
	StoryObjective_SO objective = ScriptableObject.CreateInstance<StoryObjective_SO>().SetSerializedField( "m_objectiveText", new CustomLocalizedString().SetSerializedField( "m_localizedString", new LocalizedString( "Story", _strTextKey ) ) );
	objective.name = _strTextKey;
	return objective.SetSerializedField( "m_startConditions", Conditions( _startCondition ) ).SetSerializedField( "m_finishConditions", Conditions( _finishCondition ) );
}

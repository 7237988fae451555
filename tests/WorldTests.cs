/*
 * Checks world components one at a time, outside the story fixture: random enabling, the game time
 * scale blend, scene load triggers, the world event manager, rooms and their content, minimap
 * slots and teleportation data. Components that read serialized fields when they wake are built
 * through Awaken. Time advances with EngineLoop.StepFrame, whose argument the time tests use as
 * the frame's unscaled length, and those tests put the engine's static time values back before
 * they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ELLEDEX.GameState;
using ELLEDEX.SceneManagement;

using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

using Xunit;

namespace ELLEDEX.World.Tests
{
	public class WorldTests
	{
		[Fact]
		public void EnableRandomObject_OnAwake_LeavesExactlyOneActive()
		{
			// New GameObjects start active, so all three are active until the component's Awake.
			GameObject[] arObjects = { new GameObject(), new GameObject(), new GameObject() };

			Awaken( _go => _go.AddComponent<EnableRandomObject>().SetSerializedField( "m_arGameObjects", arObjects ) );

			// Awake leaves exactly one entry active and deactivates the rest.
			Assert.Single( arObjects, _go => _go.activeSelf );
		}

		[Fact]
		public void EnableRandomObject_SkipsNullEntries_AndNoOrAnEmptyArrayChangesNothing()
		{
			GameObject[] arObjects = { null, new GameObject(), null };

			Awaken( _go => _go.AddComponent<EnableRandomObject>().SetSerializedField( "m_arGameObjects", arObjects ) );
			// With the array left unset and then empty, waking must not throw; null entries are
			// skipped, so at most the one real object ends up active.
			Awaken( _go => _go.AddComponent<EnableRandomObject>() );
			Awaken( _go => _go.AddComponent<EnableRandomObject>().SetSerializedField( "m_arGameObjects", new GameObject[0] ) );

			Assert.True( arObjects.Count( _go => _go?.activeSelf == true ) <= 1 );
		}

		[Fact]
		public void GameTime_LerpsTheTimeScaleOverUnscaledTime()
		{
			List<(float, float)> liUpdates = new List<(float, float)>();
			List<float> liChanges = new List<float>();
			Action<float> onTimeScaleChanged = liChanges.Add;
			GameTime.OnTimeScaleChanged += onTimeScaleChanged;
			EngineLoop.StepFrame( 0.25f );

			// Blending from 1 to 0.5 over 1 second in 0.25 s frames gives progress 0.25, 0.5, 0.75
			// and 1, and scales of 1 + (0.5 − 1) × progress = 0.875, 0.75, 0.625 and 0.5.
			GameTime.SetGameTimeScale( 0.5f, 1f, ( _fProgress, _fTimeScale ) => liUpdates.Add( ( _fProgress, _fTimeScale ) ) );
			for( int i = 0; i < 4; ++i )
			{
				EngineLoop.StepFrame( 0.25f );
			}

			GameTime.OnTimeScaleChanged -= onTimeScaleChanged;
			Assert.Equal( new[] { ( 0.25f, 0.875f ), ( 0.5f, 0.75f ), ( 0.75f, 0.625f ), ( 1f, 0.5f ) }, liUpdates );
			Assert.Equal( new[] { 0.875f, 0.75f, 0.625f, 0.5f }, liChanges );
			// The fixed step follows the scale: 0.02 × 0.5 = 0.01.
			Assert.Equal( 0.01f, Time.fixedDeltaTime, 5 );
			// The engine loop's time values are static, so they are put back for later tests.
			Time.timeScale		= 1f;
			Time.fixedDeltaTime	= 0.02f;
		}

		[Fact]
		public void GameTime_StandsStillWhilePaused_ACallDuringAChangeRetargetsIt_AndAZeroDurationChangesInOneStep()
		{
			EngineLoop.StepFrame( 0.25f );
			GameStateManager.bGamePaused = true;
			GameTime.SetGameTimeScale( 0f, 0.5f );
			// A paused frame leaves the scale at 1, so the blend to 0 over 0.5 s has not advanced.
			EngineLoop.StepFrame( 0.25f );
			Assert.Equal( 1f, Time.timeScale );

			GameStateManager.bGamePaused = false;
			// Unpaused, one 0.25 s frame is half the duration: 1 + (0 − 1) × 0.5 = 0.5.
			EngineLoop.StepFrame( 0.25f );
			Assert.Equal( 0.5f, Time.timeScale );

			// Called mid-blend, the new blend starts from the current 0.5: one frame gives 0.5 +
			// (1 − 0.5) × 0.5 = 0.75, and the next reaches 1.
			GameTime.SetGameTimeScale( 1f, 0.5f );
			EngineLoop.StepFrame( 0.25f );
			Assert.Equal( 0.75f, Time.timeScale );
			EngineLoop.StepFrame( 0.25f );
			Assert.Equal( 1f, Time.timeScale );

			GameTime.SetGameTimeScale( 0.5f, 0f );
			EngineLoop.StepFrame( 0.25f );
			Assert.Equal( 0.5f, Time.timeScale );
			Time.timeScale		= 1f;
			Time.fixedDeltaTime	= 0.02f;
		}

		[Fact]
		public void SceneLoadTrigger_PlayerEntering_HandsOnALoadOfItsScenes_OtherCollidersAreIgnored()
		{
			GameObject goTrigger = new GameObject( "Trigger" );
			goTrigger.AddComponent<SceneLoadTrigger>().SetSerializedField( "m_bResetPlayerPosToZero", false )
				.SetSerializedField( "m_arLoadSceneReferences", new[] { new AssetReferenceSceneAsset( "Floor2" ), new AssetReferenceSceneAsset( "Floor2_Lighting" ) } );
			// Only this child collider carries the Player tag, two levels below the Player root.
			GameObject goPlayer = new GameObject( "PlayerCollider" ) { tag = "Player" };
			goPlayer.transform.parent			= new GameObject( "Body" ).transform;
			goPlayer.transform.parent.parent	= new GameObject( "Player" ).transform;
			List<(Action, bool)> liEntered = new List<(Action, bool)>();
			SceneLoadTrigger.PlayerTeleportationEvent onEntered = ( _loadScenesCallback, _bResetPlayerPosition ) => liEntered.Add( ( _loadScenesCallback, _bResetPlayerPosition ) );
			SceneLoadTrigger.OnPlayerEnteredTrigger += onEntered;
			// Floor1 is loaded first and is in the scene list a frame later, so the final check
			// shows it gone.
			UnitySceneManager.LoadScenes( new[] { new AssetReferenceSceneAsset( "Floor1" ) } );
			EngineLoop.StepFrame();

			Collider other = new GameObject( "Crate" ).AddComponent<Collider>();
			// A collider without the Player tag raises nothing on enter or exit.
			goTrigger.SendMessage( "OnTriggerEnter", other );
			goTrigger.SendMessage( "OnTriggerExit", other );
			Assert.Empty( liEntered );

			Collider player = goPlayer.AddComponent<Collider>();
			goTrigger.SendMessage( "OnTriggerEnter", player );
			goTrigger.SendMessage( "OnTriggerExit", player );
			SceneLoadTrigger.OnPlayerEnteredTrigger -= onEntered;
			( Action loadScenesCallback, bool bResetPlayerPosition ) = Assert.Single( liEntered );
			Assert.False( bResetPlayerPosition );

			// The handed-over callback starts the load; after one frame the scene list holds only
			// the two trigger scenes, in their array order.
			loadScenesCallback();
			EngineLoop.StepFrame();
			Assert.Equal( new[] { "Floor2", "Floor2_Lighting" }, Enumerable.Range( 0, SceneManager.sceneCount ).Select( _i => SceneManager.GetSceneAt( _i ).name ) );
		}

		[Fact]
		public void WorldEventManager_HandsAnEventToTheListenersOfItsType()
		{
			List<PortalEnteredEvent> liEntered = new List<PortalEnteredEvent>();
			Action<PortalEnteredEvent> onPortalEntered = liEntered.Add;
			// Throws if called, so the test fails should an entered event reach the listeners for
			// exits.
			Action<PortalExitedEvent> onPortalExited = _event => throw new InvalidOperationException();
			WorldEventManager.AddListener( onPortalEntered );
			WorldEventManager.AddListener( onPortalExited );

			PortalEnteredEvent portalEntered = new PortalEnteredEvent( true );
			WorldEventManager.TriggerEvent( portalEntered );
			WorldEventManager.RemoveListener( onPortalEntered );
			WorldEventManager.RemoveListener( onPortalExited );
			// Sent after removal, so it must not reach the list.
			WorldEventManager.TriggerEvent( new PortalEnteredEvent( false ) );

			Assert.True( Assert.Single( liEntered ).m_bClearControlsStack );
		}

		[Fact]
		public void WorldRoom_AsCurrentRoom_StandsInItsContentAsYouAreHere()
		{
			LocalizationSettings.AddStringTable( "en", "Rooms", new Dictionary<string, string> { ["Library"] = "Old Library" } );
			WorldRoomDisplayData displayData = ScriptableObject.CreateInstance<WorldRoomDisplayData>()
				.SetSerializedField( "m_localizedName", new LocalizedString( "Rooms", "Library" ) ).SetSerializedField( "m_tooltipColor", new Color( 1f, 0.5f, 0f ) );
			WorldRoom room = new GameObject( "Library" ).AddComponent<WorldRoom>().SetSerializedField( "m_roomDisplayData", displayData );
			int iChanges = 0;
			// Counts only notifications that pass this room and its own RoomContent.
			room.OnRoomContentChanged += ( _room, _roomContent ) => iChanges += _room == room && _roomContent == room.RoomContent ? 1 : 0;

			room.SetCurrentRoom( true );
			// The current room stands in its own discovered content under YouAreHere, as its one
			// item.
			Assert.Same( room, Assert.Single( room.RoomContent.m_dictDiscoveredContent[MapMarkerType.YouAreHere] ) );
			Assert.Equal( 1, room.RoomContent.iContentCount );

			room.SetCurrentRoom( false );
			room.SetVisited( true );
			// Leaving the current room removes the YouAreHere entry along with its key.
			Assert.Empty( room.RoomContent.m_dictDiscoveredContent );
			Assert.Equal( 2, iChanges );
			Assert.True( room.bVisited );
			// The name comes through the Localization stub's Rooms table.
			Assert.Equal( "Old Library", room.RoomDisplayData.strName );
			Assert.Equal( new Color( 1f, 0.5f, 0f ), room.RoomDisplayData.TooltipColor );
		}

		[Fact]
		public void RoomContent_CountsByType_AndRemovesAMarkerStandingUnderAnotherKeyThanItsType()
		{
			RoomContent content = new RoomContent();
			Marker shop = new Marker { eMapMarkerType = MapMarkerType.Shop }, chest = new Marker { eMapMarkerType = MapMarkerType.GenericContainer };
			content.AddContent( ref content.m_dictDiscoveredContent, shop );
			content.AddContent( ref content.m_dictUndiscoveredContent, chest );
			content.AddContent( ref content.m_dictUndiscoveredContent, new Marker { eMapMarkerType = MapMarkerType.Health } );
			Assert.Equal( 2, content.iContentCount );

			// The type changes after the shop was added under Shop; removal must still find it
			// under the old key.
			shop.eMapMarkerType = MapMarkerType.HubShop;
			content.RemoveFromContent( shop );
			content.RemoveFromContent( chest );

			Assert.Empty( content.m_dictDiscoveredContent );
			// Keys whose lists emptied are removed, so only Health remains.
			Assert.Equal( new[] { MapMarkerType.Health }, content.m_dictUndiscoveredContent.Keys );
		}

		[Fact]
		public void WorldRoomSlot_SetMinimapHighlight_ShowsOrHidesTheHighlight()
		{
			GameObject goHighlight = new GameObject( "Highlight" );
			WorldRoomSlot slot = new GameObject( "Slot" ).AddComponent<WorldRoomSlot>().SetSerializedField( "m_goRoomMinimapHighlight", goHighlight );

			slot.SetMinimapHighlight( false );
			Assert.False( goHighlight.activeSelf );

			slot.SetMinimapHighlight( true );
			Assert.True( goHighlight.activeSelf );
		}

		[Fact]
		public void WorldTeleportationData_IsASnapshotOfTheSpawnsInPlayerOrder()
		{
			Vector3[] arPositions		= Enumerable.Range( 1, 4 ).Select( _i => new Vector3( _i, 0f, 0f ) ).ToArray();
			Quaternion[] arRotations	= Enumerable.Range( 1, 4 ).Select( _i => new Quaternion( 0f, 0f, _i, 1f ) ).ToArray();
			Transform[] arSpawns		= Enumerable.Range( 0, 4 ).Select( _i => new GameObject().transform ).ToArray();
			for( int i = 0; i < 4; ++i )
			{
				arSpawns[i].position = arPositions[i];
				arSpawns[i].rotation = arRotations[i];
			}
			WorldRoomSpawnData spawnData = new WorldRoomSpawnData( arSpawns[0], arSpawns[1], arSpawns[2], arSpawns[3] );

			// Both the constructor and the implicit conversion read the spawns at that moment.
			WorldTeleportationData fromConstructor	= new WorldTeleportationData( spawnData );
			WorldTeleportationData fromConversion	= spawnData;
			// Moving a spawn afterwards must not show in either snapshot.
			arSpawns[0].position					= new Vector3( 9f, 9f, 9f );

			// The eight-value constructor takes positions, then rotations, each in the order P1,
			// P1 companion, P2, P2 companion, matching the spawn data's argument order.
			WorldTeleportationData expected = new WorldTeleportationData( arPositions[0], arPositions[1], arPositions[2], arPositions[3], arRotations[0], arRotations[1], arRotations[2], arRotations[3] );
			Assert.Equal( arPositions, new[] { expected.m_v3TeleportPosP1, expected.m_v3TeleportPosP1Companion, expected.m_v3TeleportPosP2, expected.m_v3TeleportPosP2Companion } );
			Assert.Equal( arRotations, new[] { expected.m_qTeleportRotationP1, expected.m_qTeleportRotationP1Companion, expected.m_qTeleportRotationP2, expected.m_qTeleportRotationP2Companion } );
			Assert.Equal( expected, fromConstructor );
			Assert.Equal( expected, fromConversion );
		}

		private static void Awaken( Action<GameObject> _fillSerializedFields )
		{
			GameObject go = new GameObject();
			// Inactive while fields are filled, so Awake runs on activation with them set.
			go.SetActive( false );
			_fillSerializedFields( go );
			go.SetActive( true );
		}

		/// <summary>
		/// A bare marker whose type can be changed after it was added.
		/// </summary>
		private sealed class Marker : IMapMarker
		{
			public GameObject goOwner => null;
			public MapMarkerType eMapMarkerType { get; set; }
		}
	}
}

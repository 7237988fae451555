/*
 * Drives a StoryStateHandler built by StoryScene through milestone unlocks, recap views, frame
 * steps, saves and its destruction. Results are read back from the handler's static properties and
 * events, the forced daytime, the probe and the saved progression file. Objective tests step
 * frames because the objectives come from an Addressables load that finishes a frame later. The
 * last test checks how the story assets judge missing milestones or condition lists on their own,
 * without a handler.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.Environment;
using ELLEDEX.PlayerProgression;
using ELLEDEX.SaveLoad;
using ELLEDEX.World.Story;

using UnityEngine;
using UnityEngine.Serialization;

using Xunit;

using static ELLEDEX.World.Story.StoryStateHandler;

namespace ELLEDEX.World.Tests
{
	public class StoryTests : StoryScene
	{
		[Fact]
		public void StoryState_IsTheLastHoldingEntry_AndMovesOnWhenALaterOneComesToHold()
		{
			StartHandler();
			// Intro holds from the start and is the only holding entry.
			Assert.Equal( StoryState.Intro, ActiveStoryState.eStoryState );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );

			// Once act1 is unseen, Tutorial holds too, and as the later entry it becomes the
			// active state.
			Assert.Equal( StoryState.Tutorial, ActiveStoryState.eStoryState );
			Assert.Equal( new[] { StoryState.Intro, StoryState.Tutorial }, m_liStateChanges );
		}

		[Fact]
		public void StorySequence_IsPickedReplacedAndCleared_ForcingItsDaytimeWhileActive()
		{
			StartHandler();
			List<StorySequence_SO> liChanges = new List<StorySequence_SO>();

			// The call returns the sequence active right now, Intro, which forces no daytime.
			Assert.Same( m_sequenceIntro, AddActiveStorySequenceChangedListener( liChanges.Add ) );
			Assert.Null( DaytimeManager.s_eForcedDaytime );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			Assert.Same( m_sequenceNight, ActiveStorySequence );
			Assert.Equal( DaytimeManager.Daytime.Night, DaytimeManager.s_eForcedDaytime );

			ProgressionSaveData.SetStoryActRecapSeen( m_act1.strGuid );
			// With act1 seen, the night sequence lapses while the state stays Tutorial, so Intro's
			// sequence does not return either.
			Assert.Null( ActiveStorySequence );
			Assert.Null( DaytimeManager.s_eForcedDaytime );
			// The Intro sequence returned at subscription is not among the reported changes.
			Assert.Equal( new[] { m_sequenceNight, null }, liChanges );
		}

		[Fact]
		public void StoryActs_AreCountedAtStart_AndUnseenFollowsUnlocksAndRecaps()
		{
			// Unlocked before the handler starts, so act1 must already count as unseen when the
			// acts are counted at start.
			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			StartHandler();
			List<bool> liChanges = new List<bool>();
			OnHasUnseenStoryActChanged += liChanges.Add;

			Assert.True( bHasAnyUnseenStoryActs() );

			ProgressionSaveData.SetStoryActRecapSeen( m_act1.strGuid );
			Assert.False( bHasAnyUnseenStoryActs() );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone2 );
			Assert.True( bHasAnyUnseenStoryActs() );
			// The event fires only for changes after subscribing, not for the value at
			// subscription.
			Assert.Equal( new[] { false, true }, liChanges );
		}

		[Fact]
		public void StoryObjectives_LoadBeforeTheInitializerGoesOn_AndStartAndFinishByTheirConditions()
		{
			StartHandler();
			List<StoryObjective_SO> liStarted = new List<StoryObjective_SO>(), liFinished = new List<StoryObjective_SO>();
			OnStoryObjectiveStarted		+= liStarted.Add;
			OnStoryObjectiveFinished	+= liFinished.Add;
			// The objective load has not finished, so the initializer still waits on the handler.
			Assert.False( m_probe.m_bAwoken );

			StepFrames();
			Assert.True( m_probe.m_bAwoken );
			Assert.Equal( new[] { m_objectiveExplore }, ActiveStoryObjectives );
			// The text comes through the Localization stub's Objectives table set up by the
			// fixture.
			Assert.Equal( "Explore the castle", m_objectiveExplore.strGetObjectiveText() );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			// act1 unseen finishes Explore and starts Recap.
			Assert.Equal( new[] { m_objectiveRecap }, ActiveStoryObjectives );
			Assert.Equal( new[] { m_objectiveExplore, m_objectiveRecap }, liStarted );
			Assert.Equal( new[] { m_objectiveExplore }, liFinished );
		}

		[Fact]
		public void StoryObjectives_FailedLoad_IsLoggedAndTheInitializerGoesOn()
		{
			StringWriter errors = new StringWriter();
			TextWriter standardError = System.Console.Error;
			// Errors go to a StringWriter for the assertion; the finally puts the original writer
			// back even if starting the handler throws.
			System.Console.SetError( errors );
			try
			{
				StartHandler( "NoSuchLabel" );
				StepFrames();
			}
			finally
			{
				System.Console.SetError( standardError );
			}

			Assert.Contains( "Failed to load Story Objectives!", errors.ToString() );
			Assert.True( m_probe.m_bAwoken );
			// After a failed load, the active objectives are an empty list rather than null.
			Assert.Empty( ActiveStoryObjectives );
		}

		[Fact]
		public void Save_StoresTheActAfterTheLastCompletedOne_OrTheFirst()
		{
			StartHandler();

			SaveLoadManager.Instance.SaveProgressionToStorage();
			// With nothing completed, the first act is saved.
			Assert.Equal( m_act1.strGuid, strSavedStoryAct() );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			SaveLoadManager.Instance.SaveProgressionToStorage();
			// Milestone1 completes act1, so the act after it, act2, is saved.
			Assert.Equal( m_act2.strGuid, strSavedStoryAct() );
		}

		[Fact]
		public void Destroy_StopsAllListening_AndANewHandlerStartsAfresh()
		{
			StartHandler();
			StepFrames();
			SaveLoadManager.Instance.SaveProgressionToStorage();

			UnityEngine.Object.Destroy( m_handler.gameObject );
			Assert.Null( Instance );
			Assert.Null( ActiveStoryObjectives );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			SaveLoadManager.Instance.SaveProgressionToStorage();
			// The unlock after destruction changes neither the saved act nor the recorded states,
			// which still end at Intro.
			Assert.Equal( m_act1.strGuid, strSavedStoryAct() );
			Assert.Equal( new[] { StoryState.Intro }, m_liStateChanges );

			// A new handler reads the progress as it now stands: Tutorial, the night sequence and
			// only the recap objective.
			StartHandler();
			StepFrames();
			Assert.Equal( StoryState.Tutorial, ActiveStoryState.eStoryState );
			Assert.Same( m_sequenceNight, ActiveStorySequence );
			Assert.Equal( new[] { m_objectiveRecap }, ActiveStoryObjectives );
		}

		[Fact]
		public void StoryAssets_AMissingMilestoneOrConditionListCountsAsMet()
		{
			StoryObjective_SO objective = ScriptableObject.CreateInstance<StoryObjective_SO>();

			Assert.True( ScriptableObject.CreateInstance<StoryAct_SO>().bCompletionConditionsMet() );
			// act1's milestone is not unlocked yet.
			Assert.False( m_act1.bCompletionConditionsMet() );
			Assert.True( objective.bCanStart() );
			Assert.True( objective.bIsFinished() );
			Assert.True( ScriptableObject.CreateInstance<StorySequence_SO>().bConditionsMet() );
			Assert.True( new StoryStateData().SetSerializedField( "m_stateConditions", null ).bConditionsMet() );
			Assert.True( new StoryStateData().bConditionsMet() );
			// A StoryObjectiveCondition with no objective is false even with IsNot, so the state's
			// list fails.
			Assert.False( State( StoryState.Intro, With( new StoryObjectiveCondition(), IsComparer.IsNot ) ).bConditionsMet() );
		}

		private static string strSavedStoryAct()
		{
			// The progression file is read as a flat JSON map of strings, and only its
			// CurrentStoryAct entry is returned.
			return JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( SaveLoadManager.strProgressionFilePath ) )["CurrentStoryAct"];
		}
	}
}

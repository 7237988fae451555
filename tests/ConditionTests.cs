/*
 * Checks each story condition type, and the highlight enabler, against a StoryStateHandler started
 * from the StoryScene fixture. Most tests go through AssertFollows: a condition and the same
 * condition with the opposite comparer are watched, read before a progression change and again
 * after it, and must hold opposite ways both times. The change is a milestone unlock or an act
 * recap marked seen, which the watched lists pick up through their events.
 */
using System;

using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;

using HighlightPlus;

using UnityEngine;
using UnityEngine.Serialization;

using Xunit;

using static ELLEDEX.World.Story.StoryStateHandler;

namespace ELLEDEX.World.Tests
{
	//	each condition inside a condition list, checked at once and updated by its event, its negated comparer alongside
	public class ConditionTests : StoryScene
	{
		[Fact]
		public void HasActiveStorySequenceCondition_FollowsWhetherASequenceIsActive()
		{
			StartHandler();
			// The Intro sequence is active from the start, so Has holds; unlocking milestone1
			// makes act1 unseen and brings in the night sequence, and marking act1's recap seen
			// then leaves no sequence, because the state stays Tutorial and neither sequence's
			// conditions hold.
			AssertFollows( With( new HasActiveStorySequenceCondition(), HasComparer.Has ), With( new HasActiveStorySequenceCondition(), HasComparer.HasNot ), true, () =>
			{
				ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
				ProgressionSaveData.SetStoryActRecapSeen( m_act1.strGuid );
			} );
		}

		[Fact]
		public void HasUnseenStoryActRecapCondition_FollowsUnseenActs()
		{
			StartHandler();
			// Nothing is unlocked at start, so no act is unseen until milestone1 unlocks act1.
			AssertFollows( Unseen( HasComparer.Has ), Unseen( HasComparer.HasNot ), false, () => ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 ) );
		}

		[Fact]
		public void StoryObjectiveCondition_FollowsWhetherItsObjectiveIsActive_AndNoObjectiveIsFalse()
		{
			StartHandler();
			// Two frames let the objectives, loaded one frame after the handler starts, become
			// active; the recap objective then starts only once milestone1 makes act1 unseen.
			StepFrames();
			AssertFollows( With( new StoryObjectiveCondition(), IsComparer.Is, m_objectiveRecap ), With( new StoryObjectiveCondition(), IsComparer.IsNot, m_objectiveRecap ), false,
				() => ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 ) );

			// With no objective set, both comparers report false, so IsNot is not the plain
			// negation of Is here.
			Assert.False( Watch( With( new StoryObjectiveCondition(), IsComparer.Is ) )() );
			Assert.False( Watch( With( new StoryObjectiveCondition(), IsComparer.IsNot ) )() );
		}

		[Fact]
		public void StorySequenceCondition_FollowsTheActiveSequence()
		{
			StartHandler();
			// The Intro sequence is active at start; the unlock makes the night sequence active
			// instead.
			AssertFollows( With( new StorySequenceCondition(), IsComparer.Is, m_sequenceNight ), With( new StorySequenceCondition(), IsComparer.IsNot, m_sequenceNight ), false,
				() => ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 ) );
		}

		[Fact]
		public void StoryStateCondition_FollowsTheActiveState_AndNoStateIsNullAndFalse()
		{
			// Only a Tutorial entry is configured, and it needs an unseen act, so at start no
			// entry holds and the active state is null.
			m_arStates = new[] { State( StoryState.Tutorial, Unseen( HasComparer.Has ) ) };
			StartHandler();
			Func<bool> isTutorial = Watch( With( new StoryStateCondition(), IsComparer.Is, StoryState.Tutorial ) ), isNotTutorial = Watch( With( new StoryStateCondition(), IsComparer.IsNot, StoryState.Tutorial ) );
			Assert.Null( ActiveStoryState );
			Assert.False( isTutorial() );
			Assert.False( isNotTutorial() );

			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );

			// The unlock yields exactly one state change, straight to Tutorial.
			Assert.Equal( new[] { StoryState.Tutorial }, m_liStateChanges );
			Assert.True( isTutorial() );
			Assert.False( isNotTutorial() );
		}

		[Fact]
		public void StoryStateRangeCondition_FollowsWhetherTheStateIsInRange()
		{
			StartHandler();
			// The range Tutorial..Tutorial holds only once the state moves from Intro to Tutorial.
			AssertFollows( Range( StoryState.Tutorial, StoryState.Tutorial ), Range( StoryState.Tutorial, StoryState.Tutorial, IsComparer.IsNot ), false,
				() => ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 ) );
		}

		[Fact]
		public void HighlightEnabler_HighlightsWhileTheConditionsEqualTheTarget_UntilDisabled()
		{
			// Unlocking before the handler starts makes act1 unseen from the start.
			ProgressionSaveData.UnlockProgressionMilestone( m_milestone1 );
			StartHandler();
			GameObject go = Create( "Altar" );
			// Kept inactive while the components are added and filled, so they first run with
			// their serialized fields set.
			go.SetActive( false );
			HighlightEffect highlight = go.AddComponent<HighlightEffect>();
			go.AddComponent<ConditionBasedHighlightEnabler>().SetSerializedField( "m_highlightEffect", highlight )
				.SetSerializedField( "m_conditionList", List( Unseen( HasComparer.Has ) ) ).SetSerializedField( "m_bTargetEnabledState", false );

			// The conditions hold, act1 being unseen, which differs from the target false, so
			// there is no highlight.
			go.SetActive( true );
			Assert.False( highlight.highlighted );

			// Marking the recap seen makes the conditions false, equal to the target, so the
			// highlight comes on.
			ProgressionSaveData.SetStoryActRecapSeen( m_act1.strGuid );
			Assert.True( highlight.highlighted );

			go.SetActive( false );
			// While disabled, act2 becoming unseen makes the conditions true again, yet the
			// highlight keeps its old value.
			ProgressionSaveData.UnlockProgressionMilestone( m_milestone2 );
			Assert.True( highlight.highlighted );

			go.SetActive( true );
			// Re-enabling evaluates the conditions afresh and drops the highlight.
			Assert.False( highlight.highlighted );
		}

		//	a condition and its negation hold the opposite way before and after the change
		private void AssertFollows( IProgressionMilestoneDataCondition _condition, IProgressionMilestoneDataCondition _negatedCondition, bool _bMetBefore, Action _change )
		{
			// Each condition gets its own list from Watch, so each keeps its own reported state.
			Func<bool> condition = Watch( _condition ), negatedCondition = Watch( _negatedCondition );
			Assert.Equal( ( _bMetBefore, !_bMetBefore ), ( condition(), negatedCondition() ) );

			_change();

			Assert.Equal( ( !_bMetBefore, _bMetBefore ), ( condition(), negatedCondition() ) );
		}
	}
}

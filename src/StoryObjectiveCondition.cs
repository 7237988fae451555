/*
 * The condition is met when the presence of the configured objective among the handler's active
 * objectives agrees with the Is comparer. It is updated whenever any objective starts or finishes,
 * whichever objective that is.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check if a certain Story Objective is active.
	*/
	public class StoryObjectiveCondition : ProgressionMilestoneDataConditionBase<IsComparer, StoryObjective_SO>
	{
		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			// Without a configured objective, the condition is unmet for either comparer value.
			if( m_eTCompareValue == null )
			{
				return false;
			}

			// A null active-objective collection counts as not containing the objective, so a
			// non-Is comparer is met in that case.
			return ( StoryStateHandler.ActiveStoryObjectives?.Contains( m_eTCompareValue ) ?? false ) == ( m_eTComparer == IsComparer.Is );
		}

		protected override void StartEventListener()
		{
			StoryStateHandler.OnStoryObjectiveStarted += OnStoryObjectiveStarted;
			StoryStateHandler.OnStoryObjectiveFinished += OnStoryObjectiveFinished;
		}

		private void OnStoryObjectiveStarted( StoryObjective_SO _storyObjectiveSO )
		{
			UpdateEventBasedConditionMetState();
		}

		private void OnStoryObjectiveFinished( StoryObjective_SO _storyObjectiveSO )
		{
			UpdateEventBasedConditionMetState();
		}

		protected override void StopEventListener()
		{
			StoryStateHandler.OnStoryObjectiveStarted -= OnStoryObjectiveStarted;
			StoryStateHandler.OnStoryObjectiveFinished -= OnStoryObjectiveFinished;
		}
	}
}

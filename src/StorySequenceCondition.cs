/*
 * The condition is met when the configured sequence asset equals the handler's active sequence and
 * the comparer is Is, or when they differ and the comparer is not Is. It is updated on every
 * active-sequence change event.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check the current Story Sequence from the StoryStateHandler.
	*/
	public class StorySequenceCondition : ProgressionMilestoneDataConditionBase<IsComparer, StorySequence_SO>
	{
		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			// Two nulls compare equal, so with no compare value set and no active sequence, the Is
			// comparer is met.
			return ( m_eTCompareValue == StoryStateHandler.ActiveStorySequence ) == ( m_eTComparer == IsComparer.Is );
		}

		protected override void StartEventListener()
		{
			StoryStateHandler.OnActiveStorySequenceChanged += OnActiveStorySequenceChanged;
		}

		private void OnActiveStorySequenceChanged( StorySequence_SO _activeStorySequenceSO )
		{
			UpdateEventBasedConditionMetState();
		}

		protected override void StopEventListener()
		{
			StoryStateHandler.OnActiveStorySequenceChanged -= OnActiveStorySequenceChanged;
		}
	}
}

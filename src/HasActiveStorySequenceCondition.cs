/*
 * The condition is met when an active sequence exists and the comparer is Has, or when none exists
 * and the comparer is anything else. It asks the base to update its state whenever the story
 * handler reports a sequence change. The start and stop methods add and remove the same handler,
 * so stopping fully detaches it.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check if there is any active Story Sequence.
	*/
	public class HasActiveStorySequenceCondition : ProgressionMilestoneDataConditionBase<HasComparer, VoidComparer>
	{
		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			return ( StoryStateHandler.ActiveStorySequence != null ) == ( m_eTComparer == HasComparer.Has );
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

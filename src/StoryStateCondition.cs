/*
 * Compares the enum of the handler's active story state with the configured value; the comparer
 * chooses whether a match or a mismatch counts as met. It updates on each story state change
 * event.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check the current Story State from the StoryStateHandler.
	*/
	public class StoryStateCondition : ProgressionMilestoneDataConditionBase<IsComparer, StoryStateHandler.StoryState>
	{
		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			// With no active state, the condition is unmet for either comparer value, unlike a
			// plain mismatch, which satisfies a non-Is comparer.
			if( StoryStateHandler.ActiveStoryState is null )
			{
				return false;
			}

			return ( StoryStateHandler.ActiveStoryState.eStoryState == m_eTCompareValue ) == ( m_eTComparer == IsComparer.Is );
		}

		protected override void StartEventListener()
		{
			StoryStateHandler.OnStoryStateChanged += OnStoryStateChanged;
		}

		private void OnStoryStateChanged( StoryStateData _activeStoryState )
		{
			UpdateEventBasedConditionMetState();
		}

		protected override void StopEventListener()
		{
			StoryStateHandler.OnStoryStateChanged -= OnStoryStateChanged;
		}
	}
}

/*
 * Checks whether the active story state's enum lies inside a range set in the inspector, with the
 * comparer choosing inside or outside. It updates on each story state change event.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

using UnityEngine;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check if the current Story State from the StoryStateHandler is within a certain range.
	*/
	public class StoryStateRangeCondition : ProgressionMilestoneDataConditionBase<IsComparer, VoidComparer>
    {
		[SerializeField]
		private StoryStateHandler.StoryState m_eBeginRange;

		[SerializeField]
		private StoryStateHandler.StoryState m_eEndRange;

		private bool bValidateEndRange => m_eEndRange > m_eBeginRange;


		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			if( StoryStateHandler.ActiveStoryState is null )
			{
				return false;
			}

			// Both bounds are inclusive and compared by underlying enum value: with begin B and
			// end D, states B, C and D are inside. If begin is after end, nothing is inside, so
			// only a non-Is comparer can be met.
			return ( StoryStateHandler.ActiveStoryState.eStoryState >= m_eBeginRange && StoryStateHandler.ActiveStoryState.eStoryState <= m_eEndRange ) == ( m_eTComparer == IsComparer.Is );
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

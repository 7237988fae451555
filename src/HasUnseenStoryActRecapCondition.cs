/*
 * With Has, the condition is met while the story handler reports any unseen act; with the other
 * comparer value, it is met while none exists. Each change event from the handler triggers an
 * update.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions.GenericDataConditionComparers;
using ELLEDEX.World.Story;

namespace ELLEDEX.World
{
	/*
		Condition that can be used to check if there are any unseen Story Acts.
	*/
	public class HasUnseenStoryActRecapCondition : ProgressionMilestoneDataConditionBase<HasComparer, VoidComparer>
	{
		protected override bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null )
		{
			return StoryStateHandler.bHasAnyUnseenStoryActs() == ( m_eTComparer == HasComparer.Has );
		}

		protected override void StartEventListener()
		{
			StoryStateHandler.OnHasUnseenStoryActChanged += OnHasUnseenStoryActChanged;
		}

		/// <summary>
		/// The flag passed by the event is not read; only the update request is forwarded.
		/// </summary>
		private void OnHasUnseenStoryActChanged( bool _bHasAnyUnseen )
		{
			UpdateEventBasedConditionMetState();
		}

		protected override void StopEventListener()
		{
			StoryStateHandler.OnHasUnseenStoryActChanged -= OnHasUnseenStoryActChanged;
		}
	}
}

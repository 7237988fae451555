/*
 * Drives a HighlightPlus effect from a progression condition list. Enabling registers for change
 * events and applies the initial result, and each change applies the new result. Disabling
 * unregisters the handler and disposes the list.
 */
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.DataConditions;

using UnityEngine;
using HighlightPlus;

namespace ELLEDEX.World
{
	[RequireComponent(typeof(HighlightEffect))]
	public class ConditionBasedHighlightEnabler : MonoBehaviour
	{
		[SerializeField]
		private HighlightEffect m_highlightEffect = null;

		[SerializeField]
		private ProgressionMilestoneDataConditionList m_conditionList = null;

		/// <summary>
		/// When false, the mapping inverts, so the highlight shows while the conditions are unmet.
		/// </summary>
		[SerializeField]
		private bool m_bTargetEnabledState = true;

		
		private void OnEnable()
		{
			m_highlightEffect.highlighted = m_conditionList.bInitializeConditionsEventBased( OnConditionStateChanged ) == m_bTargetEnabledState;
		}

		private void OnDisable()
		{
			m_conditionList.DisableEventBasedConditionStateChange();
			m_conditionList.Dispose();
		}

		private void OnConditionStateChanged( GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass> _conditionList, bool _bConditionsMet )
		{
			m_highlightEffect.highlighted = _bConditionsMet == m_bTargetEnabledState;
		}
	}
}

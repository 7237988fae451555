using System;

using ELLEDEX.DataConditions;

using UnityEngine;

namespace ELLEDEX.PlayerProgression.Conditions
{
	/*
		The target that progression conditions are checked against. They read the progression themselves, so one shared instance serves them all.
	*/
	public class PlayerProgressionConditionMockClass
	{
	}


	public interface IProgressionMilestoneDataCondition : IDataCondition<PlayerProgressionConditionMockClass>
	{
	}


	/*
		Base of the progression conditions: a comparer and a value to compare with, both serialized.
		Listening, a condition tells its list through UpdateEventBasedConditionMetState when its state may have changed.
	*/
	[Serializable]
	public abstract class ProgressionMilestoneDataConditionBase<TComparer, TCompareValue> : IProgressionMilestoneDataCondition
	{
		[SerializeField]
		protected TComparer m_eTComparer;

		[SerializeField]
		protected TCompareValue m_eTCompareValue;


		private Action m_onConditionStateChanged;


		public bool bGetConditionMetState( PlayerProgressionConditionMockClass _checkTarget ) => bGetConditionMetStateInternal( _checkTarget );

		public void StartEventBasedConditionStateChange( Action _onConditionStateChanged )
		{
			m_onConditionStateChanged	= _onConditionStateChanged;
			StartEventListener();
		}

		public void StopEventBasedConditionStateChange()
		{
			StopEventListener();
			m_onConditionStateChanged	= null;
		}

		protected void UpdateEventBasedConditionMetState()
		{
			m_onConditionStateChanged?.Invoke();
		}

		protected abstract bool bGetConditionMetStateInternal( PlayerProgressionConditionMockClass _checkTarget, PlayerProgressionConditionMockClass _checkSource = null );

		protected abstract void StartEventListener();

		protected abstract void StopEventListener();
	}


	[Serializable]
	public class ProgressionMilestoneDataConditionList : GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>
	{
		public static readonly PlayerProgressionConditionMockClass s_mockCheckTarget = new PlayerProgressionConditionMockClass();


		public ProgressionMilestoneDataConditionList( bool _bAllConditionsRequired ) : base( _bAllConditionsRequired )
		{
		}

		public bool bCheckProgressionConditions() => bCheckConditions( s_mockCheckTarget );

		public bool bInitializeConditionsEventBased( Action<GenericDataConditionList<IProgressionMilestoneDataCondition, PlayerProgressionConditionMockClass>, bool> _conditionStateChangedCallback )
		{
			return bInitializeConditionsEventBased( s_mockCheckTarget, _conditionStateChangedCallback );
		}
	}
}

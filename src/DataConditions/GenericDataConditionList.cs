using System;
using System.Collections.Generic;

using UnityEngine;

namespace ELLEDEX.DataConditions
{
	/*
		A condition that a GenericDataConditionList checks against its target, and that tells the list when its state may have changed.
	*/
	public interface IDataCondition<TTarget>
	{
		bool bGetConditionMetState( TTarget _checkTarget );

		void StartEventBasedConditionStateChange( Action _onConditionStateChanged );

		void StopEventBasedConditionStateChange();
	}


	/*
		A list of conditions that holds when all of them hold, or any of them when it was made so; an empty list holds.
		Initialized event based, it checks again whenever one of its conditions reports a change and calls back when its state changed.
	*/
	[Serializable]
	public class GenericDataConditionList<TCondition, TTarget> : IDisposable where TCondition : IDataCondition<TTarget>
	{
		[SerializeReference]
		private List<TCondition> m_liConditions = new List<TCondition>();

		[SerializeField]
		private bool m_bAllConditionsRequired = true;


		private TTarget m_checkTarget;
		private Action<GenericDataConditionList<TCondition, TTarget>, bool> m_conditionStateChangedCallback;
		private bool m_bConditionsMet;


		public GenericDataConditionList( bool _bAllConditionsRequired )
		{
			m_bAllConditionsRequired = _bAllConditionsRequired;
		}

		public bool bCheckConditions( TTarget _checkTarget )
		{
			foreach( TCondition condition in m_liConditions )
			{
				if( condition.bGetConditionMetState( _checkTarget ) != m_bAllConditionsRequired )
				{
					return !m_bAllConditionsRequired;
				}
			}

			return m_bAllConditionsRequired || m_liConditions.Count == 0;
		}

		public bool bInitializeConditionsEventBased( TTarget _checkTarget, Action<GenericDataConditionList<TCondition, TTarget>, bool> _conditionStateChangedCallback )
		{
			DisableEventBasedConditionStateChange();

			m_checkTarget						= _checkTarget;
			m_conditionStateChangedCallback		= _conditionStateChangedCallback;
			m_bConditionsMet					= bCheckConditions( _checkTarget );

			foreach( TCondition condition in m_liConditions )
			{
				condition.StartEventBasedConditionStateChange( OnConditionStateChanged );
			}

			return m_bConditionsMet;
		}

		public void DisableEventBasedConditionStateChange()
		{
			foreach( TCondition condition in m_liConditions )
			{
				condition.StopEventBasedConditionStateChange();
			}
		}

		public void Dispose()
		{
			m_checkTarget						= default;
			m_conditionStateChangedCallback		= null;
			m_bConditionsMet					= false;
		}

		private void OnConditionStateChanged()
		{
			bool bConditionsMet					= bCheckConditions( m_checkTarget );

			if( bConditionsMet == m_bConditionsMet )
			{
				return;
			}

			m_bConditionsMet					= bConditionsMet;
			m_conditionStateChangedCallback?.Invoke( this, bConditionsMet );
		}
	}
}

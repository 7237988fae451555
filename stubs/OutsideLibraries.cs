/*
 * Stand-ins for the outside libraries the game's scripts call, not the libraries themselves: HighlightPlus (a
 * renderer effect, here only its switch), DOTween (an animation component, here empty), and the studio's utility
 * libraries LB_Utility and WelroRix (ordered initialization, logging, singletons, coroutines for static code and a
 * typed event manager), written from their callers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using WelroRix.Singletons;

namespace HighlightPlus
{
	public class HighlightEffect : MonoBehaviour
	{
		public bool highlighted;
	}
}

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
	}
}

namespace LB_Utility.Unity
{
	public interface IAssetGuidProvider
	{
		string strGuid { get; set; }
	}

	public interface IOrderedInitializable
	{
		void OrderedAwake( OrderedInitializer.InitializationCallback _finishedCallback );
		void OrderedStart( OrderedInitializer.InitializationCallback _finishedCallback );
	}

	//	awakes its initializables one after another, each once the one before has called back, then starts them the same way
	public class OrderedInitializer : MonoBehaviour
	{
		public delegate void InitializationCallback();

		[SerializeField]
		private MonoBehaviour[] m_arInitializables = null;


		private void Awake()
		{
			Initialize( 0, false );
		}

		private void Initialize( int _iIndex, bool _bStart )
		{
			if( _iIndex == m_arInitializables.Length )
			{
				if( !_bStart )
				{
					Initialize( 0, true );
				}

				return;
			}

			IOrderedInitializable initializable = (IOrderedInitializable)m_arInitializables[_iIndex];
			InitializationCallback next = () => Initialize( _iIndex + 1, _bStart );

			if( _bStart )
				initializable.OrderedStart( next );
			else
				initializable.OrderedAwake( next );
		}
	}

	public enum LogPrefix
	{
		Progression
	}

	public static class DebugHelper
	{
		public static void Log( string _strMessage, LogPrefix _eLogPrefix ) => Debug.Log( $"[{_eLogPrefix}] {_strMessage}" );
	}
}

namespace WelroRix
{
	//	the root namespace holds no type the game's scripts call
	internal static class NamespaceAnchor
	{
	}
}

namespace WelroRix.Unity.Data
{
	//	this namespace holds no type the game's scripts call
	internal static class NamespaceAnchor
	{
	}
}

namespace WelroRix.Singletons
{
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour, new()
	{
		private static T s_instance;

		public static T Instance => s_instance ??= new GameObject( typeof( T ).Name ).AddComponent<T>();
	}
}

namespace WelroRix.Unity
{
	//	runs coroutines for static code
	public class Coroutiner : MonoBehaviourSingleton<Coroutiner>
	{
	}
}

namespace WelroRix.Unity.Extensions
{
	public static class MonoBehaviourExtensions
	{
		//	the routine stands in the field before it starts, so a routine that clears the field on its first step leaves it clear
		public static void StartCoroutine( this MonoBehaviour _monoBehaviour, ref IEnumerator _coroField, IEnumerator _coroRoutine, bool _bStopRunning )
		{
			if( _bStopRunning && _coroField != null )
			{
				_monoBehaviour.StopCoroutine( _coroField );
			}

			_coroField = _coroRoutine;
			_monoBehaviour.StartCoroutine( _coroRoutine );
		}
	}
}

namespace WelroRix.Unity.EventManager
{
	public class GameEvent
	{
	}

	//	listeners per event type; raising an event calls those of its type
	public class UnityEventManager<T> where T : GameEvent
	{
		private static readonly Dictionary<Type, Delegate> s_dictListeners = new Dictionary<Type, Delegate>();

		public static void AddListener<TEvent>( Action<TEvent> _listener ) where TEvent : T
		{
			s_dictListeners[typeof( TEvent )] = Delegate.Combine( s_dictListeners.GetValueOrDefault( typeof( TEvent ) ), _listener );
		}

		public static void RemoveListener<TEvent>( Action<TEvent> _listener ) where TEvent : T
		{
			s_dictListeners[typeof( TEvent )] = Delegate.Remove( s_dictListeners.GetValueOrDefault( typeof( TEvent ) ), _listener );
		}

		public static void TriggerEvent( T _event )
		{
			s_dictListeners.GetValueOrDefault( _event.GetType() )?.DynamicInvoke( _event );
		}
	}
}

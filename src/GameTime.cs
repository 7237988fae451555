/*
 * Eases Unity's global time scale toward a target over a duration measured in unscaled time, using
 * one shared coroutine started on the Coroutiner singleton. A call made while a lerp runs only
 * rewrites the shared start, target, timer and callback, so the running coroutine restarts from
 * the current scale. Paused frames leave both the timer and the scale untouched.
 */
using System.Collections;
using System;

using UnityEngine;

using WelroRix.Unity.Extensions;
using WelroRix.Singletons;
using ELLEDEX.GameState;
using WelroRix.Unity;

namespace ELLEDEX.World
{
	public static class GameTime
	{
		/// <summary>
		/// Captured once at static initialization. Each new fixed step is this base times the time
		/// scale, so scaling never compounds.
		/// </summary>
		private static readonly float s_fDefaultFixedTimeStep = Time.fixedDeltaTime;


		private static IEnumerator s_coroLerpTimeScale				= null;

		private static float s_fTimeScaleLerpStartValue				= 0f;
		private static float s_fTimeScaleLerpTargetValue			= 0f;
		
		private static float s_fTimeScaleLerpTime					= 0f;
		private static float s_fTimeScaleLerpDuration				= 0f;

		private static event TimeScaleLerpUpdateEvent s_timeScaleLerpUpdateCallback;


		public static event Action<float> OnTimeScaleChanged;

		public delegate void TimeScaleLerpUpdateEvent( float _fUpdateProgress, float _fTimeScale );



		public static void SetGameTimeScale( float _fGameTimeScale, float _fLerpDuration, TimeScaleLerpUpdateEvent _lerpUpdateCallback = null )
		{
			s_fTimeScaleLerpDuration				= _fLerpDuration;
			s_fTimeScaleLerpStartValue				= Time.timeScale;
			s_fTimeScaleLerpTargetValue				= _fGameTimeScale;
			s_fTimeScaleLerpTime					= 0f;
			s_timeScaleLerpUpdateCallback			= _lerpUpdateCallback;

			if( s_coroLerpTimeScale is null )
			{
				Coroutiner.Instance.StartCoroutine( ref s_coroLerpTimeScale, coroLerpTimeScale(), true );
			}
		}

		private static IEnumerator coroLerpTimeScale()
		{
			// The zero-timer check guarantees at least one update even when the duration is zero;
			// progress then jumps straight to 1 and the loop exits.
			while( s_fTimeScaleLerpTime < s_fTimeScaleLerpDuration || s_fTimeScaleLerpTime == 0f )
			{
				if( !GameStateManager.bGamePaused )
				{
					s_fTimeScaleLerpTime			+= Time.unscaledDeltaTime;
					// Example: lerping from 1 to 0.2 over 2 s, after 1 s progress is 0.5 and the
					// scale is 0.6. The fixed step then becomes 0.6 times the captured default.
					float fProgress					= s_fTimeScaleLerpDuration > 0f ? Mathf.Clamp01( s_fTimeScaleLerpTime / s_fTimeScaleLerpDuration ) : 1f;

					float fTimeScale				= Mathf.Lerp( s_fTimeScaleLerpStartValue, s_fTimeScaleLerpTargetValue, fProgress );

					Time.timeScale					= fTimeScale;
					Time.fixedDeltaTime				= s_fDefaultFixedTimeStep * Time.timeScale;

					s_timeScaleLerpUpdateCallback?.Invoke( fProgress, fTimeScale );
					OnTimeScaleChanged?.Invoke( Time.timeScale );
				}

				yield return null;
			}

			s_timeScaleLerpUpdateCallback			= null;
			s_coroLerpTimeScale						= null;
		}
	}
}

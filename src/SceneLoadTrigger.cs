/*
 * Trigger volume that, when a Player-tagged collider enters, raises a static teleport event. The
 * event hands subscribers a callback that calls UnloadAllScenes on the scene manager singleton and
 * then loads the configured scene references. Subscribers choose when to run that callback and
 * receive the serialized position-reset flag alongside it.
 */
using ELLEDEX.SceneManagement;

using UnityEngine;

using System.Collections.Generic;
using System;

using WelroRix.Singletons;

namespace ELLEDEX.World
{
	[SelectionBase]
	public class SceneLoadTrigger : MonoBehaviour
	{
		public delegate void PlayerTeleportationEvent( Action _loadScenesCallback, bool _bResetPlayerPosition );

		public static event PlayerTeleportationEvent OnPlayerEnteredTrigger;


		[SerializeField]
		private AssetReferenceSceneAsset[] m_arLoadSceneReferences			= null;

		[SerializeField]
		private bool m_bResetPlayerPosToZero								= true;


		private List<Transform> m_liPlayerTransforms						= new List<Transform>();
		private int m_iCount												= 0;


		#region LoadScripts
		private void OnTriggerEnter( Collider other )
		{
			if( !other.CompareTag( "Player" ) )
			{
				return;
			}

			m_iCount++;
			// The tagged collider must have a parent and a grandparent, because the grandparent
			// transform is what gets stored here and removed again on exit.
			m_liPlayerTransforms.Add( other.transform.parent.parent );

			OnPlayerEnteredTrigger?.Invoke( LoadScenes, m_bResetPlayerPosToZero );
		}

		private void OnTriggerExit( Collider other )
		{
			if( !other.CompareTag( "Player" ) )
			{
				return;
			}

			m_iCount--;

			m_liPlayerTransforms.Remove( other.transform.parent.parent );
		}

		private void LoadScenes()
		{
			MonoBehaviourSingleton<UnitySceneManager>.Instance.UnloadAllScenes();
			UnitySceneManager.LoadScenes( m_arLoadSceneReferences );
		}
		#endregion
	}
}

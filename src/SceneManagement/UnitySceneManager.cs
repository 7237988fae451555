/*
 * Starts an additive Addressables load for each given scene reference and keeps every returned
 * handle on the singleton instance. UnloadAllScenes then hands each kept handle to
 * Addressables.UnloadSceneAsync.
 */
using System.Collections.Generic;

using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

using WelroRix.Singletons;

namespace ELLEDEX.SceneManagement
{
	/*
		Loads scenes additively through Addressables and unloads the ones it loaded.
	*/
	public class UnitySceneManager : MonoBehaviourSingleton<UnitySceneManager>
	{
		private readonly List<AsyncOperationHandle<SceneInstance>> m_liLoadedScenes = new List<AsyncOperationHandle<SceneInstance>>();


		public static void LoadScenes( AssetReferenceSceneAsset[] _arSceneReferences )
		{
			foreach( AssetReferenceSceneAsset sceneReference in _arSceneReferences )
			{
				// The handle is stored as soon as the load starts, before the scene has finished
				// loading.
				Instance.m_liLoadedScenes.Add( Addressables.LoadSceneAsync( sceneReference, LoadSceneMode.Additive ) );
			}
		}

		public void UnloadAllScenes()
		{
			foreach( AsyncOperationHandle<SceneInstance> sceneHandle in m_liLoadedScenes )
			{
				Addressables.UnloadSceneAsync( sceneHandle );
			}

			// Cleared after the loop, so a second call does not unload the same handles again.
			m_liLoadedScenes.Clear();
		}
	}
}

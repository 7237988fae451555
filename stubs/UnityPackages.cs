/*
 * Stand-in for Unity's packages, not the packages themselves: Localization (a LocalizedString looked up in the
 * string tables of the selected locale), Addressables (assets and scenes loaded by key or label from what the host's
 * part registered, done one frame later), ResourceManagement (the operation handle) and the engine's scene list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.Localization.Settings;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.Localization
{
	[Serializable]
	public class LocalizedString
	{
		public string TableReference;
		public string TableEntryReference;

		public LocalizedString( string _strTableReference, string _strTableEntryReference )
		{
			TableReference		= _strTableReference;
			TableEntryReference	= _strTableEntryReference;
		}

		public string GetLocalizedString() => LocalizationSettings.strGetLocalizedString( TableReference, TableEntryReference );
	}
}

namespace UnityEngine.Localization.Settings
{
	public static class LocalizationSettings
	{
		private static readonly Dictionary<(string, string), IDictionary<string, string>> s_dictStringTables = new Dictionary<(string, string), IDictionary<string, string>>();

		/// <summary>
		/// A plain locale code here; in the Localization package SelectedLocale is a Locale object.
		/// </summary>
		public static string SelectedLocale = "en";

		//	stand-in only: one locale's string table, as the project's table assets hold it
		public static void AddStringTable( string _strLocale, string _strTable, IDictionary<string, string> _dictEntries ) => s_dictStringTables[( _strLocale, _strTable )] = _dictEntries;

		internal static string strGetLocalizedString( string _strTable, string _strEntry )
		{
			if( s_dictStringTables.TryGetValue( ( SelectedLocale, _strTable ), out IDictionary<string, string> dictEntries ) && dictEntries.TryGetValue( _strEntry, out string strText ) )
			{
				return strText;
			}

			return $"No translation found for '{_strEntry}' in {_strTable}";
		}
	}
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus
	{
		None,
		Succeeded,
		Failed
	}

	//	a class here, a struct in the package: either way every copy sees the one operation
	public sealed class AsyncOperationHandle<T>
	{
		public bool IsDone { get; internal set; }
		public AsyncOperationStatus Status { get; internal set; }
		public T Result { get; internal set; }
	}
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
	public struct SceneInstance
	{
		public Scene Scene;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static readonly List<Scene> s_liLoadedScenes = new List<Scene>();

		public static int sceneCount => s_liLoadedScenes.Count;

		public static Scene GetSceneAt( int _iIndex ) => s_liLoadedScenes[_iIndex];
	}
}

namespace UnityEngine.AddressableAssets
{
	public interface IKeyEvaluator
	{
		object RuntimeKey { get; }
	}

	[Serializable]
	public class AssetReference : IKeyEvaluator
	{
		[SerializeField]
		private string m_AssetGUID;

		public AssetReference( string _strGuid ) => m_AssetGUID = _strGuid;

		public object RuntimeKey => m_AssetGUID;
	}

	[Serializable]
	public class AssetLabelReference : IKeyEvaluator
	{
		public string labelString;

		public object RuntimeKey => labelString;
	}

	public static class Addressables
	{
		private static readonly List<(object asset, string[] arLabels)> s_liCatalog = new List<(object, string[])>();


		//	stand-in only: an asset of the host's catalogue under its labels
		public static void RegisterAsset( object _asset, params string[] _arLabels ) => s_liCatalog.Add( ( _asset, _arLabels ) );

		//	a load that finds nothing under the key fails, and a failed load holds no Result
		public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>( object _key, Action<T> _callback )
		{
			object key = _key is IKeyEvaluator keyEvaluator ? keyEvaluator.RuntimeKey : _key;

			return Run( () =>
			{
				IList<T> liAssets = s_liCatalog.Where( _entry => _entry.arLabels.Contains( key ) ).Select( _entry => _entry.asset ).OfType<T>().ToList();

				foreach( T asset in liAssets )
				{
					_callback?.Invoke( asset );
				}

				return ( liAssets.Count > 0 ? liAssets : null, liAssets.Count > 0 );
			} );
		}

		/// <summary>
		/// Here the scene is named after the key's string, or its RuntimeKey, and Single mode only
		/// empties the stub's scene list; in Addressables the key selects a scene asset whose own
		/// name the loaded Scene carries.
		/// </summary>
		public static AsyncOperationHandle<SceneInstance> LoadSceneAsync( object _key, LoadSceneMode _eLoadMode = LoadSceneMode.Single )
		{
			return Run( () =>
			{
				if( _eLoadMode == LoadSceneMode.Single )
				{
					SceneManager.s_liLoadedScenes.Clear();
				}

				Scene scene = new Scene { name = ( _key is IKeyEvaluator keyEvaluator ? keyEvaluator.RuntimeKey : _key ).ToString() };
				SceneManager.s_liLoadedScenes.Add( scene );
				return ( new SceneInstance { Scene = scene }, true );
			} );
		}

		public static AsyncOperationHandle<SceneInstance> UnloadSceneAsync( AsyncOperationHandle<SceneInstance> _handle )
		{
			return Run( () => ( _handle.Result, SceneManager.s_liLoadedScenes.Remove( _handle.Result.Scene ) ) );
		}

		/// <summary>
		/// Release here only clears the handle's Result, while Addressables lowers the handle's
		/// reference count and unloads its assets once that count reaches zero.
		/// </summary>
		public static void Release<T>( AsyncOperationHandle<T> _handle )
		{
			if( _handle != null )
			{
				_handle.Result = default;
			}
		}

		private static AsyncOperationHandle<T> Run<T>( Func<(T, bool)> _operation )
		{
			AsyncOperationHandle<T> handle = new AsyncOperationHandle<T>();
			EngineLoop.Start( new Coroutine( null, coroRunNextFrame( handle, _operation ) ) );
			return handle;
		}

		private static IEnumerator coroRunNextFrame<T>( AsyncOperationHandle<T> _handle, Func<(T, bool)> _operation )
		{
			yield return null;

			( T result, bool bSucceeded ) = _operation();
			_handle.Result	= result;
			_handle.Status	= bSucceeded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
			_handle.IsDone	= true;
		}
	}
}

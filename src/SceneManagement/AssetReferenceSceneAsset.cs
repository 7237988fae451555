using System;

using UnityEngine.AddressableAssets;

namespace ELLEDEX.SceneManagement
{
	//	an Addressables reference to a scene
	[Serializable]
	public class AssetReferenceSceneAsset : AssetReference
	{
		public AssetReferenceSceneAsset( string _strGuid ) : base( _strGuid )
		{
		}
	}
}

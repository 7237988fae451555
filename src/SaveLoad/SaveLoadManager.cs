using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

using UnityEngine;

using WelroRix.Singletons;

namespace ELLEDEX.SaveLoad
{
	/*
		Holds the progression data to save, and writes it to storage after letting its owners put in their last values.
	*/
	public class SaveLoadManager : MonoBehaviourSingleton<SaveLoadManager>
	{
		public static event Action OnBeforeSaveProgressionToStorage;


		private readonly Dictionary<string, string> m_dictProgressionData = new Dictionary<string, string>();


		public static string strProgressionFilePath => Path.Combine( Application.persistentDataPath, "Progression.json" );


		public void SaveProgressionData( string _strKey, string _strValue )
		{
			m_dictProgressionData[_strKey] = _strValue;
		}

		public void SaveProgressionToStorage()
		{
			OnBeforeSaveProgressionToStorage?.Invoke();

			File.WriteAllText( strProgressionFilePath, JsonSerializer.Serialize( m_dictProgressionData ) );
		}
	}
}

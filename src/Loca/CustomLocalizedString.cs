/*
 * Wraps a serialized LocalizedString and returns its text, looked up through the Localization
 * package, when asked.
 */
using System;

using UnityEngine;
using UnityEngine.Localization;

namespace ELLEDEX.Loca
{
	[Serializable]
	public class CustomLocalizedString
	{
		[SerializeField]
		private LocalizedString m_localizedString = null;


		public string strGetLocalizedText() => m_localizedString.GetLocalizedString();
	}
}

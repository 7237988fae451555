using UnityEngine;

namespace ELLEDEX.Environment
{
	public class DaytimeManager : MonoBehaviour
	{
		public enum Daytime
		{
			Day,
			Night
		}

		//	a daytime that the story forces for now; null when none is forced
		public static Daytime? s_eForcedDaytime = null;
	}
}

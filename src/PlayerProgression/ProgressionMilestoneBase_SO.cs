using UnityEngine;

namespace ELLEDEX.PlayerProgression
{
	/*
		A progression milestone as an asset; ProgressionSaveData tells whether it is unlocked.
	*/
	public class ProgressionMilestoneBase_SO : ScriptableObject
	{
	}
}

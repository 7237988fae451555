/*
 * Holds unlocked milestones and seen act recaps in two static in-memory sets, and raises the
 * matching event only the first time an entry is added, since HashSet.Add returns false for one
 * already there. Queries just test membership, and nothing here reads or writes storage.
 */
using System;
using System.Collections.Generic;

namespace ELLEDEX.PlayerProgression
{
	/*
		The player's progression: which milestones are unlocked and which story act recaps were seen. Each is raised once, when it first happens.
	*/
	public static class ProgressionSaveData
	{
		private static readonly HashSet<ProgressionMilestoneBase_SO> s_hashUnlockedMilestones	= new HashSet<ProgressionMilestoneBase_SO>();
		/// <summary>
		/// Recaps are keyed by the act's guid string, so two acts with the same guid share one seen
		/// flag.
		/// </summary>
		private static readonly HashSet<string> s_hashSeenStoryActRecaps						= new HashSet<string>();


		public static event Action<ProgressionMilestoneBase_SO> OnProgressionMilestoneUnlocked;
		public static event Action<string> OnStoryActRecapSeen;


		public static bool bIsProgressionMilestoneUnlocked( ProgressionMilestoneBase_SO _milestoneSO ) => s_hashUnlockedMilestones.Contains( _milestoneSO );

		public static bool bHasSeenStoryActRecap( string _strStoryActGuid ) => s_hashSeenStoryActRecaps.Contains( _strStoryActGuid );

		public static void UnlockProgressionMilestone( ProgressionMilestoneBase_SO _milestoneSO )
		{
			if( s_hashUnlockedMilestones.Add( _milestoneSO ) )
			{
				OnProgressionMilestoneUnlocked?.Invoke( _milestoneSO );
			}
		}

		public static void SetStoryActRecapSeen( string _strStoryActGuid )
		{
			if( s_hashSeenStoryActRecaps.Add( _strStoryActGuid ) )
			{
				OnStoryActRecapSeen?.Invoke( _strStoryActGuid );
			}
		}
	}
}

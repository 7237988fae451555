/*
 * Serializable value type bundling four inspector-set spawn transforms, one for each player and
 * one for each player's companion. They are exposed read-only and convert implicitly into
 * WorldTeleportationData.
 */
using UnityEngine;

namespace ELLEDEX.World
{
	[System.Serializable]
	public struct WorldRoomSpawnData
	{
		[SerializeField]
		private Transform m_tPlayer1Spawn;
		[SerializeField]
		private Transform m_tPlayer1CompanionSpawn;

		[SerializeField]
		private Transform m_tPlayer2Spawn;
		[SerializeField]
		private Transform m_tPlayer2CompanionSpawn;

		public Transform tPlayer1Spawn => m_tPlayer1Spawn;
		public Transform tPlayer1CompanionSpawn => m_tPlayer1CompanionSpawn;

		public Transform tPlayer2Spawn => m_tPlayer2Spawn;
		public Transform tPlayer2CompanionSpawn => m_tPlayer2CompanionSpawn;

		public WorldRoomSpawnData( Transform tPlayer1Spawn, Transform tPlayer1CompanionSpawn, Transform tPlayer2Spawn, Transform tPlayer2CompanionSpawn )
		{
			m_tPlayer1Spawn						= tPlayer1Spawn;
			m_tPlayer1CompanionSpawn			= tPlayer1CompanionSpawn;
			m_tPlayer2Spawn						= tPlayer2Spawn;
			m_tPlayer2CompanionSpawn			= tPlayer2CompanionSpawn;
		}

		/// <summary>
		/// Passes the transforms in the order player 1, player 1 companion, player 2, player 2
		/// companion, so a spawn data value can be used wherever teleportation data is expected.
		/// </summary>
		public static implicit operator WorldTeleportationData( WorldRoomSpawnData _spawnData )
		{
			return new WorldTeleportationData( _spawnData.tPlayer1Spawn, _spawnData.tPlayer1CompanionSpawn, _spawnData.tPlayer2Spawn, _spawnData.tPlayer2CompanionSpawn );
		}
	}
}

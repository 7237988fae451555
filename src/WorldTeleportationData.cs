/*
 * Holds where two players and their companions end up after a teleport, as four world positions
 * and four rotations. The three constructors chain from spawn data to four Transforms to eight raw
 * values, so every path ends in the same field-by-field assignment. Positions and rotations are
 * value types, so the struct keeps a snapshot taken at construction and does not follow the
 * Transforms if they move later.
 */
using UnityEngine;

namespace ELLEDEX.World
{
    public struct WorldTeleportationData
    {
        public Vector3 m_v3TeleportPosP1;
        public Vector3 m_v3TeleportPosP1Companion;
        public Vector3 m_v3TeleportPosP2;
        public Vector3 m_v3TeleportPosP2Companion;
        
        public Quaternion m_qTeleportRotationP1;
        public Quaternion m_qTeleportRotationP1Companion;
        public Quaternion m_qTeleportRotationP2;
        public Quaternion m_qTeleportRotationP2Companion;  

        /// <summary>
        /// Passes the spawn data's Transforms in the order player 1, player 1 companion, player 2,
        /// player 2 companion, which is the parameter order the Transform constructor expects.
        /// </summary>
        public WorldTeleportationData(WorldRoomSpawnData _spawnData) :
            this(_spawnData.tPlayer1Spawn, _spawnData.tPlayer1CompanionSpawn, _spawnData.tPlayer2Spawn,
                _spawnData.tPlayer2CompanionSpawn)
        {
            
        }
        
        /// <summary>
        /// Reads each Transform's world position and rotation once, at call time, so all four
        /// Transforms must be assigned when this runs.
        /// </summary>
        public WorldTeleportationData(Transform _tPositionPlayer1, Transform _tPositionPlayer1Companion, Transform _tPositionPlayer2, Transform _tPositionPlayer2Companion) :
            this(_tPositionPlayer1.position, _tPositionPlayer1Companion.position, _tPositionPlayer2.position,
                _tPositionPlayer2Companion.position, _tPositionPlayer1.rotation, _tPositionPlayer1Companion.rotation,
                _tPositionPlayer2.rotation, _tPositionPlayer2Companion.rotation)
        {

        }

        /// <summary>
        /// All four positions come first and then the four rotations, each group in the same player
        /// order. Every position parameter shares one type and every rotation parameter shares
        /// another, so swapped arguments still compile and would silently put a player on a
        /// companion's spot.
        /// </summary>
        public WorldTeleportationData(Vector3 _v3TeleportPosP1, Vector3 _v3TeleportPosP1Companion, Vector3 _v3TeleportPosP2,
            Vector3 _v3TeleportPosP2Companion, Quaternion _qTeleportRotationP1, Quaternion _qTeleportRotationP1Companion,
            Quaternion _qTeleportRotationP2, Quaternion _qTeleportRotationP2Companion)
        {
            m_v3TeleportPosP1 = _v3TeleportPosP1;
            m_v3TeleportPosP1Companion = _v3TeleportPosP1Companion;
            m_v3TeleportPosP2 = _v3TeleportPosP2;
            m_v3TeleportPosP2Companion = _v3TeleportPosP2Companion;
            m_qTeleportRotationP1 = _qTeleportRotationP1;
            m_qTeleportRotationP1Companion = _qTeleportRotationP1Companion;
            m_qTeleportRotationP2 = _qTeleportRotationP2;
            m_qTeleportRotationP2Companion = _qTeleportRotationP2Companion;
        }
    }
}

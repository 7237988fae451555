/*
 * Defines a story sequence as an asset: an editor-only description, a flag for the player
 * resources HUD, an optional forced time of day, and a condition list that decides whether the
 * sequence applies. Like the other story assets, it exposes a guid through the asset-guid
 * interface. The condition check is evaluated against progression each time it is called.
 */
using LB_Utility.Unity;
using ELLEDEX.World;
using UnityEngine;
using ELLEDEX.Environment;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.SceneManagement;
using UnityEngine.Serialization;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// A story sequence defines what happens in the game.
    /// </summary>
    [CreateAssetMenu(fileName = "StorySequence_NAME", menuName = "Story/Story Sequence")]
    public class StorySequence_SO : ScriptableObject, IAssetGuidProvider
    {
        /// <summary>
        /// The guid that uniquely identifies this asset
        /// </summary>
        [SerializeField]
        private string m_strGuid;

        /// <summary>
        /// Description of this Story Sequence. Only for editor use.
        /// </summary>
        [SerializeField] [TextArea(1, 5)]
        private string m_strDescription;

        /// <summary>
        /// If true, Player Resources Hud is shown while this Story Sequence is active
        /// </summary>
        [Tooltip("If true, Player Resources Hud is shown even when this Story Sequence is active.")][SerializeField]
        private bool m_bShowPlayerResources;
        
        /// <summary>
        /// If true, forces a certain daytime during this sequence
        /// </summary>
        [SerializeField]
        private bool m_bForceDaytime;

        /// <summary>
        /// The daytime forced
        /// </summary>
        [SerializeField]
        private DaytimeManager.Daytime m_eForcedDaytime;

        /// <summary>
        /// The list that stores what conditions must be met
        /// in order for this story sequence to happen.
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_conditionList;

        #region Interface Implementations

        /// <summary>
        /// The setter writes into the serialized field, so a guid assigned here becomes the asset's
        /// stored identifier.
        /// </summary>
        public string strGuid
        {
            get => m_strGuid;
            set => m_strGuid = value;
        }
        #endregion
        
        #region Get/Set
        
        /// <summary>
        /// Exposes the stored flag unchanged; this class does not act on it itself.
        /// </summary>
        public bool bShowPlayerResources => m_bShowPlayerResources;
        
        /// <summary>
        /// The forced daytime is stored separately from this flag. The eForcedDaytime getter
        /// returns its value whether or not this flag is set, so callers need to read the flag
        /// first to know whether that value applies.
        /// </summary>
        public bool bForceDaytime => m_bForceDaytime;
        
        public DaytimeManager.Daytime eForcedDaytime => m_eForcedDaytime;
        
        /// <summary>
        /// Returns the list itself rather than a copy, so changes made through it alter the asset's
        /// data.
        /// </summary>
        public ProgressionMilestoneDataConditionList ConditionList => m_conditionList;
        
        #endregion

        #region Functions

        /// <summary>
        /// Checks if the conditions for this story sequence are met
        /// </summary>
        /// <returns>Whether the conditions are met</returns>
        public bool bConditionsMet()
        {
            // A null condition list means the sequence's conditions always count as met. Otherwise
            // the list's own check decides.
            return m_conditionList == null || m_conditionList.bCheckProgressionConditions();
        }

        #endregion
    }
}

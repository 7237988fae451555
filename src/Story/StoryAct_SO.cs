/*
 * Describes one story act as an asset: its localized titles, description and artwork, plus an
 * optional progression milestone that marks the act as complete. The guid is stored in a
 * serialized field and exposed through the asset-guid interface with both a getter and a setter.
 * Completion is computed on demand from progression save data rather than stored on the asset.
 */
using LB_Utility.Unity;
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Stores a story act. Includes things like Act Title and unlock conditions
    /// </summary>
    [CreateAssetMenu(fileName = "StoryAct_ACTNAME", menuName = "Story/Story Act")]
    public class StoryAct_SO : ScriptableObject, IAssetGuidProvider
    {
        /// <summary>
        /// The guid that uniquely identifies this asset
        /// </summary>
        [SerializeField]
        private string m_strGuid;

        /// <summary>
        /// Conditions to finish this act
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneBase_SO m_unlockConditionMilestoneSO;

        /// <summary>
        /// Full localized act title; the short title below is a separate string and is not derived
        /// from it.
        /// </summary>
        [SerializeField]
        private CustomLocalizedString m_actTitle;

        [SerializeField]
        private CustomLocalizedString m_shortTitle;

        [SerializeField]
        private CustomLocalizedString m_description;

        [SerializeField]
        private Sprite m_artwork;

        #region GET/SET

        public ProgressionMilestoneBase_SO UnlockConditionMilestoneSO => m_unlockConditionMilestoneSO;

        public CustomLocalizedString ActTitle => m_actTitle;

        public CustomLocalizedString ShortTitle => m_shortTitle;

        public CustomLocalizedString Description => m_description;

        public Sprite Artwork => m_artwork;

        #endregion

        #region Interface Implementations

        /// <summary>
        /// The setter writes straight into the serialized field, so a guid assigned through the
        /// interface becomes the asset's stored identity.
        /// </summary>
        public string strGuid
        {
            get => m_strGuid;
            set => m_strGuid = value;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Whether the act's completion conditions are met
        /// </summary>
        /// <returns></returns>
        public bool bCompletionConditionsMet()
        {
            // A missing milestone counts as completed, so an act with no milestone always reports
            // true. Otherwise the answer comes from the progression save data at the moment of the
            // call.
            return m_unlockConditionMilestoneSO == null ||
                   ProgressionSaveData.bIsProgressionMilestoneUnlocked(m_unlockConditionMilestoneSO);
        }

        #endregion
    }
}

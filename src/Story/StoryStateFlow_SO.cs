/*
 * Lists the story states for a flow as an ordered array. Each entry pairs a state value with the
 * progression conditions that must hold for it and an optional scene to load at game start. The
 * flow asset only stores and exposes this array, and each entry checks its own conditions on
 * demand. The array getter returns the serialized array itself, so the authored order is
 * preserved, and writes made through it change the asset's data.
 */
using System;
using ELLEDEX.PlayerProgression.Conditions;
using ELLEDEX.SceneManagement;
using UnityEngine;
using UnityEngine.AddressableAssets;
using static ELLEDEX.World.Story.StoryStateHandler;

namespace ELLEDEX.World.Story
{
    /// <summary>
    /// Stores which story states to play and under which conditions
    /// in order to play them.
    /// </summary>
    [CreateAssetMenu(fileName = "StoryStateFlow_STATE", menuName = "Story/State Flow")]
    public class StoryStateFlow_SO : ScriptableObject
    {
        /// <summary>
        /// Stores which story states to play and under which conditions
        /// in order to play them.
        /// </summary>
        [SerializeField]
        private StoryStateData[] m_arStoryStates;

        /// <summary>
        /// Stores which story states to play and under which conditions
        /// in order to play them.
        /// </summary>
        public StoryStateData[] arStoryStates => m_arStoryStates;
    }

    /// <summary>
    /// Story state that should be played. Made up of the story and
    /// the conditions that need to be met in order to play the story
    /// state.
    /// </summary>
    [Serializable]
    public class StoryStateData
    {
        /// <summary>
        /// The story state that should be played
        /// </summary>
        [SerializeField]
        private StoryState m_eStoryState;

        /// <summary>
        /// The conditions that must be met in order to play the story state
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_stateConditions = new ProgressionMilestoneDataConditionList(true);
        
        /// <summary>
        /// A special scene to load instead of the Game Start Room. If this field
        /// is assigned, the loading will start by loading this scene instead of
        /// the normal room assigned to the Game Start milestone.
        /// </summary>
        [SerializeField]
        private AssetReferenceSceneAsset m_gameStartScene;
        
        /// <summary>
        /// The story state that should be played
        /// </summary>
        public StoryState eStoryState => m_eStoryState;

        /// <summary>
        /// When this reference is assigned, loading starts from this scene instead of the room tied
        /// to the Game Start milestone, as the field's own comment states.
        /// </summary>
        public AssetReferenceSceneAsset GameStartScene => m_gameStartScene;

        /// <summary>
        /// The conditions that must be met in order to play the story state
        /// </summary>
        public ProgressionMilestoneDataConditionList StateConditions => m_stateConditions;

        #region Functions

        /// <summary>
        /// Checks if the conditions for this story state are met
        /// </summary>
        /// <returns>Whether the conditions are met</returns>
        public bool bConditionsMet()
        {
            // The list is created by the field initializer, but the null check still makes a null
            // list count as conditions met rather than throwing.
            return m_stateConditions == null || m_stateConditions.bCheckProgressionConditions();
        }

        #endregion
    }
}

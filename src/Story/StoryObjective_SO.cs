/*
 * Defines one objective as an asset: the localized text to show and two condition lists that
 * decide when the objective may start and when it counts as finished. Both checks run against
 * current progression whenever they are called, so the results change as the player progresses and
 * nothing is cached here.
 */
using ELLEDEX.Loca;
using ELLEDEX.PlayerProgression;
using ELLEDEX.PlayerProgression.Conditions;
using UnityEngine;

namespace ELLEDEX.World.Story
{
    [CreateAssetMenu(fileName = "StoryObjective_STORYSTATE_OBJECTIVE", menuName = "Story/Objective")]
    public class StoryObjective_SO : ScriptableObject
    {
        #region Editor Variables

        /// <summary>
        /// Localized objective text, resolved only when strGetObjectiveText is called.
        /// </summary>
        [SerializeField]
        private CustomLocalizedString m_objectiveText;
        
        /// <summary>
        /// The conditions that must be fulfilled in order for this objective to start
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_startConditions;
        
        /// <summary>
        /// The conditions to end this objective
        /// </summary>
        [SerializeField]
        private ProgressionMilestoneDataConditionList m_finishConditions;
        
        #endregion
        
        #region Get/Set

        public ProgressionMilestoneDataConditionList StartConditions => m_startConditions;
        
        public ProgressionMilestoneDataConditionList FinishConditions => m_finishConditions;
        
        #endregion
        
        #region Functions

        
        /// <summary>
        /// Whether all the conditions to end this objective are fulfilled
        /// </summary>
        /// <returns></returns>
        public bool bIsFinished()
        {
            // A null finish list means the objective counts as finished immediately. Otherwise
            // every finish condition is evaluated by the list itself.
            return m_finishConditions == null || m_finishConditions.bCheckProgressionConditions();
        }

        /// <summary>
        /// Whether all conditions are met for this objective to start
        /// </summary>
        /// <returns></returns>
        public bool bCanStart()
        {
            // A null start list means the objective can always start, which matches how a missing
            // finish list is handled.
            return m_startConditions == null || m_startConditions.bCheckProgressionConditions();
        }

        /// <summary>
        /// Get localized objective text
        /// </summary>
        /// <returns></returns>
        public string strGetObjectiveText()
        {
            // Resolves the text at call time, so the result depends on the locale active at that
            // moment.
            return m_objectiveText.strGetLocalizedText();
        }

        #endregion
    }
}

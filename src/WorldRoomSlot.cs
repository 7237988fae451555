/*
 * Base component for a room's minimap slot. It holds serialized references to the minimap objects,
 * the highlight and visited renderers, the highlight tween and the grid layouts. Visited state,
 * visibility, highlight animation, opacity and minimap content are handled through virtual hooks
 * that do nothing at this level. GetSpriteRenderer pairs each grid layout with its sprite
 * renderers for later per-grid access.
 */
using DG.Tweening;

using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using WelroRix.Unity.Data;
using WelroRix.Unity.Extensions;

namespace ELLEDEX.World
{
	public class WorldRoomSlot : MonoBehaviour
	{
		[SerializeField]
		protected GameObject m_goRoomMinimap				= null;
		[SerializeField]
		protected Collider m_floorMapCursorTrigger			= null; 
		[SerializeField]
		protected List<GameObject> m_liGridLayouts			= null;

		[SerializeField]
		protected GameObject m_goRoomMinimapVisited			= null;
		[SerializeField]
		protected MeshRenderer m_visitedMeshRenderer		= null;

		[SerializeField]
		protected GameObject m_goRoomMinimapHighlight		= null;
		[SerializeField]
		protected MeshRenderer m_highlightMeshRenderer		= null;
		[SerializeField]
		protected DOTweenAnimation m_tweenHighlightAnimation= null;


		protected Color m_visitedRegularColor			= new Color();
		protected Color m_visitedReducedColor			= new Color();


		public float fCurrentRoomOpacity							{ get; protected set; }


		protected List<( GameObject _goMinimapBackground, List<SpriteRenderer> _liSpriteRenderer )> m_liGridToSpriteRenderer;


		/// <summary>
		/// Static, so a single subscription list is shared across every slot instance.
		/// </summary>
		public static Action<bool> s_OnFloorMapToggledEvent;


		protected bool m_bFloorMapToggled;
		protected int m_iTriggerLayer;


		protected void GetSpriteRenderer()
		{
			if( m_liGridToSpriteRenderer is null )
				m_liGridToSpriteRenderer = new List<(GameObject _goMinimapBackground, List<SpriteRenderer> _liSpriteRenderer)>();

			for( int i = 0; i < m_liGridLayouts.Count; i++ )
			{
				// Without the includeInactive argument, renderers on inactive children are left
				// out, and the layout's own SpriteRenderer is included if it has one.
				m_liGridToSpriteRenderer.Add( (m_liGridLayouts[i], m_liGridLayouts[i].GetComponentsInChildren<SpriteRenderer>().ToList()) );
			}
		}


		public void SetMinimapHighlight( bool _bEnable )
		{
			m_goRoomMinimapHighlight.SetActive( _bEnable );
		}


		public virtual void SetVisited( bool _bVisited )
		{
		}

		protected virtual void SetRoomVisiblityState( bool _bEnable )
		{
		}

		protected virtual void UpdateHighlightAnimationState()
		{
		}

		protected virtual void UpdateRoomOpacity( bool _bLowerRoomOpacity, bool _bLowerConnectionOpacity )
		{
		}

		protected virtual void UpdateMinimap()
		{
		}

		protected virtual void UpdateMiniMapRoomContent()
		{
		}
	}
}

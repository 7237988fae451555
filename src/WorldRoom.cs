/*
 * A world room acts as a map marker with visited and current flags, plus a RoomContent holding
 * markers grouped by type into discovered and undiscovered sets. Becoming current adds the room
 * itself as a discovered marker, and leaving removes it from both sets. Every add or remove raises
 * OnRoomContentChanged with the room and its content.
 */
using UnityEngine;
using UnityEngine.Localization;

using System;
using System.Collections.Generic;

using ELLEDEX.DataConditions;
using WelroRix;

namespace ELLEDEX.World
{
	public class WorldRoom : MonoBehaviour, IWorldRoomProvider, IMapMarker
	{
		[SerializeField]
		private WorldRoomDisplayData m_roomDisplayData = null;

		//	references to cached map markers
		protected RoomContent m_roomContent = new RoomContent();


		public Action<WorldRoom, RoomContent> OnRoomContentChanged;


		public WorldRoomDisplayData RoomDisplayData => m_roomDisplayData;

		public RoomContent RoomContent => m_roomContent;


		public WorldRoom Room => this;

		public bool bVisited { get; protected set; }
		public bool bIsCurrentRoom { get; private set; }

		public virtual bool bIsDungeonRoom => false;


		public GameObject goOwner => gameObject;
		/// <summary>
		/// A room always reports itself as the YouAreHere marker type, which is the key it is
		/// stored under when it becomes current.
		/// </summary>
		public MapMarkerType eMapMarkerType => MapMarkerType.YouAreHere;

		
		
		public virtual bool bCanTeleportToRoom() => false;

		public virtual void SetVisited( bool _bVisited ) => bVisited = _bVisited;

		public virtual void SetCurrentRoom( bool _bCurrentRoom )
		{
			bIsCurrentRoom = _bCurrentRoom;

			if( bIsCurrentRoom )
			{
				AddMapMarkerToRoomContent( this, true );
			}
			else
			{
				RemoveMapMarkerFromRoomContent( this );
			}
		}

		/// <summary>
		/// When _bForceDiscovered is false, the marker goes to the undiscovered set. Duplicates are
		/// not checked, so adding one marker twice stores it twice.
		/// </summary>
		protected virtual void AddMapMarkerToRoomContent( IMapMarker _mapMarker, bool _bForceDiscovered = false )
		{
			if( _bForceDiscovered )
				m_roomContent.AddContent( ref m_roomContent.m_dictDiscoveredContent, _mapMarker );
			else
				m_roomContent.AddContent( ref m_roomContent.m_dictUndiscoveredContent, _mapMarker );

			OnRoomContentChanged?.Invoke( this, m_roomContent );
		}

		protected virtual void RemoveMapMarkerFromRoomContent( IMapMarker _mapMarker )
		{
			m_roomContent.RemoveFromContent( _mapMarker );
			OnRoomContentChanged?.Invoke( this, m_roomContent );
		}

		protected virtual void OnMapMarkerObjectInitialized( IMapMarker _mapMarker, bool _bForceDiscover = false )
		{
		}

		protected virtual void OnMapMarkerObjectUpdated( IMapMarker _mapMarker )
		{
		}

		public virtual void RoomTeleportation()
		{
		}
	}


	[Serializable]
	public class RoomContent
	{
		public Dictionary<MapMarkerType, List<IMapMarker>> m_dictDiscoveredContent = new Dictionary<MapMarkerType, List<IMapMarker>>();
		public Dictionary<MapMarkerType, List<IMapMarker>> m_dictUndiscoveredContent = new Dictionary<MapMarkerType, List<IMapMarker>>();


		/// <summary>
		/// Each discovered type counts separately, while all undiscovered markers together count as
		/// one entry: two discovered types plus any undiscovered markers give 3.
		/// </summary>
		public int iContentCount => m_dictDiscoveredContent.Count + ( m_dictUndiscoveredContent.Count > 0 ? 1 : 0 );


		public void AddContent( ref Dictionary<MapMarkerType, List<IMapMarker>> _dict, IMapMarker _iMapMarker )
		{
			if( !_dict.ContainsKey( _iMapMarker.eMapMarkerType ) )
			{
				_dict.Add( _iMapMarker.eMapMarkerType, new List<IMapMarker>() );
			}

			_dict[_iMapMarker.eMapMarkerType].Add( _iMapMarker );
		}

		public void RemoveContent( ref Dictionary<MapMarkerType, List<IMapMarker>> _dict, IMapMarker _iMapMarker )
		{
			// Fast path: removes the marker from the list under its type key and drops that key
			// once the list is empty.
			if( _dict.ContainsKey( _iMapMarker.eMapMarkerType ) )
			{
				_dict[_iMapMarker.eMapMarkerType].Remove( _iMapMarker );

				if( _dict[_iMapMarker.eMapMarkerType].Count == 0 )
				{
					_dict.Remove( _iMapMarker.eMapMarkerType );
				}
			}
			else
			{
				// Fallback when the marker's type key is absent: scans every list and removes the
				// marker wherever it is found. It remembers the last key where the marker appeared
				// and drops that key if its list emptied.
				MapMarkerType eType = MapMarkerType.None;

				foreach( KeyValuePair<MapMarkerType, List<IMapMarker>> kvp in _dict )
				{
					if( kvp.Value.Contains( _iMapMarker ) )
					{
						eType = kvp.Key;
						kvp.Value.Remove( _iMapMarker );
					}
				}

				if( _dict.ContainsKey( eType ) && _dict[eType].Count == 0 )
				{
					_dict.Remove( eType );
				}
			}
		}

		/// <summary>
		/// Clears a marker from both sets, so callers need not know which set holds it.
		/// </summary>
		public void RemoveFromContent( IMapMarker _mapMarker )
		{
			RemoveContent( ref m_dictDiscoveredContent, _mapMarker );
			RemoveContent( ref m_dictUndiscoveredContent, _mapMarker );
		}
	}


	[CreateAssetMenu]
	public class WorldRoomDisplayData : ScriptableObject
	{
		[SerializeField]
		private Color m_tooltipColor;

		[SerializeField]
		private LocalizedString m_localizedName = null;


		public string strName => m_localizedName.GetLocalizedString();

		public Color TooltipColor => m_tooltipColor;
	}
}

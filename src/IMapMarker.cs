/*
 * Defines what a map marker exposes: the GameObject that owns it and its MapMarkerType.
 */
using UnityEngine;

namespace ELLEDEX.World
{
  public interface IMapMarker
  {
    GameObject goOwner
    {
      get;
    }
  
    MapMarkerType eMapMarkerType
    {
      get;
    }
  }
}

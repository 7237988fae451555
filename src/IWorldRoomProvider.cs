/*
 * Defines a provider that exposes a single WorldRoom through a read-only Room property.
 */
namespace ELLEDEX.World
{
  public interface IWorldRoomProvider
  {
    WorldRoom Room
    {
      get;
    }
  }
}

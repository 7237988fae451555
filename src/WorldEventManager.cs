/*
 * Declares world event payloads that all derive from WorldEvent, plus a WorldEventManager that
 * specializes the generic Unity event manager to that base type, so it carries WorldEvent
 * subtypes.
 */
using WelroRix.Unity.EventManager;

namespace ELLEDEX.World
{
	public class WorldEvent : GameEvent
	{
	}

	public class PortalEnteredEvent : WorldEvent
	{
		public bool m_bClearControlsStack;
		public PortalEnteredEvent( bool _bClearControlsStack ) => m_bClearControlsStack = _bClearControlsStack;
	}

	public class PortalExitedEvent : WorldEvent
	{
	}

	public class WorldRoomChangedEvent : WorldEvent
	{
		public WorldRoom m_worldRoom;
		public WorldRoomChangedEvent( WorldRoom _worldRoom ) => m_worldRoom = _worldRoom;
	}

	public class PlayerJoinedEvent : WorldEvent
	{
	}

	public class PlayerLeftEvent : WorldEvent
	{
	}



	public class WorldEventManager : UnityEventManager<WorldEvent>
	{
	}
}

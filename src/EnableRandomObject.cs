/*
 * On Awake, activates one randomly chosen object from the serialized array and deactivates all the
 * others.
 */
using UnityEngine;

namespace ELLEDEX.World
{
	public class EnableRandomObject : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] m_arGameObjects = null;


		private void Awake()
		{
			Execute();
		}


		private void Execute()
		{
			if( m_arGameObjects is null || m_arGameObjects.Length == 0 )
			{
				return;
			}

			// The int overload of Random.Range excludes its maximum, so three objects give an
			// index from 0 to 2. If the slot at that index is null, every object ends up inactive.
			int iRandomIndex						= Random.Range( 0, m_arGameObjects.Length );

			for( int i = 0; i < m_arGameObjects.Length; ++i )
			{
				var currentGameObject				= m_arGameObjects[i];

				if( currentGameObject == null )
				{
					continue;
				}

				currentGameObject.SetActive( i == iRandomIndex );
			}
		}
	}
}

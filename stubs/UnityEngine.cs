/*
 * Stand-in for the Unity engine (UnityEngine): a plain replacement of the members the game's scripts call, not the
 * engine. Objects and components get their messages (Awake, OnEnable, OnDisable, OnDestroy, SendMessage) as the
 * engine sends them; coroutines run to their first yield at once and on from there each time the stand-in-only
 * EngineLoop.StepFrame steps a frame. There is no rendering, physics, input or scene file here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		private bool m_bDestroyed;

		public string name { get; set; }

		//	immediate here, and once; components get OnDisable and OnDestroy as in the engine
		public static void Destroy( Object _object )
		{
			if( _object.m_bDestroyed )
			{
				return;
			}

			_object.m_bDestroyed = true;

			if( _object is GameObject go )
			{
				// Child objects are not destroyed in this stub, unlike Unity, which destroys the
				// whole hierarchy below.
				foreach( Component component in go.m_liComponents.ToArray() )
				{
					Destroy( component );
				}
			}
			else if( _object is Component component )
			{
				component.OnDestroyed();
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_liComponents = new List<Component>();

		public string tag = "Untagged";

		public Transform transform { get; }

		public bool activeSelf { get; private set; } = true;


		public GameObject( string _strName = "GameObject" )
		{
			name		= _strName;
			transform	= AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// The name is copied once here, unlike Unity, where a component's name is always its
			// object's name.
			T component = new T { gameObject = this, name = name };
			m_liComponents.Add( component );

			if( activeSelf )
			{
				component.Activate();
			}

			return component;
		}

		public void SetActive( bool _bActive )
		{
			if( activeSelf == _bActive )
			{
				return;
			}

			activeSelf = _bActive;

			// Children are not told in this stub, unlike Unity, where an inactive parent makes its
			// children inactive.
			foreach( Component component in m_liComponents.ToArray() )
			{
				if( _bActive )
					component.Activate();
				else
					component.Deactivate();
			}
		}

		/// <summary>
		/// Inactive objects are included in this stub, unlike Unity's overload without
		/// includeInactive, which skips them.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> liComponents = new List<T>();
			CollectComponents( liComponents );
			return liComponents.ToArray();
		}

		private void CollectComponents<T>( List<T> _liComponents )
		{
			foreach( Component component in m_liComponents )
			{
				if( component is T tComponent )
					_liComponents.Add( tComponent );
			}

			foreach( Transform child in transform.m_liChildren )
			{
				child.gameObject.CollectComponents( _liComponents );
			}
		}

		//	calls the named method on every MonoBehaviour of this object, as the engine does for its messages
		public void SendMessage( string _strMethodName, object _value )
		{
			// A message that no component receives does nothing here, unlike Unity, whose default
			// options log an error.
			foreach( Component component in m_liComponents.ToArray() )
			{
				( component as MonoBehaviour )?.SendMessageToSelf( _strMethodName, _value );
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public bool CompareTag( string _strTag ) => gameObject.tag == _strTag;

		internal virtual void Activate()
		{
		}

		internal virtual void Deactivate()
		{
		}

		internal virtual void OnDestroyed()
		{
			gameObject.m_liComponents.Remove( this );
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		private bool m_bAwoken;
		private bool m_bEnabled;


		public Coroutine StartCoroutine( IEnumerator _routine )
		{
			Coroutine coroutine = new Coroutine( this, _routine );
			EngineLoop.Start( coroutine );
			return coroutine;
		}

		public void StopCoroutine( IEnumerator _routine )
		{
			EngineLoop.Stop( _coroutine => _coroutine.m_routine == _routine );
		}

		/// <summary>
		/// Start is never sent in this stub, unlike Unity, which calls it before the first frame
		/// update.
		/// </summary>
		internal override void Activate()
		{
			if( !m_bAwoken )
			{
				m_bAwoken = true;
				SendMessageToSelf( "Awake" );
			}

			if( !m_bEnabled && gameObject.activeSelf )
			{
				m_bEnabled = true;
				SendMessageToSelf( "OnEnable" );
			}
		}

		internal override void Deactivate()
		{
			if( m_bEnabled )
			{
				m_bEnabled = false;
				SendMessageToSelf( "OnDisable" );
			}

			EngineLoop.Stop( _coroutine => _coroutine.m_owner == this );
		}

		internal override void OnDestroyed()
		{
			Deactivate();

			if( m_bAwoken )
			{
				SendMessageToSelf( "OnDestroy" );
			}

			base.OnDestroyed();
		}

		internal void SendMessageToSelf( string _strMethodName, params object[] _arArgs )
		{
			for( Type type = GetType(); type != typeof( MonoBehaviour ); type = type.BaseType )
			{
				MethodInfo method = type.GetMethod( _strMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );

				if( method is null )
				{
					continue;
				}

				try
				{
					method.Invoke( this, method.GetParameters().Length == 0 ? null : _arArgs );
				}
				catch( TargetInvocationException e )
				{
					ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
				}

				return;
			}
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;

		internal Coroutine( MonoBehaviour _owner, IEnumerator _routine )
		{
			m_owner		= _owner;
			m_routine	= _routine;
		}
	}

	//	stand-in only: the engine's player loop, stepped by the host's part
	public static class EngineLoop
	{
		private static readonly List<Coroutine> s_liRunningCoroutines = new List<Coroutine>();


		//	one frame: advances the clock and steps every coroutine that was running when the frame began
		public static void StepFrame( float _fUnscaledDeltaTime = 1f / 60f )
		{
			Time.unscaledDeltaTime = _fUnscaledDeltaTime;

			foreach( Coroutine coroutine in s_liRunningCoroutines.ToArray() )
			{
				if( s_liRunningCoroutines.Contains( coroutine ) )
				{
					Step( coroutine );
				}
			}
		}

		internal static void Start( Coroutine _coroutine )
		{
			s_liRunningCoroutines.Add( _coroutine );
			Step( _coroutine );
		}

		internal static void Stop( Predicate<Coroutine> _match ) => s_liRunningCoroutines.RemoveAll( _match );

		private static void Step( Coroutine _coroutine )
		{
			// The yielded value is ignored here, so each yield waits one frame, unlike Unity,
			// where WaitForSeconds or a nested coroutine waits longer.
			if( !_coroutine.m_routine.MoveNext() )
			{
				s_liRunningCoroutines.Remove( _coroutine );
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new()
		{
			// No Awake or OnEnable is sent here, unlike Unity, which calls both on creation.
			return new T { name = typeof( T ).Name };
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> m_liChildren = new List<Transform>();
		private Transform m_parent;

		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = new Quaternion( 0f, 0f, 0f, 1f );

		public Transform parent
		{
			get => m_parent;
			set
			{
				m_parent?.m_liChildren.Remove( this );
				m_parent = value;
				m_parent?.m_liChildren.Add( this );
			}
		}
	}

	public class Collider : Component
	{
	}

	public class Renderer : Component
	{
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class Sprite : Object
	{
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3( float _fX, float _fY, float _fZ )
		{
			x = _fX;
			y = _fY;
			z = _fZ;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion( float _fX, float _fY, float _fZ, float _fW )
		{
			x = _fX;
			y = _fY;
			z = _fZ;
			w = _fW;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float _fR, float _fG, float _fB, float _fA = 1f )
		{
			r = _fR;
			g = _fG;
			b = _fB;
			a = _fA;
		}
	}

	public static class Mathf
	{
		public static float Clamp01( float _fValue ) => Math.Clamp( _fValue, 0f, 1f );

		public static float Lerp( float _fFrom, float _fTo, float _fT ) => _fFrom + ( _fTo - _fFrom ) * Clamp01( _fT );
	}

	public static class Random
	{
		private static readonly System.Random s_random = new System.Random();

		//	the maximum is exclusive, as for the engine's integer overload
		public static int Range( int _iMinInclusive, int _iMaxExclusive ) => s_random.Next( _iMinInclusive, _iMaxExclusive );
	}

	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime;
	}

	public static class Debug
	{
		public static void Log( object _message ) => Console.WriteLine( _message );

		public static void LogError( object _message, Object _context = null ) => Console.Error.WriteLine( $"Error: {_message} ({_context?.name})" );
	}

	public static class Application
	{
		public static string persistentDataPath => Directory.CreateDirectory( Path.Combine( Path.GetTempPath(), "ELLEDEX" ) ).FullName;
	}

	public class SerializeField : Attribute
	{
	}

	public class SerializeReference : Attribute
	{
	}

	public class SelectionBase : Attribute
	{
	}

	public class CreateAssetMenu : Attribute
	{
		public string fileName;
		public string menuName;
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent( Type _type )
		{
		}
	}

	public class TextArea : Attribute
	{
		public TextArea( int _iMinLines, int _iMaxLines )
		{
		}
	}

	public class Tooltip : Attribute
	{
		public Tooltip( string _strTooltip )
		{
		}
	}
}

namespace UnityEngine.Serialization
{
	//	stand-in only: what the engine does when it loads a scene or asset, writing serialized values into an object's fields
	public static class SerializedFields
	{
		public static T SetSerializedField<T>( this T _target, string _strFieldName, object _value ) where T : class
		{
			for( Type type = _target.GetType(); type != null; type = type.BaseType )
			{
				FieldInfo field = type.GetField( _strFieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );

				if( field != null )
				{
					field.SetValue( _target, _value );
					return _target;
				}
			}

			throw new MissingFieldException( _target.GetType().Name, _strFieldName );
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using AlsaZo.Pooling;

namespace AlsaZo
{
	public static class Pool
	{
		#region PRIVATE PROPERTIES
		//Pool Manager Controller 
		//Handles cleanup and additional spawn/unspawn options
		private static PoolManager poolMgr;
		/// <summary>
		/// Set only by Initialize. Until then both dictionaries and poolMgr are null.
		/// </summary>
		private static bool IsInit; //initilazation flag

		//lists and dictionaries of pooled and active instances
		static Dictionary<GameObject, Stack<GameObject>> m_Pooled_Instance = null;
		static Dictionary<GameObject, GameObject> m_Active_Instance = null;
		#endregion

		#region MANAGER CONFIGURATION
		/// <summary>
		/// Setup Pool Manager object
		/// </summary>
		static void Initialize()
		{
			if (IsInit){ return; //no need to initialize again
			}else{
				// The flag is set before the manager is built, so a second call during setup
				// returns early.
				IsInit = true; //set flag
                               //Setting object name and attaching component
				GameObject PoolManagerObj = new GameObject("Pool Manager");
				poolMgr = PoolManagerObj.AddComponent<PoolManager>();
				// The manager object persists across scene loads, so pools and active records
				// outlive the scene that made them.
				Object.DontDestroyOnLoad(PoolManagerObj.gameObject);
				m_Pooled_Instance = poolMgr.Pooled_Instance;
				m_Active_Instance = poolMgr.Active_Instance;
			}
		}

		// call to configure the pool manager if it has not been configured yet
		public static void InitilaizePoolSystem()
		{
			if (IsInit)
			{ return; //no need to initialize again
			}else{ Initialize();}
		}
		#endregion

		#region SPAWN / UNSPAWN POOL INSTANCES
		/// <summary>
		/// Spawn an instance from an inactive GameObject
		/// Bool returned indicates if instance is persistent
		/// </summary>
		public static bool SpawnPoolInstance(this GameObject prefab, out GameObject instance)
		{
			//Setup pool manager if not setup
			if (!IsInit) { Initialize(); }

			// The first spawn of a prefab registers an empty stack and always instantiates, so it
			// returns false.
			if (!m_Pooled_Instance.ContainsKey(prefab))
			{	//add new Prefab of type GameObject or T
				Stack<GameObject> pooledStack = new Stack<GameObject>();
				m_Pooled_Instance.Add(prefab, pooledStack);
				instance = Object.Instantiate(prefab); //instantiate Prefab
				m_Active_Instance.Add(instance, prefab); //add to Active Instance List
				return false;
			}
			else //Prefab exists and may or may not have instances already
			{
				Stack<GameObject> pooledStack = m_Pooled_Instance[prefab];
				if (pooledStack.Count > 0) //spawn existing instance
				{
					// A reused instance comes back in the state it was unspawned in. Nothing here
					// changes its active state or transform.
					instance = pooledStack.Pop();
					// An instance is either in a stack or in the active map, never both. Add
					// throws if the key is already present.
					m_Active_Instance.Add(instance, prefab);
					return true;
				}
				else //instantiate new instance
				{
					instance = Object.Instantiate(prefab);
					m_Active_Instance.Add(instance, prefab); //add to Active Instance List
					return false;
				}
			}
		}

		/// <summary>
		/// Spawn an instance from an inactive GameObject
		/// </summary>
		public static GameObject SpawnPoolInstance(this GameObject prefab)
		{
			GameObject instance;
			SpawnPoolInstance(prefab, out instance); //call other overload
			return instance; //return instance target
		}

		/// <summary>
		/// Spawn an instance from an inactive GameObject and parent
		/// </summary>
		public static GameObject SpawnPoolInstanceOnParent(this GameObject prefab, Transform parent)
		{
			GameObject instance;
			SpawnPoolInstance(prefab, out instance); //call other overload
			// Unity treats a destroyed Transform as false, so a null or destroyed parent detaches
			// the instance to the scene root. Setting parent this way keeps the world position.
			if (parent)
			{
				instance.transform.parent = parent;
			}else{instance.transform.parent = null;}
			
			return instance; //return instance target
		}

		/// <summary>
		/// Spawn an instance from an inactive GameObject
		/// Bool returned indicates if instance is persistent
		/// </summary>
		public static bool SpawnPoolInstance<T>(this GameObject prefab, out T instance)where T : Component
		{
			bool doesExist;
			GameObject instanceObject;
			doesExist = SpawnPoolInstance(prefab,out instanceObject); //call other overload
			// If the prefab lacks T, this is null. The parenting overloads then throw on
			// instance.transform.
			instance = instanceObject.GetComponent<T>();
			return doesExist;
		}

		/// <summary>
		/// Spawn an instance from an inactive GameObject and parent
		/// the overload requires a parent or the return T call
		/// </summary>
		public static bool SpawnPoolInstance<T>(this GameObject prefab, out T instance, Transform parent)where T : Component
		{
			bool doesExist;
			GameObject instanceObject;
			doesExist = SpawnPoolInstance(prefab,out instanceObject); //call other overload
			instance = instanceObject.GetComponent<T>();
			if (parent)
			{
				instance.transform.parent = parent;
			}else{instance.transform.parent = null;}
			
			return doesExist;
		}

		/// <summary>
		/// Spawn an instance from an inactive GameObject and parent
		/// the overload requires a bool out T or the return T call
		/// </summary>
		public static T SpawnPoolInstance<T>(this GameObject prefab, Transform parent)where T : Component
		{
			GameObject instanceObject;
			SpawnPoolInstance(prefab,out instanceObject); //call other overload
			T instance = instanceObject.GetComponent<T>();
			if (parent)
			{
				instance.transform.parent = parent;
			}else{instance.transform.parent = null;}
			
			return instance;
		}

		/// <summary>
		/// Checks to see if the GameObject is an Pool Instance.
		/// returns True: if GameObject is an active instance
		/// returns False: if GameObject is inactive or isn't and instance
		/// </summary>
		public static bool IsPoolInstance(this GameObject instance)
		{
			// This does not initialize the pool, so it returns false until the first spawn or
			// unspawn.
			if (m_Active_Instance != null && m_Active_Instance.ContainsKey(instance))
			{
				return true;
			}else{return false;}
		}

		/// <summary>
		/// Overload checks to see if the GameObject is an Pool Instance.
		/// returns True: if GameObject is an active instance
		/// returns False: if GameObject is inactive or isn't an instance
		/// Passes back prefab GameObject through out param
		/// </summary>
		public static bool IsPoolInstance(this GameObject instance, out GameObject prefab)
		{
			if (m_Active_Instance != null && m_Active_Instance.TryGetValue(instance,out prefab))
			{
				return true;
			}else{prefab = null;return false;}
		}

		/// <summary>
		/// Unspawns an instance back to the Pool
		/// Return True indicates successful unspawning
		/// Return False indicated unsuccessful unspawning
		/// </summary>
		public static bool UnspawnPoolInstance(this GameObject instance)
		{
			//Setup pool manager if not setup
			if (!IsInit) { Initialize(); }

			// Fails for objects this pool never spawned and for instances already unspawned. The
			// object is never disabled or destroyed here.
			GameObject prefab; Stack<GameObject> pooledStack;
			//Gets prefab and pushes instance onto its stack
			if (m_Active_Instance != null &&
				m_Active_Instance.TryGetValue(instance, out prefab) &&
				m_Pooled_Instance.TryGetValue(prefab, out pooledStack) )
			{
				pooledStack.Push(instance);
				m_Active_Instance.Remove(instance); //Remove access from active list
				return true;
			}else{return false;}
		}
		#endregion

		#region CLEAR POOL INSTANCES
		/// <summary>
		/// Clears all objects targeted by the Pool Manager
		/// </summary>
		public static void ClearAll()
		{
			// poolMgr is set only by Initialize. Calling this before any spawn, unspawn or
			// InitilaizePoolSystem throws.
			poolMgr.ClearPool(true); //destroy through Pool Manager
		}

		/// <summary>
		/// Clears all objects of a prefab targeted by the Pool Manager.
		/// </summary>
		public static void Clear(GameObject prefab)
		{
			poolMgr.ClearPool(prefab, true);
		}
		#endregion
	}

}  //namespace AlsaZo

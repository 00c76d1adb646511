using UnityEngine;

public class InitializeManagers : MonoBehaviourExtended 
{
	public GameObject[] Managers;

	private static bool initialized = false;

	void Awake()
	{
		// Only initialize the Managers once throughout the program, when they are not loaded older versions will be destroyed.
		if (initialized)
		{
			// A second copy arriving with a reloaded scene removes itself, so the first one alone
			// persists.
			DestroyObject(gameObject);
		} else
		{
			initialized = true;
			// Only the component is passed; Unity keeps its whole root GameObject across loads.
			DontDestroyOnLoad(this);
			foreach (GameObject manager in Managers)
				RequireManager(manager);
		}
	}

	private void RequireManager(GameObject managerPrefab)
	{
		// Require the specified manager
		GameObject instance = GameObject.Find(managerPrefab.name + "(Clone)");

		if(instance == null)
		{
			// Instantiate the prefab
			instance = Extensions.InstantiateObject(managerPrefab, gameObject.GetPosition3D(), gameObject.GetRotation()) as GameObject;
		}

		// Attach to the correct object
		instance.SetParent(gameObject);
	}
}

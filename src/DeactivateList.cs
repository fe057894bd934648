using UnityEngine;
using System.Collections.Generic;

public class DeactivateList : MonoBehaviour
{
	public List<GameObject> objs;
	
	// Use this for initialization
	void Start ()
	{	
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Switches every listed object together with all of its children.
	/// </summary>
	public void activateAll ()
	{
		foreach (GameObject go in objs)
			go.SetActiveRecursively (true);					
	}
	
	public void deActivateAll ()
	{
		foreach (GameObject go in objs)
			go.SetActiveRecursively (false);					
	}
}

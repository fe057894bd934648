/*
 * init spawns one copy of the instance prefab through Spawner and attaches it to this object at
 * its local origin.
 */
using UnityEngine;

public class SpawnTorus : MonoBehaviour {

	public GameObject instance;
	public SpawnTorus()
	{
		
	}
	void Start () {
		
	}
	
	void makeSpawn()
	{
		GameObject						torus = Spawner.Instantiate(instance);
		
		torus.transform.parent = transform;
		torus.transform.localPosition = Vector3.zero;
	}
	
	public void init()
	{
		makeSpawn();
	}
	
	void Update () {
	
	}
}

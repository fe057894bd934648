/*
 * A component with no behaviour: its constructor, Start and Update are all empty.
 */
using UnityEngine;

public class ParticleReQueue : MonoBehaviour 
{
	public ParticleReQueue()
	{
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
}

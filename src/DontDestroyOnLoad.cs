using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	public static DontDestroyOnLoad instance {
		get {
			return _instance;
		}
	}

	private static DontDestroyOnLoad _instance;

	/// <summary>
	/// The first instance is kept across scene loads. Any later instance destroys itself and its
	/// whole GameObject.
	/// </summary>
	void Awake ()
	{
		if (_instance != null && _instance != this) {
			DestroyObject (this);
			DestroyObject (this.gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad (this);
		}
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}

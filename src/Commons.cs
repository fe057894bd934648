/*
 * Static helpers for a Unity scene. Several turn a screen point into what lies under it: a physics
 * raycast from a given camera returns the hit object, all hit objects or the hit point, and a
 * plane intersection maps the point onto z = 0 or y = 0. The rest format elapsed time, truncate
 * floats, shuffle int arrays, read and write player names in PlayerPrefs, and build Roman
 * numerals. The methods share no state and need no call order.
 */
using UnityEngine;
using Ionic.Zip;
using System;

public class Commons
{
	public static GameObject GetClickedItem(Camera camera)
	{
		// Acts only on the frame the Fire1 button is released, so calling it on any other frame
		// returns null.
		if (Input.GetButtonUp("Fire1")) {
			if (!camera.gameObject.active) {
				return null;
			}
			Vector3 mousePos = Input.mousePosition;
			// Clicks outside this camera's viewport rectangle are ignored, which matters when
			// several cameras split the screen.
			if (!camera.pixelRect.Contains (mousePos)) {
				return null;
			}
			RaycastHit hit;
			Ray ray = camera.ScreenPointToRay (mousePos);
			if (Physics.Raycast (ray, out hit)) {
				return hit.collider.gameObject;
			}
			return null;
		} 
		return null;
	}
	
	/// <summary>
	/// Vector3.zero is the result for an inactive camera, a point outside its rect, or no hit.
	/// </summary>
	public static Vector3 GetClickedPos(Camera camera, Vector3 mousePos)
	{
		if (!camera.gameObject.active) {
			return Vector3.zero;
		}
		if (!camera.pixelRect.Contains (mousePos)) {
			return Vector3.zero;
		}
		RaycastHit hit;
		Ray ray = camera.ScreenPointToRay (mousePos);
		if (Physics.Raycast (ray, out hit)) {
			return hit.point;
		}
		return Vector3.zero;
	}
	
	public static GameObject[] GetAllClickedItems(Camera camera, int interactMask)
	{
		if (Input.GetButtonUp("Fire1")) {
			if (!camera.gameObject.active) {
				return null;
			}
			Vector3 mousePos = Input.mousePosition;
			if (!camera.pixelRect.Contains (mousePos)) {
				return null;
			}
			Ray ray = camera.ScreenPointToRay (mousePos);
			RaycastHit[] hits = Physics.RaycastAll(ray,Mathf.Infinity,interactMask);
			// RaycastAll returns hits in no set order, so sorting by distance makes index 0 the
			// nearest object.
			Array.Sort<RaycastHit>(hits,delegate(RaycastHit r1,RaycastHit r2) {
				return r1.distance.CompareTo(r2.distance);
			});
			GameObject[] allObjs = new GameObject[hits.Length];
			int i = 0;
			foreach (RaycastHit r in hits) {
				allObjs[i] = r.collider.gameObject;
				i++;
			}
			return allObjs;
		} 
		return null;
	}
	
	/// <summary>
	/// 125.678 gives totalHundredths = 12567, which prints "02:05.67". The last field is
	/// hundredths, and minutes above 99 print with more digits.
	/// </summary>
	public static string FormatSeconds(float elapsed,bool withHundredths)
	{
	    // The cast truncates toward zero, so 1.999 becomes 199 hundredths, not 200.
	    int totalHundredths = (int)(elapsed * 100.0f);
	    int minutes = totalHundredths / (60 * 100);
	    int seconds = (totalHundredths % (60 * 100)) / 100;
		if (withHundredths) {
			int hundredths = totalHundredths % 100;
			return String.Format("{0:00}:{1:00}.{2:00}", minutes, seconds, hundredths);
		} else {
			return String.Format("{0:00}:{1:00}", minutes, seconds);
		}
	}
	
	public static float getTwoDecimals(float f) {
		// Truncates toward zero rather than rounding: 3.149 gives 314, so 3.14, and -3.149 gives
		// -3.14.
		return ((int)(f*100))/100f;
	}
	
	public static int[] RandomizeIntArray (int[] arr)
	{
		// In-place Fisher–Yates shuffle that returns the same array it was given. Random.Range
		// excludes its int maximum, so i + 1 lets element i stay where it is. Arrays of length 0
		// or 1 come back unchanged.
		for (int i = arr.Length - 1; i > 0; i--) {
			int r = UnityEngine.Random.Range (0, i + 1);
			int tmp = arr [i];
			arr [i] = arr [r];
			arr [r] = tmp;
		}	
		return arr;
	}
	
	public static Vector3 GetWorldPos (Vector2 screenPos)
	{
		Ray ray = Camera.main.ScreenPointToRay (screenPos);
		// Distance along the ray to the z = 0 plane. A camera at z = -10 looking along +z gives
		// 10. A ray parallel to the plane divides by zero.
		float dist= -ray.origin.z/ray.direction.z;
		return ray.GetPoint (dist);
	}
	public static Vector3 GetWorldPos (Vector3 screenPos)
	{
		Ray ray = Camera.main.ScreenPointToRay (screenPos);
		float dist= -ray.origin.z/ray.direction.z;
		return ray.GetPoint (dist);
	}
	public static Vector3 GetWorldPos (Vector3 screenPos, Camera camera)
	{
		Ray ray = camera.ScreenPointToRay (screenPos);
		float dist= -ray.origin.z/ray.direction.z;
		return ray.GetPoint (dist);
	}
	public static Vector3 GetWorldPosY (Vector3 screenPos, Camera camera)
	{
		Ray ray = camera.ScreenPointToRay (screenPos);
		// Same as GetWorldPos, but against the y = 0 ground plane.
		float dist= -ray.origin.y/ray.direction.y;
		return ray.GetPoint (dist);
	}
	public static string getPlayerName(int playerIndex)
	{
		// The key is "playerName" plus the index, so index 2 reads "playerName2". An unset key
		// yields an empty string.
		return PlayerPrefs.GetString("playerName" + playerIndex,string.Empty);
	}
	public static void setPlayerName (int playerIndex,string name)
	{
		PlayerPrefs.SetString("playerName" + playerIndex,name);
	}
	 
	public static string NumberToRomain(int number) {
		string result = string.Empty;
		// Only hundreds, tens and units are converted: 1994 keeps 994 and gives "CM" + "XC" +
		// "IV". Zero, and negative numbers whose remainders match no case, give an empty string.
		switch ((number % 1000)/100) {
		case 9: result += "CM"; break;
		case 8: result += "DCCC"; break;
		case 7: result += "DCC"; break;
		case 6: result += "DC"; break;
		case 5: result += "D"; break;
		case 4: result += "CD"; break;
		case 3: result += "CCC"; break;
		case 2: result += "CC"; break;
		case 1: result += "C"; break;
		}
		switch ((number % 100)/10) {
		case 9: result += "XC"; break;
		case 8: result += "LXXX"; break;
		case 7: result += "LXX"; break;
		case 6: result += "LX"; break;
		case 5: result += "L"; break;
		case 4: result += "XL"; break;
		case 3: result += "XXX"; break;
		case 2: result += "XX"; break;
		case 1: result += "X"; break;
		}
		switch ((number % 10)) {
		case 9: result += "IX"; break;
		case 8: result += "VIII"; break;
		case 7: result += "VII"; break;
		case 6: result += "VI"; break;
		case 5: result += "V"; break;
		case 4: result += "IV"; break;
		case 3: result += "III"; break;
		case 2: result += "II"; break;
		case 1: result += "I"; break;
		}
		return result;
	}
}

/*
 * Marks its game object in Awake so scene loads keep it.
 */
using UnityEngine;

[AddComponentMenu("Elsatia/Extra/DontDestroy")]
public class DontDestroy : MonoBehaviour
{
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}

using UnityEngine;

/// <summary>
/// Holds the named drop classes. Dropping from a class rolls each of its drops on its own chance.
/// </summary>
[AddComponentMenu("Elsatia/Extra/DropClassHolder")]
public class DropClassHolder : MonoBehaviour
{
	[System.Serializable]
	public class DropClass
	{
		public string name = string.Empty;
		public RandomDrop[] drops = new RandomDrop[0];
	}
	
	public static DropClassHolder use;
	
	public DropClass[] dropClasses = new DropClass[0];
	
	public void Awake()
	{
		use = this;
	}
	
	/// <summary>
	/// An unknown class name, or no holder in the scene, drops nothing.
	/// </summary>
	public static void DropItem(string dropClass, Vector3 position)
	{
		if (use == null) return;
		for (int i = 0; i < use.dropClasses.Length; i++)
		{
			DropClass dc = use.dropClasses[i];
			if (dc == null || dc.name != dropClass) continue;
			for (int j = 0; j < dc.drops.Length; j++)
			{
				if (dc.drops[j] != null && Random.value < dc.drops[j].zeroOne) dc.drops[j].SpawnItems(position);
			}
			return;
		}
	}
}

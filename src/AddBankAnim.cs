using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/AddBankAnim")]
public class AddBankAnim : Action {
	public PathCar pathCar;
	
	public string idle = string.Empty;
	public string left = string.Empty;
	public string right = string.Empty;
	
	public float bankMultiple = 1f;
	public void Start() {
	
	}
	
	// Update is called once per frame
	public void Update () {
		// The bank fields are not applied anywhere yet; this only checks whether the action may
		// run.
		if (!CanDoAction()) return;
	}
}

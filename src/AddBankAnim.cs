using UnityEngine;

[AddComponentMenu("Elsatia/RailShooter/AddBankAnim")]
public class AddBankAnim : Action {
	public PathCar pathCar;
	
	public string idle = string.Empty;
	public string left = string.Empty;
	public string right = string.Empty;
	
	public float bankMultiple = 1f;
	public void Start() {
		// The bank clips play on a layer above idle, weighted by the car's bank.
		animation[left].layer = animation[right].layer = 1;
		animation.Play(idle);
	}
	
	// Update is called once per frame
	public void Update () {
		if (!CanDoAction()) return;
		float bank = pathCar.normalizedBank*bankMultiple;
		AnimationState l = animation[left], r = animation[right];
		l.enabled = r.enabled = true;
		l.weight = Mathf.Clamp01(bank);
		r.weight = Mathf.Clamp01(-bank);
	}
}

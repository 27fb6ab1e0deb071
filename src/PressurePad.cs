/*
 * Sums the mass of qualifying rigidbodies on the pad through trigger enter and exit. It maps that
 * sum to a 0 to 1 pressure between minMass and maxMass, sinks the button model by that fraction,
 * and sends the pressure to ActivateResponses.
 */
using UnityEngine;
using UnityEngine.Serialization;

[AddComponentMenu("Elsatia/Interaction/Triggers/PressurePad")]
public class PressurePad : Trigger {
    public float minMass = 0.0f;
    private float currentMass = 0.0f;
    public float maxMass = 1.0f;
    public Transform button;
    public float buttonHeight = 0.2f;
    /// <summary>
    /// World positions captured in Awake; the end sits buttonHeight below the start.
    /// </summary>
    private Vector3 buttonStartPos, buttonEndPos;
    public string activateTag = string.Empty;

    public void Awake() {
        if (button == null) return;
        buttonStartPos = button.position;
        buttonEndPos = buttonStartPos;
        buttonEndPos.y -= buttonHeight;
    }

    public void OnTriggerEnter(Collider other) {
        // Enter adds the body's mass and exit subtracts it, and each change recomputes and resends
        // the pressure.
        ChangeCurrentWeight(other.attachedRigidbody, 1);
    }

    public void OnTriggerExit(Collider other) {
        ChangeCurrentWeight(other.attachedRigidbody, -1);
    }

    void ChangeCurrentWeight(Rigidbody body, int add) {
        if (body == null) return;
        // When activateTag is set, only bodies carrying that tag count; bodies without a rigidbody
        // never count.
        if (activateTag.Length > 0 && body.tag != activateTag) return;
        currentMass += body.mass * add;
        SendActivate();
    }

    public void SendActivate() {
        // Example: minMass 1, maxMass 4, currentMass 3 gives 2/3; maxMass gives full pressure.
        float pressure = maxMass != minMass ? (currentMass - minMass) / (maxMass - minMass) : (currentMass < minMass ? 0f : 1f);
        pressure = Mathf.Clamp01(pressure);
        AdjustPad(pressure);
        ActivateResponses(pressure);
    }

    public void AdjustPad(float pressure) {
        if (button == null) return;
        button.position = Vector3.Lerp(buttonStartPos, buttonEndPos, pressure);
    }
}

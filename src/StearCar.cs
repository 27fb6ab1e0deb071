/*
 * Steers an object within a local-space box using device tilt. Update moves it along local x from
 * acceleration.y and, when lockVertical is off, along local y from acceleration.x.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/RailShooter/StearCar")]
public class StearCar : MonoBehaviour 
{
    public bool lockHorizontal = false;
    public bool flipVertical = false;

    public float speed = 1;
    public Vector2 maxRange = new Vector2(3, 1);

    public bool lockVertical = true;

    public float sensitivity = 0.5f;

    private void Update()
    {
        if (!lockVertical)
            MoveVertical();

        if (!lockHorizontal)
            MoveHorizontal();
    }

    public void MoveHorizontal()
    {
        Vector3 pos = transform.localPosition;

        // Readings within ±sensitivity are ignored as a dead zone. For example, acceleration.y of
        // 0.8 with speed 1 over 0.02 s lowers x by 0.016.
        if (Input.acceleration.y > sensitivity || Input.acceleration.y < -sensitivity)
            pos.x -= Input.acceleration.y * speed * Time.deltaTime;

        // The clamp runs every frame, so a position outside ±maxRange snaps back even with no
        // tilt.
        pos.x = Mathf.Clamp(pos.x, -maxRange.x, maxRange.x);

        transform.localPosition = pos;
    }

    public void MoveVertical()
    {
        Vector3 pos = transform.localPosition;

        if (Input.acceleration.x > sensitivity || Input.acceleration.x < -sensitivity)
            pos.y += Input.acceleration.x * speed * Time.deltaTime;

        pos.y = Mathf.Clamp(pos.y, -maxRange.y, maxRange.y);

        transform.localPosition = pos;
    }
}

/*
 * Shoots physics projectiles at a target and uses the player's transform when no target is
 * assigned. On each Update it checks that the action may run, that the cooldown in nextShot has
 * passed and that the target lies within shootAngle of local forward. When all three hold, Fire
 * launches a bullet aimed ahead of the target.
 */
using UnityEngine;

[AddComponentMenu("Banonkey/RailShooter/ReturnFire")]
public class ReturnFire : Action
{
    public Transform target;
    public GameObject bullet;
    private float nextShot;
    public float strength = 10;
    public float fireRate = 1;
    public float leadDistance = 2;
    public float spawnDistance = 1.5f;
    public float shootAngle = 45;

    public void Update()
    {
        if (!CanDoAction())
            return;

        if (target == null)
        {
            if (PlayerMarker.player == null)
                return;

            target = PlayerMarker.player.transform;
        }

        if (isActive && GamePauser.time > nextShot && LookingAtTarget())
        {
            Fire();
            // fireRate is the gap between shots, not a count per second. With fireRate 1, shots
            // come at most once per unit of GamePauser.time.
            nextShot = GamePauser.time + fireRate;
        }
    }

    public bool LookingAtTarget()
    {
        // In local space Vector3.forward is the muzzle direction. shootAngle is in degrees, as
        // Vector3.Angle returns.
        Vector3 dir = transform.InverseTransformDirection(target.position - transform.position);
        dir.Normalize();
        float angle = Vector3.Angle(Vector3.forward, dir);

        if (angle < shootAngle)
        {
            Debug.DrawLine(transform.position, transform.position + transform.TransformDirection(dir) * spawnDistance, Color.red, 0.5f);
            return true;
        }

        return false;
    }

    public bool TargetLookingAtMe()
    {
        Vector3 dir = transform.position - target.position;
        float angle = Vector3.Angle(target.forward, dir);

        if (angle < shootAngle)
        {
            Debug.DrawLine(transform.position, transform.position - dir.normalized * spawnDistance, Color.red, 0.5f);
            return true;
        }

        return false;
    }

    public void Fire()
    {
        // Aims leadDistance units ahead along the target's facing. For example, a target at
        // (0,0,10) facing +x with leadDistance 2 is aimed at (2,0,10).
        Vector3 targPos = target.position + target.forward * leadDistance;
        Vector3 dir = (targPos - transform.position).normalized;
        GameObject bull = (GameObject)Instantiate(bullet);
        bull.transform.position = transform.position + dir * spawnDistance;
        // The bullet prefab needs a Rigidbody to receive the impulse.
        bull.rigidbody.AddForce(dir * strength, ForceMode.Impulse);
    }
}

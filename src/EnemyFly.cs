using UnityEngine;

/// <summary>
/// Sits on the enemy's graphics and bobs them up and down around their resting place while the
/// enemy is alive; the bobbing starts from the resting place at each summon and stops at death.
/// </summary>
public class EnemyFly : MonoBehaviour
{
    /// <summary>
    /// Highest distance above or below the resting place.
    /// </summary>
    public float FlyHeight = 15f;
    /// <summary>
    /// Full up-and-down moves per second.
    /// </summary>
    public float FlySpeed = 0.5f;

    private bool IsFlying;
    private float FlyTimer;

    public void StartFlyingAndResetPosToZero()
    {
        transform.localPosition = Vector3.zero;
        FlyTimer = 0;
        IsFlying = true;
    }

    /// <summary>
    /// The graphics stay where they are, so a dying enemy fades out in place.
    /// </summary>
    public void StopFlying()
    {
        IsFlying = false;
    }

    void Update()
    {
        if (IsFlying)
        {
            FlyTimer += Time.deltaTime;
            float Height = FlyHeight * Mathf.Sin(2f * Mathf.PI * FlySpeed * FlyTimer);
            transform.localPosition = new Vector3(0, Height, 0);
        }
    }
}

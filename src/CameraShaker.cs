using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public float duration;
    public float magnitude;
    private int RunningShakes;
    private Vector3 originalCamPos;

    public void ShakeCamera(float Duration,float Magnitude)
    {
        duration = Duration;
        magnitude = Magnitude;

        // Each call starts another coroutine, and all running coroutines read the same duration
        // and magnitude fields. Only the first records the rest position, and only the last to
        // end restores it.
        StartCoroutine("Shake");
    }

    private IEnumerator Shake()
    {
        float elapsed = 0.0f;

        if (RunningShakes++ == 0) originalCamPos = transform.position;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Full strength for the first 75%, then a linear fade. At 87.5% done, 4×0.875−3 = 0.5,
            // so the damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map noise to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            // The x/y offsets are placed around the world origin, not around the original x/y.
            // Only z is kept.
            transform.position = new Vector3(x, y, originalCamPos.z);

            yield return null;
        }

        if (--RunningShakes == 0) transform.position = originalCamPos;
    }
}

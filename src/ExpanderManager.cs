/*
 * Animates this object's scale while IsChangeSize is set: toward 5 by 5 when IsExpand is true,
 * else toward zero. It eases each frame, then snaps to the end value and clears IsChangeSize once
 * close enough.
 */
using UnityEngine;

public class ExpanderManager : MonoBehaviour
{
    public bool IsChangeSize = false;
    public bool IsExpand = false;
    float LSpeed = 3, LSpeedBack=7;

    Vector2 Final = new Vector2(5, 5);

    void Update()
    {
        if (IsChangeSize)
        {

            if (IsExpand)
            {
                // Lerp by LSpeed times deltaTime covers only a fraction of the remaining gap each
                // frame, so it never reaches 5 exactly; the 4.5 threshold ends it.
                transform.localScale = Vector2.Lerp(transform.localScale, Final, LSpeed * Time.deltaTime);
                if (transform.localScale.x >= 4.5f)
                {
                    transform.localScale = Final;
                    IsChangeSize = false;
                }
            }
            else
            {
                transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(0, 0), LSpeedBack * Time.deltaTime);
                if (transform.localScale.x <= 0.01f)
                {
                    transform.localScale = new Vector2(0, 0);
                    IsChangeSize = false;
                }
            }

        }
    }
}

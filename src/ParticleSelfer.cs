/*
 * Returns its own object to GFXManager's matching pool once the particle system's main duration
 * has passed after each enable.
 */
using UnityEngine;

public class ParticleSelfer : MonoBehaviour
{
    ParticleSystem MyPS;
    public GFXTypes MyGFX = GFXTypes.Click;
    // Start is called before the first frame update
    void Start()
    {
        if(MyPS == null)
        {
            MyPS = GetComponent<ParticleSystem>();
        }
    }
    void OnEnable()
    {
        // OnEnable can run before Start, so the system is fetched here too before its duration is
        // read.
        if (MyPS == null)
        {
            MyPS = GetComponent<ParticleSystem>();
        }
        Invoke("DestroyPS",MyPS.main.duration);
    }
    void DestroyPS()
    {
        if (MyGFX == GFXTypes.Click)
        {
            GFXManager.instance.UnleashClickAttacGFX(new Vector2(0,0),true,gameObject);
        }else if(MyGFX == GFXTypes.ItemUsing)
        {
            GFXManager.instance.UnleashItemUsageGFX(new Vector2(0, 0), true, gameObject);
        }
    }

}

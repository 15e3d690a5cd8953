/*
 * Sets the attached Scrollbar's size to 0.10 a frame after each enable; on first activation Start
 * and OnEnable both schedule it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SetScrollBar : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(NormalSizer());
    }
    void OnEnable()
    {
        StartCoroutine(NormalSizer());
    }
    IEnumerator NormalSizer()
    {
        yield return null;
        GetComponent<Scrollbar>().size = 0.10f;
        

    }
    
}

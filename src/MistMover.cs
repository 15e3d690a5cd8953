/*
 * Cycles a sprite: it drifts along +x at MovingSpeed for TimeThenStop seconds, then stops and
 * fades out. After TimeToHappenAgain it snaps back to its start position and fades in while
 * drifting again. One Timer serves every phase and is reset at each switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class MistMover : MonoBehaviour {

    public float MovingSpeed, AppearingRate, TimeThenStop, TimeToHappenAgain;
    Vector2 OriginalPos;
    bool IsMove, IsAppear, IsDisappear;
    Vector2 CurrentPos;
    SpriteRenderer AccSR;
    float MaxAlpha;
    Color color;

    float Timer;
    // Use this for initialization
    void Start () {
        IsMove = true;
        OriginalPos = transform.position;
        AccSR = GetComponent<SpriteRenderer>();
        // The starting alpha is the ceiling that fading in clamps to.
        MaxAlpha = AccSR.color.a;
    }

    void MoveIt()
    {
        CurrentPos = transform.position;
        CurrentPos.x += MovingSpeed * Time.deltaTime;
        transform.position = CurrentPos;
    }

    void AppearIt(int Increase)
    {
        color = AccSR.color;
        // Increase is +1 or -1, so alpha changes by AppearingRate per second in that direction.
        color.a += Increase * AppearingRate * Time.deltaTime;
        if(color.a >= MaxAlpha)
        {//disappear time
            color.a = MaxAlpha;
            IsAppear = false;
        }
        else if(color.a <= 0)
        {//appear time
            color.a = 0;
            IsDisappear = false;
            // Resetting Timer here restarts the TimeToHappenAgain wait once alpha reaches zero.
            Timer = 0;
        }
        AccSR.color = color;
    }
	// Update is called once per frame
	void Update () {
        Timer += Time.deltaTime;
        if (IsMove && Timer >= TimeThenStop)
        {
            Timer = 0;
            IsMove = false;
            IsAppear = false;
            IsDisappear = true;
        }
        else if (!IsMove && Timer >= TimeToHappenAgain)
        {
            transform.position = OriginalPos;
            Timer = 0;

            IsDisappear = false;
            IsAppear = IsMove = true;
        }

        if (IsMove)
            MoveIt();

        

        if (IsAppear)
            AppearIt(1); //1 is appear
        else if (IsDisappear)
            AppearIt(-1);//-1 is disappear

    }
}

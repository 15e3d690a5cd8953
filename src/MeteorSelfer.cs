/*
 * Flies a meteor along an arcing path. TellMeToMove picks a side and random speeds, Update steps
 * the position each frame while IsMove is set, and the object deactivates itself once it passes
 * the screen edge plus Tolerance.
 */
using UnityEngine;
using UnityEngine.UI;

public class MeteorSelfer : MonoBehaviour {

    Vector2 OriginalPos;
    public Vector2 XSpeedRange, YSpeedRange, YDeccelerationRange;
    float XSpeed, YSpeed, YDecceleration;
    Vector2 CurrentPos, screenSize = new Vector2(700, 500);
    int DirectionOfMovement, Tolerance = 300;
    bool IsMove, IsFirstTime = true;
    // Use this for initialization
    void Start () {
        OriginalPos = transform.position;
    }

    public void TellMeToMove()
    {
        int dir = Random.Range(0, 2);
        // Random.Range on ints excludes the max, so dir is 0 or 1, which is mapped to -1 or 1.
        if (dir == 0) dir = -1;

        if (IsFirstTime)
            dir = 1;
        IsFirstTime = false;
        DirectionOfMovement = dir;
        XSpeed = Random.Range(XSpeedRange.x, XSpeedRange.y);
        YSpeed = Random.Range(YSpeedRange.x, YSpeedRange.y);
        YDecceleration = Random.Range(YDeccelerationRange.x, YDeccelerationRange.y);

        transform.position = new Vector2(OriginalPos.x*dir, OriginalPos.y);
        XSpeed *= dir;
        IsMove = true;
    }

    void MoveMeteor()
    {
        CurrentPos = transform.position;

        // YSpeed drops by YDecceleration each second, so the path bends; e.g. YSpeed 100 and
        // deceleration 50 reach zero after 2 seconds.
        YSpeed -= YDecceleration * Time.deltaTime;

        CurrentPos.x += XSpeed * Time.deltaTime;
        CurrentPos.y += YSpeed * Time.deltaTime;
        transform.position = CurrentPos;

        // With screenSize.x 700 and Tolerance 300, a rightward meteor stops past x 1000 and a
        // leftward one below -1000.
        if(DirectionOfMovement > 0 && CurrentPos.x > screenSize.x + Tolerance)
        {
            IsMove = false;
            gameObject.SetActive(false);
        }
        else if (DirectionOfMovement <= 0 && CurrentPos.x < -(screenSize.x+Tolerance))
        {
            IsMove = false;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (IsMove)
            MoveMeteor();
    }
}

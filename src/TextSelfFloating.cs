using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class TextSelfFloating : MonoBehaviour
{
    private Text MyText = null;
    private TextMeshProUGUI MyTextMeshPro = null;
    private string NumberToShow = "0";
    public float Speed = 28f;          //28 is NOT wrong!! It directly get affected by "TimeFactor"!! We kept a connection between so NO confusion is coming
    public float Height = 320f;          //this is just a Goodlooking number! Feel free to change it but it should work!
    public float WaitSecBeforeDestroy = 1.5f;
    public float FadingFactor = 1 / 100f;

    private Vector2 StartingPos;
    private Vector2 MyPos;
    private float TimePassed = 0;
    private float TimeFactor = 80f;


    public bool FloatUp;
    public bool FloatRight;
    public bool FloatLeft;

    private float Omega = 0;
    private float SineFun = 0;
    private int OptionNumber = 0;
    private List<bool> Options = new List<bool>();
    float verticlaIncremental = 0;

    private bool IsOptionEnabled = false;

    // Start is called before the first frame update
    void Start()
    {
        // With the default Speed of 28 this gives 0.028 radians per scaled time unit, so one full
        // sine cycle needs about 224 units of TimePassed, or 2.8 seconds at TimeFactor 80.
        Omega = Speed / 1000;
        // The integer overload excludes the upper bound, so the pick is 0, 1 or 2, indexing
        // Options in the order Up, Right, Left.
        OptionNumber = Random.Range(0, 3);

        StartingPos = transform.position;

        MyText = GetComponent<Text>();
        MyTextMeshPro = GetComponent<TextMeshProUGUI>();


        if (MyText != null)
        {
            // The text is set only here, so TakeInfo must run before Start, such as right after
            // instantiation, to be shown.
            MyText.text = NumberToShow.ToString();
        }
        if (MyTextMeshPro != null)
        {
            MyTextMeshPro.text = NumberToShow.ToString();
        }

        // Rising straight up at this speed covers Height in the same time the sine paths take to
        // reach their peak; with the defaults, 640 * 0.028 * 80 / π ≈ 456 units per second.
        verticlaIncremental = Height * 2 * Omega * TimeFactor / Mathf.PI;


        Options.Add(FloatUp);
        Options.Add(FloatRight);
        Options.Add(FloatLeft);

        IsOptionEnabled = Options[OptionNumber];

        // If no direction is enabled, the first random pick is kept even though it is off; the
        // loop needs at least one true flag to end.
        if (FloatUp || FloatRight || FloatLeft)
        {
            while (IsOptionEnabled == false)
            {
                OptionNumber = Random.Range(0, 3);
                IsOptionEnabled = Options[OptionNumber];
            }
        }

        Destroy(gameObject, WaitSecBeforeDestroy);
    }

    public void TakeInfo(string Number)
    {
        NumberToShow = Number;
    }

    void FloatAwayVerticalUp()
    {
        
        MyPos = transform.position;

        transform.position = new Vector2(MyPos.x, MyPos.y + (verticlaIncremental) * Time.deltaTime);
    }
    void FloatAwayVerticalRight()
    {
        MyPos = transform.position;

        // TimePassed is also the horizontal offset, so the text drifts 80 units per second
        // sideways.
        TimePassed += TimeFactor * Time.deltaTime;


        SineFun = Height * Mathf.Sin(Omega * TimePassed);

        transform.position = new Vector2(StartingPos.x + TimePassed, StartingPos.y + SineFun);
    }
    void FloatAwayVerticalLeft()
    {
        MyPos = transform.position;

        TimePassed += TimeFactor * Time.deltaTime;
        SineFun = Height * Mathf.Sin(Omega * TimePassed);

        transform.position = new Vector2(StartingPos.x - TimePassed, StartingPos.y + SineFun);
    }
    void FadeAway()
    {
        if (MyTextMeshPro != null)
        {
            Color MyTextColor = MyTextMeshPro.color;
            // Only the TextMeshPro colour fades; the default factor lowers alpha by 0.015 over the
            // 1.5 second lifetime.
            MyTextColor.a -= FadingFactor * Time.deltaTime;
            MyTextMeshPro.color = MyTextColor;
        }
    }
    void Update()
    {
        if (OptionNumber == 0)
        {
            FloatAwayVerticalUp();
        }
        else if (OptionNumber == 1)
        {
            FloatAwayVerticalRight();
        }
        else if (OptionNumber == 2)
        {
            FloatAwayVerticalLeft();
        }
        FadeAway();
    }
}

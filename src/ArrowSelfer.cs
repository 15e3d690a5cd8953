/*
 * Moves an arrow right at ArrowSpeed. On its first trigger contact with an Enemy-tagged collider
 * it stops, sticks to the shared EnemyGraphics transform, plays a hit sound and deals the hero
 * damage once. Update then fades it out and destroys it. A 10-second timer or passing x = 2000
 * also destroys it.
 */
using UnityEngine;

public class ArrowSelfer : MonoBehaviour {
    public float ArrowSpeed;
    float FadingRate = 1.5f;
    bool IsCanCollide = true;
    bool IsStartFading = false;
    SpriteRenderer MySR;
    Color CurrentAlpha;
    /// <summary>
    /// Static, so the scene lookup by name runs only while no arrow has cached the transform yet.
    /// </summary>
    static Transform EnemyGraphics;
    // Start is called before the first frame update
    void Start() {
        if (EnemyGraphics == null) {
            EnemyGraphics = GameObject.Find("EnemyGraphics").transform;
        }
        GetComponent<Rigidbody2D>().velocity = new Vector2(ArrowSpeed, 0f);
        MySR = GetComponent<SpriteRenderer>();
        Invoke("DestroyArrow", 10);
    }
    private void OnTriggerEnter2D(Collider2D collision) {
        if(IsCanCollide && collision.tag == "Enemy") {
            Delayer(collision.GetComponent<EnemySelfer>());
        }
    }
    private void Delayer (EnemySelfer AccES) {
        transform.SetParent(EnemyGraphics);
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // Cleared so that later overlaps with this or another enemy cannot deal damage again.
        IsCanCollide = false;
        SoundManager.instance.UnleashArrowHitSoundEffect();
        AccES.TakeDamage(playerData.instance.PlayerTotalHeroDamage);
        IsStartFading = true;
    }
    private void Fading () {
        if (IsStartFading) {
            CurrentAlpha = MySR.color;
            // At 1.5 alpha per second, a sprite starting at alpha 1 drops to 0.1 and is destroyed
            // after about 0.6 seconds.
            CurrentAlpha.a -= FadingRate * Time.deltaTime;
            MySR.color = CurrentAlpha;
            if(CurrentAlpha.a <= 0.1) {
                DestroyArrow();
            }
        }
    }
    private void DestroyArrow() {
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update() {
        Fading();
        if(transform.position.x > 2000f) {
            DestroyArrow();
        }
    }
}

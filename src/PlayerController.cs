/*
 * Sets the Animator's AttackSpeed parameter from the player's attack speed. Attack spawns an arrow
 * prefab at ArrowStartPos once the hero unlock level is reached.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    Animator MyAnim;
    public AnimationClip AttackingClip;
    private float TimerForAttack;
    public GameObject ArrowPrefab;
    public Transform ArrowStartPos;
    
    SoundManager SInstance;
    // Start is called before the first frame update
    void Start() {
        MyAnim = GetComponent<Animator>();
        SInstance = SoundManager.instance;
        ChangeAttackSpeedOfAttack();
    }
    /// <summary>
    /// Repeats the Start setup, so re-enabling the object applies any changed attack speed.
    /// </summary>
    private void OnEnable() {
        MyAnim = GetComponent<Animator>();
        SInstance = SoundManager.instance;
        ChangeAttackSpeedOfAttack();
    }
    public void ChangeAttackSpeedOfAttack() {
        if (MyAnim == null) {
            MyAnim = GetComponent<Animator>();
        }
        // Attack speed is held as a percentage: 150 becomes an animation multiplier of 1.5.
        MyAnim.SetFloat("AttackSpeed", (playerData.instance.PlayerAttackSpeed / 100f));
    }
    void Attack() {
        if (playerData.instance.EnemiesMaxReachedLevel >= playerData.instance.HeroUnlockLevel) {
            // Spawned as a child of this object, then moved to the start point in world space.
            GameObject AccSpawnedArrow = Instantiate(ArrowPrefab, transform);
            AccSpawnedArrow.transform.position = ArrowStartPos.position;
        }
    }
    
}

/*
 * Steers an AI robot toward the nearest enemy and attacks it. ChangeMind runs once a second: it
 * retargets, re-rolls the walk, slide and turn noise, and sometimes starts a five-shot burst.
 * FixedUpdate uses these values each physics step to aim, pitch, fire, keep a distance band and
 * start attack animations. Robots with melee parts keep the melee band; all others keep the
 * shooting band. The state field only records the current behaviour, which the gizmo line colour
 * shows.
 */
using System;
using System.Collections;
using UnityEngine;

public class RobotAI : MonoBehaviour
{
    RobotMove bodyMove;
    RobotMember member;
    public Transform focusEnemy;
    AnimSet animSet;
    Transform leg;
    BECodeLib.BECode be;
    /// <summary>
    /// Chooses which distance band FixedUpdate and the gizmos use: melee when any melee part
    /// exists, shooting otherwise.
    /// </summary>
    bool boolHasMelee { get { return member.melees.Count > 0; } }

    /// <summary>
    /// Set only by ChangeMind, so these values stay constant for a whole second of FixedUpdate
    /// steps.
    /// </summary>
    float randomMove;
    float randomSlide;
    float randomRot;

    bool boolShoot = false;

    float lastAnimTime;

    System.Random rnd = new System.Random();

    int shootNum;

    enum State
    {
        Idle,
        Approach,
        Retreat,
        Attack,
        Shoot,
    }

    State state;

    float lastShootTime;

    public float sensorRadius = 1000f;
    public float meleeMinDistance = 1f;
    public float meleeMaxDistance = 5f;
    public float shootMinDistance = 1f;

    public float shootMaxDistance = 25f;
    public float walkSpeed = 0.5f;
    bool isAttacking = false;

    void Awake()
    {
        bodyMove = GetComponent<RobotMove>();
        leg = bodyMove.leg;
        member = GetComponent<RobotMember>();
        animSet = GetComponent<AnimSet>();
        bodyMove.boolEnableMoveForce = CrossScene.Instance.boolAIEnableMoveForce;
    }

    bool hasWeapon
    {
        get { return member.weapons.Count > 0; }
    }

    void Start()
    {
        // Repeats every second from the first frame. The enabled check inside stops work while the
        // component is disabled.
        InvokeRepeating("ChangeMind", 0f, 1f);

        foreach (ShieldLauncher s in member.shields)
        {
            s.Open();
        }

        member.boolInfinit = true;
    }

    void ChangeMind()
    {
        if (!enabled) return;
        // Targets the closest enemy leg on the opposite team, comparing squared distances to avoid
        // square roots. Enemies without a leg are skipped. If no enemy qualifies, focusEnemy keeps
        // its previous value.
        var enemies = member.team == Team.Red ? RobotList.Instance.GetMembers(Team.Blue)
            : RobotList.Instance.GetMembers(Team.Red);
        float minDistance = float.MaxValue;

        foreach (var enemy in enemies)
        {
            if (!enemy.bodyMove.leg) continue;
            Vector3 distance = leg.position - enemy.bodyMove.leg.position;
            float sqrDistance = distance.sqrMagnitude;
            if (sqrDistance < minDistance)
            {
                focusEnemy = enemy.bodyMove.leg;
                minDistance = sqrDistance;
            }
        }
        // With a 10% chance the walk is scaled by -0.5..0, which reverses or stalls it. Otherwise
        // it is scaled by 0.8..1.0.
        randomMove = UnityEngine.Random.Range(0, 100) < 10 ? UnityEngine.Random.Range(-0.5f, 0.0f) : UnityEngine.Random.Range(0.8f, 1.0f);
        randomSlide = UnityEngine.Random.Range(-0.2f, 0.2f);
        
        // The integer overloads exclude the upper bound: -15..14 degrees of turn noise without
        // weapons, and -1 or 0 with weapons.
        if(!hasWeapon) randomRot = UnityEngine.Random.Range(-15, 15);
        else randomRot = UnityEngine.Random.Range(-1, 1);

        if(!boolShoot)
        {
            int roll = rnd.Next(100);
            // The burst chance is four percent per weapon. For example, 3 weapons gives roll < 12,
            // which is 12%, and 25 or more weapons start a burst every time.
            boolShoot = roll < member.weapons.Count*4;
            if (boolShoot)
            {
                shootNum = 5;
                state = State.Shoot;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (boolHasMelee)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(leg.position, meleeMaxDistance);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(leg.position, meleeMinDistance);
        }
        else
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(leg.position, shootMaxDistance);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(leg.position, shootMinDistance);
        }

        if (focusEnemy)
        {
            switch (state)
            {
                case State.Approach:
                    Gizmos.color = Color.green;
                    break;
                case State.Retreat:
                    Gizmos.color = Color.yellow;
                    break;
                case State.Attack:
                    Gizmos.color = Color.red;
                    break;
                case State.Shoot:
                    Gizmos.color = new Color(1f, 100f / 255f, 0);
                    break;
                default:
                    Gizmos.color = Color.blue;
                    break;
            }
            Gizmos.DrawLine(leg.position, focusEnemy.position);
        }
    }

    void FixedUpdate()
    {
        Vector2 walk = Vector2.zero;
        walk.x = randomSlide;

        if (focusEnemy)
        {
            Vector3 toEnemy = focusEnemy.position - leg.position;
            Vector3 flatToEnemy = new Vector3(toEnemy.x, 0, toEnemy.z);
            float distance = toEnemy.magnitude;
            // Vector3.Angle is unsigned, so the sign is taken from z to give a yaw. An enemy along
            // +x gives 0, along +z gives -90, and along -z gives +90.
            float angle = -Vector3.Angle(flatToEnemy, Vector3.right);
            if (toEnemy.z <= 0)
                angle = -angle;

            bool reverse = false;

            if (distance < sensorRadius && bodyMove.CanMove())
            {
                // A ±10% jitter per step blurs the band edges so the robot does not sit exactly on
                // a threshold.
                distance *= UnityEngine.Random.Range(0.9f, 1.1f);
                if (distance < shootMaxDistance && hasWeapon)
                {
                    // Counted shots are spaced at least 0.5 s apart. Weapon.Fire still applies its
                    // own cooldown and fuel check.
                    if (boolShoot && Time.time - lastShootTime > 0.5f)
                    {
                        lastShootTime = Time.time;
                        member.weapons[rnd.Next(member.weapons.Count)].Fire();
                        shootNum--;
                        if (shootNum <= 0)
                        {
                            boolShoot = false;
                        }
                    }
                }

                // The pitch is the elevation angle to the enemy, negated when the enemy is below,
                // plus a 5 degree offset.
                bodyMove.pitch = Vector3.Angle(flatToEnemy, toEnemy);
                if (toEnemy.y < 0)
                    bodyMove.pitch = -bodyMove.pitch;
                bodyMove.pitch += 5;

                if (boolHasMelee)
                {
                    if (distance > meleeMaxDistance)
                    {
                        walk.y += walkSpeed;
                        state = State.Approach;
                    }
                    else if (distance < meleeMinDistance)
                    {
                        toEnemy.y = 0;
                        // Too close in melee range, the robot is pushed straight away horizontally
                        // instead of walking backwards, and facing is skipped this step.
                        bodyMove.Push(-toEnemy.normalized * 1000f);
                        reverse = true;
                        state = State.Retreat;
                    }
                }
                else
                {
                    if (distance > shootMaxDistance)
                    {
                        walk.y += walkSpeed;
                        state = State.Approach;
                    }
                    else if (distance < shootMinDistance)
                    {
                        walk.y -= walkSpeed;
                        reverse = true;
                        state = State.Retreat;
                    }
                }

                // An attack can start only when no attack coroutine is pending, the enemy is
                // inside meleeMaxDistance, 3 s have passed since the last played attack, and the
                // move component's aiCantAttackTime has passed.
                if (!isAttacking && distance < meleeMaxDistance && Time.time - lastAnimTime > 3f && Time.time > bodyMove.aiCantAttackTime)
                {
                    if (animSet.playingAnim == null || !animSet.playingAnim.boolAttack)
                    {
                        if (animSet.timeAnims.Count > 0)
                        {
                            StartCoroutine(IEnumeratorAttack(1f));
                        }
                    }
                }

                // The robot faces the enemy plus the turn noise, except while retreating.
                if (!reverse)
                {
                    bodyMove.rotY = angle;
                    bodyMove.rotY += randomRot;
                }
            }
        }
        else
        {
            state = State.Idle;
        }

        // Scales both slide and forward walk, so a negative randomMove makes the robot back off
        // and slide the other way.
        walk *= randomMove;

        bodyMove.Walk(walk.x, walk.y);
    }

    /// <summary>
    /// isAttacking blocks new attack coroutines during the one-second delay. Afterwards a random
    /// timed animation is tried, but it plays only if it is flagged as an attack. lastAnimTime
    /// updates only on a successful play, while state becomes Attack regardless.
    /// </summary>
    IEnumerator IEnumeratorAttack(float time)
    {
        isAttacking = true;
        yield return new WaitForSeconds(time);
        isAttacking = false;
        if (enabled)
        {
            int index = rnd.Next(animSet.timeAnims.Count);
            if (animSet.timeAnims[index].boolAttack && animSet.Play(index))
            {
                lastAnimTime = Time.time;
            }
            state = State.Attack;
        }
    }
}
